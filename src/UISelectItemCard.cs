using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One card slot of the browse list. A click opens the card, or in pick mode checks it; the picked
/// guids are one list for all slots, and picking a gold or diamond card is told to the browse screen.
/// </summary>
public class UISelectItemCard : MonoBehaviour
{
    private static List<int> ms_kSelected = new List<int>();
    private static List<int> ms_kCounted = new List<int>();
    private static List<int> ms_kPending = new List<int>();

    public GameObject m_kCheckBox;
    public UISprite m_kCheckSpr;
    private UICardBrowse m_kParent;
    private int m_nGuid = SYSCardSystem.INVALID_GUID;
    private bool m_bCheckMode;

    public static List<int> GetSelectedList()
    {
        return ms_kSelected;
    }

    /// <summary>Empties the pick; the gold and diamond cards counted so far are taken back by the next OnCheckSelect.</summary>
    public static void ClearSelected()
    {
        ms_kSelected.Clear();
        ms_kPending = ms_kCounted;
        ms_kCounted = new List<int>();
    }

    /// <summary>Redraws the check marks after the pick changed for these cards, and counts their gold and diamond cards.</summary>
    public static void OnCheckSelect(List<int> kGuids)
    {
        foreach (int n in ms_kPending)
        {
            Count(n, false);
        }
        ms_kPending = new List<int>();
        foreach (int n in kGuids)
        {
            if (ms_kSelected.Contains(n) && !ms_kCounted.Contains(n))
            {
                Count(n, true);
            }
        }
        MessageHelper.Broadcast(MessageName.MN_RefreshCardCheckState);
        MessageHelper.Broadcast(MessageName.MN_CardSelectChange);
    }

    private static void Count(int nGuid, bool bAdd)
    {
        Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(nGuid);
        int nQuality = kCard == null ? 0 : kCard.Quality();
        if (nQuality == (int)ECardQuality.CQ_Gold)
        {
            MessageHelper.Broadcast(bAdd ? MessageName.MN_AddSelectedGoldCardNum : MessageName.MN_RemoveSelectedGoldCardNum);
        }
        else if (nQuality == (int)ECardQuality.CQ_Diamond)
        {
            MessageHelper.Broadcast(bAdd ? MessageName.MN_AddSelectedDiamondCardNum : MessageName.MN_RemoveSelectedDiamondCardNum);
        }
        if (bAdd)
        {
            ms_kCounted.Add(nGuid);
        }
        else
        {
            ms_kCounted.Remove(nGuid);
        }
    }

    void Awake()
    {
        UIEventListener.Get(gameObject).onClick += OnClickCard;
        MessageHelper.AddListener(MessageName.MN_RefreshCardCheckState, RefreshCheck);
    }

    void OnDestroy()
    {
        MessageHelper.RemoveListener(MessageName.MN_RefreshCardCheckState, RefreshCheck);
    }

    public int GetGuid()
    {
        return m_nGuid;
    }

    public void SetData(UICardBrowse kParent, int nGuid)
    {
        m_kParent = kParent;
        m_nGuid = nGuid;
        gameObject.SetActive(nGuid != SYSCardSystem.INVALID_GUID);
        RefreshCheck();
    }

    public void SetCheckMode(bool bCheck)
    {
        m_bCheckMode = bCheck;
        RefreshCheck();
    }

    void RefreshCheck()
    {
        m_kCheckBox.SetActive(m_bCheckMode);
        m_kCheckSpr.spriteName = ms_kSelected.Contains(m_nGuid) ? UICard.strChecked : UICard.strUncheck;
    }

    public void OnClickCard(GameObject kGo)
    {
        if (m_nGuid == SYSCardSystem.INVALID_GUID)
        {
            return;
        }
        if (!m_bCheckMode)
        {
            m_kParent.onCardClick(m_nGuid);
            return;
        }
        ms_kPending.Clear();
        bool bSelect = !ms_kSelected.Contains(m_nGuid);
        if (bSelect)
        {
            ms_kSelected.Add(m_nGuid);
        }
        else
        {
            ms_kSelected.Remove(m_nGuid);
        }
        if (bSelect != ms_kCounted.Contains(m_nGuid))
        {
            Count(m_nGuid, bSelect);
        }
        RefreshCheck();
        MessageHelper.Broadcast(MessageName.MN_CardSelectChange);
    }
}
