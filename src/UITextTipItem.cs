/*
 * Fills a tip entry and grows its layout when the content is taller than the default, moving the
 * divider line down and reporting the space the entry uses.
 */
using UnityEngine;

public class UITextTipItem : MonoBehaviour {
    public UILabel m_kLabName; // 名称（武将名称，被配置的技能名称）
    public UILabel m_kLabLevel; // 等级
    public UILabel m_kLabContent; // 文字描述
    public GameObject m_kLine; // 线
    float fOffset; // 内容偏移量
    float fStaticOffset = 10.0f; // 静态配置偏移量，底部留白
    float fDefaultOffset = 105.0f; // 布局默认偏移量
    public void SetData(string strName, string strContent, string strLevel = "")
    {
        m_kLabName.text = strName;
        m_kLabLevel.text = strLevel;
        
        m_kLabContent.text = strContent;
        // Content 150 tall gives an offset of 160 and moves the line down 55; content 80 tall
        // gives 90, which is raised to 105, so the line does not move.
        fOffset = m_kLabContent.relativeSize.y * m_kLabContent.transform.localScale.y + fStaticOffset;  
        if (fOffset < fDefaultOffset)
            fOffset = fDefaultOffset; // 内容不足105(默认)，面板设计长度
        // The shift is relative to the line's current position, so every call adds its own shift.
        m_kLine.transform.localPosition -= new Vector3(0, (fOffset - fDefaultOffset), 0); // 当布局大于105，下移线
    }

    public Vector3 GetOffset()
    {
        // Adds the bottom margin again, so an offset of 160 returns 170.
        return new Vector3(0, fOffset + fStaticOffset, 0);
    }
}
