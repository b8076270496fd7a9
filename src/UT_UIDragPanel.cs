using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolled list: one item per data element, made from the hidden item seed and laid out by the grid.
/// </summary>
public class UT_UIDragPanel : MonoBehaviour
{
    public GameObject m_kItemSeed;
    public UIGrid m_kGrid;

    private List<UIDragBaseItem> m_kItems = new List<UIDragBaseItem>();

    void Awake()
    {
        m_kItemSeed.SetActive(false);
    }

    public void SetData(List<object> kDatas)
    {
        while (m_kItems.Count < kDatas.Count)
        {
            m_kItems.Add(NGUITools.AddChild(m_kGrid.gameObject, m_kItemSeed).GetComponent<UIDragBaseItem>());
        }
        for (int i = 0; i < m_kItems.Count; ++i)
        {
            m_kItems[i].gameObject.SetActive(i < kDatas.Count);
            if (i < kDatas.Count)
            {
                m_kItems[i].Data = kDatas[i];
            }
        }
        m_kGrid.Reposition();
    }
}
