// Stand-in for NGUI's widgets: UIWidget, UILabel, UISprite (filled, sliced), UITexture, and UIFont's text measuring.
using System.Text;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public int depth;
    public Pivot pivot = Pivot.Center;

    public virtual Material material { get; set; }

    public float alpha
    {
        get { return color.a; }
        set { color = new Color(color.r, color.g, color.b, value); }
    }

    public virtual Vector2 relativeSize
    {
        get { return new Vector2(1f, 1f); }
    }

    public virtual void MakePixelPerfect()
    {
        Vector3 s = transform.localScale;
        transform.localScale = new Vector3(Mathf.Round(s.x), Mathf.Round(s.y), s.z);
    }

    /// <summary>
    /// Does nothing here; in NGUI, MarkAsChanged flags the widget so its panel rebuilds that
    /// widget's geometry.
    /// </summary>
    public void MarkAsChanged()
    {
    }
}

public class UILabel : UIWidget
{
    string mText = "";
    public int lineWidth;
    public UIFont font = new UIFont();

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public override Vector2 relativeSize
    {
        get
        {
            float scale = transform.localScale.x;
            string s = lineWidth > 0 && scale > 0f ? font.WrapText(mText, lineWidth / scale, 0, true, UIFont.SymbolStyle.None) : mText;
            return font.CalculatePrintedSize(s, true, UIFont.SymbolStyle.None);
        }
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
    float mFill = 1f;

    public float fillAmount
    {
        get { return mFill; }
        set { mFill = Mathf.Clamp01(value); }
    }
}

public class UIFilledSprite : UISprite
{
}

public class UISlicedSprite : UISprite
{
}

public class UITexture : UIWidget
{
    public bool m_bLoaded;
    Material mMat;

    // The view's art is missing here: until one is set, its material is a blank placeholder of its own.
    public override Material material
    {
        get
        {
            if (mMat == null)
            {
                mMat = new Material(Shader.Find("Unlit/Transparent Colored"));
            }
            return mMat;
        }
        set { mMat = value; }
    }

    public Texture mainTexture
    {
        get { return material != null ? material.mainTexture : null; }
        set
        {
            material.mainTexture = value;
        }
    }

    public override void MakePixelPerfect()
    {
        Texture tex = mainTexture;
        if (tex == null)
        {
            base.MakePixelPerfect();
            return;
        }
        transform.localScale = new Vector3(tex.width, tex.height, 1f);
    }
}

// Measures in font units: one line is 1 high, a CJK char 1 wide, other chars half as wide; [rrggbb] and [-] colour codes take no room when encoding.
public class UIFont
{
    public enum SymbolStyle { None }

    static int CodeLength(string s, int i, bool encoding)
    {
        if (!encoding || s[i] != '[')
        {
            return 0;
        }
        if (i + 2 < s.Length && s[i + 1] == '-' && s[i + 2] == ']')
        {
            return 3;
        }
        if (i + 7 < s.Length && s[i + 7] == ']')
        {
            for (int k = i + 1; k < i + 7; ++k)
            {
                if (!System.Uri.IsHexDigit(s[k]))
                {
                    return 0;
                }
            }
            return 8;
        }
        return 0;
    }

    static float CharWidth(char c)
    {
        return c < 0x2E80 ? 0.5f : 1f;
    }

    /// <summary>
    /// This breaks a line at any character once the line is full, measures fixed widths and ignores
    /// style. NGUI's UIFont breaks between words where it can, measures the font's real glyph
    /// widths and uses style for symbols.
    /// </summary>
    public string WrapText(string text, float maxWidth, int maxLines, bool encoding, SymbolStyle style)
    {
        StringBuilder sb = new StringBuilder();
        float x = 0f;
        int lines = 1;
        for (int i = 0; i < text.Length; ++i)
        {
            int code = CodeLength(text, i, encoding);
            if (code > 0)
            {
                sb.Append(text, i, code);
                i += code - 1;
                continue;
            }
            char c = text[i];
            float w = c == '\n' ? 0f : CharWidth(c);
            if (c == '\n' || (x > 0f && x + w > maxWidth))
            {
                if (maxLines > 0 && lines >= maxLines)
                {
                    break;
                }
                sb.Append('\n');
                ++lines;
                x = 0f;
                if (c == '\n' || c == ' ')
                {
                    continue;
                }
            }
            sb.Append(c);
            x += w;
        }
        return sb.ToString();
    }

    public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle style)
    {
        if (string.IsNullOrEmpty(text))
        {
            return Vector2.zero;
        }
        float x = 0f, maxX = 0f;
        int lines = 1;
        for (int i = 0; i < text.Length; ++i)
        {
            int code = CodeLength(text, i, encoding);
            if (code > 0)
            {
                i += code - 1;
            }
            else if (text[i] == '\n')
            {
                ++lines;
                x = 0f;
            }
            else
            {
                x += CharWidth(text[i]);
                maxX = Mathf.Max(maxX, x);
            }
        }
        return new Vector2(maxX, lines);
    }
}
