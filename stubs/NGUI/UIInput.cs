// Stand-in for NGUI's UIInput and UISlider: the typed text and the slider's value.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public int maxChars;
    public bool selected;
    string mText = "";

    public string text
    {
        get { return mText; }
        // Setting the text here only trims it and copies it to a child label, whereas NGUI's
        // UIInput also runs its onChange callbacks.
        set
        {
            mText = value ?? "";
            if (maxChars > 0 && mText.Length > maxChars)
            {
                mText = mText.Substring(0, maxChars);
            }
            UILabel label = GetComponentInChildren<UILabel>();
            if (label != null)
            {
                label.text = mText;
            }
        }
    }

    public string value
    {
        get { return text; }
        set { text = value; }
    }
}

public class UISlider : MonoBehaviour
{
    float mValue = 1f;

    public float sliderValue
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }

    public float value
    {
        get { return sliderValue; }
        set { sliderValue = value; }
    }
}
