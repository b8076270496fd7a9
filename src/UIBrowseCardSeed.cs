using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of the card browse list: up to four card slots. The small card views are made only for the
/// rows near the view (Load) and handed back to a shared pool when the row scrolls away (Release).
/// </summary>
public class UIBrowseCardSeed : MonoBehaviour
{
    private static List<UISmallCardByGuid> ms_kPool = new List<UISmallCardByGuid>();

    public UISelectItemCard[] m_kItems;
    private UISmallCardByGuid[] m_kViews;
    private UICardBrowse m_kParent;

    /// <summary>Drops the pooled views, when the browse screen closes.</summary>
    public static void Reset()
    {
        foreach (UISmallCardByGuid kView in ms_kPool)
        {
            if (kView != null)
            {
                Object.Destroy(kView.gameObject);
            }
        }
        ms_kPool.Clear();
    }

    public void SetParent(UICardBrowse kParent)
    {
        m_kParent = kParent;
        m_kViews = new UISmallCardByGuid[m_kItems.Length];
        foreach (UISelectItemCard kItem in m_kItems)
        {
            kItem.SetData(kParent, SYSCardSystem.INVALID_GUID);
        }
    }

    public void SetGuid(int nIndex, int nGuid)
    {
        m_kItems[nIndex].SetData(m_kParent, nGuid);
    }

    public void SetCheck(bool bCheck)
    {
        foreach (UISelectItemCard kItem in m_kItems)
        {
            kItem.SetCheckMode(bCheck);
        }
    }

    public void Load()
    {
        for (int i = 0; i < m_kItems.Length; i++)
        {
            int nGuid = m_kItems[i].GetGuid();
            if (nGuid == SYSCardSystem.INVALID_GUID || m_kViews[i] != null)
            {
                continue;
            }
            ms_kPool.RemoveAll(v => v == null);
            UISmallCardByGuid kView = ms_kPool.Count > 0 ? ms_kPool[0] : UICardFactory.GetUISmallCardByGuid();
            ms_kPool.Remove(kView);
            UIManager.AddChild(m_kItems[i].gameObject, kView.gameObject);
            kView.gameObject.SetActive(true);
            kView.SetCardGuid(nGuid, 0);
            m_kViews[i] = kView;
        }
    }

    public void Release()
    {
        for (int i = 0; i < m_kViews.Length; i++)
        {
            if (m_kViews[i] != null)
            {
                m_kViews[i].gameObject.SetActive(false);
                ms_kPool.Add(m_kViews[i]);
                m_kViews[i] = null;
            }
        }
    }

    /// <summary>The advance guide's first step: opens the first card.</summary>
    public void GuideAdvace()
    {
        m_kItems[0].OnClickCard(m_kItems[0].gameObject);
    }
}
