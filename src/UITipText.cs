/*
 * Activates its panel and writes the given title and content into its two labels.
 */
using UnityEngine;

public class UITipText : MonoBehaviour
{
    public UILabel    m_kLabTitle;
    public UILabel    m_kLabContent;

    public void SetItem(string strTitle, string strContent)
    {
        gameObject.SetActive(true);
        m_kLabTitle.text = strTitle;
        m_kLabContent.text = strContent;
    }
}
