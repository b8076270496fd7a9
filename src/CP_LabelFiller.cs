using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of labels filled in order from a list of texts; labels past the list are blanked.
/// </summary>
public class CP_LabelFiller : MonoBehaviour
{
    public UILabel[] m_kLabels;

    public void Fill(List<string> kTexts)
    {
        for (int i = 0; i < m_kLabels.Length; ++i)
        {
            m_kLabels[i].text = i < kTexts.Count ? kTexts[i] : string.Empty;
        }
    }

    public void SetColor(Color kColor)
    {
        foreach (UILabel kLabel in m_kLabels)
        {
            kLabel.color = kColor;
        }
    }
}
