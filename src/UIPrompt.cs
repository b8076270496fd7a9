/*
 * Shows a small badge sprite on a UI element: a count from 1 to 10 as the sprite "n" plus the
 * number, or "n!" for a flag, and otherwise hides the whole object. Each numeric or flag SetData
 * call first switches to the sprite child and hides the label.
 */
using UnityEngine;

public class UIPrompt : MonoBehaviour
{

    public UISprite m_kSpriteBg;
    public UISprite m_kSprite;
    public UILabel m_kLabel;

    public void Init()
    {
    }

    void Start()
    {
        m_kSpriteBg.MakePixelPerfect();
        m_kSprite.MakePixelPerfect();
    }

    void ActiveLabel()
    {
        m_kSprite.gameObject.SetActive(false);
        m_kLabel.gameObject.SetActive(true);
    }

    void ActiveSprite()
    {
        m_kSprite.gameObject.SetActive(true);
        m_kLabel.gameObject.SetActive(false);
    }

    public void SetData(int num)
    {
        ActiveSprite();

        // Example: 7 shows sprite n7, while 0 or 11 hides the badge.
        if (num == 0)
        {
            this.gameObject.SetActive(false);
        }
        else if (num <= 10)
        {
            this.gameObject.SetActive(true);
            m_kSprite.spriteName = "n" + num;
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    public void SetData(string sPrompt)
    {
        // Only "!" and the empty string change anything; any other text leaves the badge as it
        // was.
        if (sPrompt.Equals("!"))
        {
            SetData(true);
        }
        else if (sPrompt.Equals(string.Empty))
        {
            SetData(false);
        }
    }

    public void SetData(bool bFlag)
    {
        ActiveSprite();

        if (bFlag)
        {
            this.gameObject.SetActive(true);
            m_kSprite.spriteName = "n!";
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}
