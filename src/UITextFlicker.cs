/*
 * Alternates a label between a normal text and an emphasized text. Each swap happens after the
 * TweenAlpha fade has risen above 0.9 and then dropped below 0.05, so the text changes while the
 * label is almost invisible. SetData starts this only when both strings are non-empty; otherwise
 * it stops the tween and shows the normal text fully opaque.
 */
using UnityEngine;


public class UITextFlicker : MonoBehaviour {
    public UILabel m_kLabText; // Unity控件LABEL
    public TweenAlpha m_kAlpha; // 动画控制器
    private string m_strNormal; // 普通显示文字
    private string m_strAdvance; // 突出显示文字
    bool m_bStart = false;
    /// <summary>
    /// Set once the tween nears full opacity and cleared after a swap, so each fade cycle swaps at
    /// most once.
    /// </summary>
    bool m_bFinishOnceTween = false;

    void Awake()
    {
        if (m_kAlpha == null)
        {
            m_kAlpha = gameObject.GetComponent<TweenAlpha>();
        }
    }

    public void SetData(string strNormal, string strAdvance)
    {
        m_strNormal = strNormal;
        m_strAdvance = strAdvance;

        m_bStart = false;

        if (m_strNormal != string.Empty && m_strAdvance != string.Empty
            &&m_strNormal!=null && m_strAdvance!=null)
        {
            if (!m_bStart)
            {
                m_kLabText.text = m_strNormal;
                m_bStart = true; ;

                if (m_kAlpha != null)
                {
                    m_kLabText.alpha = 1;
                    m_kAlpha.enabled = true;
                }
            }
        }
        else
        {
            if (m_kAlpha != null)
            {
                m_kAlpha.enabled = false;
            }
            m_kLabText.alpha = 1;
            m_kLabText.text = m_strNormal;
            m_bStart = false;

        }
    }
    void Update()
    {
        if (m_bStart && m_kAlpha != null)
        {
            if (m_kAlpha.alpha < 0.05 && m_bFinishOnceTween)
            {
                ChangeLabel();
                m_bFinishOnceTween = false;
            }

            if (m_kAlpha.alpha > 0.9)
            {
                m_bFinishOnceTween = true;
            }
        }
    }

    void ChangeLabel()
    {
        // Text that matches neither string is treated as emphasized and is replaced by the normal
        // text.
        string str = m_kLabText.text;
        if (str == m_strNormal)
        {
            m_kLabText.text = m_strAdvance;
        }
        else
        {
            m_kLabText.text = m_strNormal;
        }
    }
}
