/*
 * Shows the given material card ids as portraits. It rebuilds them whenever the card system's
 * dirty flag changes, so the grey states follow cards gained or spent. The parent warrior comes
 * from the first material's table row, and the target is the player's card of that parent.
 * Advancing sends the target's guid, followed by one free card guid per material in list order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The star-advance screen: the material cards of one warrior (the cards whose parent it is), each
/// shown grey until the player holds a free one. Advancing takes one free card of each and raises the
/// player's card of the parent by one star.
/// </summary>
public class UIBuduiShengxing : MonoBehaviour
{
    public GameObject m_kGrid;
    public UIPortraitById m_kItem;
    public UILabel m_kLabTarget;
    public GameObject m_kBtnAdvance;
    public GameObject m_kBtnClose;
    public UIAdvStarNotice m_kNotice;
    private List<int> m_kCsvIds = new List<int>();
    /// <summary>
    /// Starts at -1, so until SetParam is called the first Update runs it with the empty list.
    /// </summary>
    private int m_nDirtyFlag = -1;

    void Awake()
    {
        UIEventListener.Get(m_kBtnAdvance).onClick += OnAdvance;
        UIEventListener.Get(m_kBtnClose).onClick += OnClose;
        m_kItem.gameObject.SetActive(false);
        m_kNotice.gameObject.SetActive(false);
    }

    void Update()
    {
        // A change in the player's cards rebuilds the grid from the stored ids.
        if (m_nDirtyFlag != Singleton<SYSCardSystem>.Instance().GetDirtyFlag())
        {
            SetParam(m_kCsvIds);
        }
    }

    public void SetParam(List<int> kCsvIds)
    {
        // Copied, so later changes to the caller's list do not reach this screen.
        m_kCsvIds = new List<int>(kCsvIds);
        m_nDirtyFlag = Singleton<SYSCardSystem>.Instance().GetDirtyFlag();
        for (int i = m_kGrid.transform.childCount - 1; i >= 0; i--)
        {
            GameObject go = m_kGrid.transform.GetChild(i).gameObject;
            // The template lives in the grid and is kept; every other child is a portrait from an
            // earlier build.
            if (go != m_kItem.gameObject)
            {
                Destroy(go);
            }
        }
        foreach (int nCsvId in m_kCsvIds)
        {
            UIPortraitById kPortrait = NGUITools.AddChild(m_kGrid, m_kItem.gameObject).GetComponent<UIPortraitById>();
            kPortrait.SetId(nCsvId);
            kPortrait.m_kUIPortrait.SetGray(FreeCard(nCsvId) == SYSCardSystem.INVALID_GUID);
            // A separate copy per material, so each click names its own card id.
            int nId = nCsvId;
            UIEventListener.Get(kPortrait.gameObject).onClick = go => ShowNotice(nId);
        }
        Card kTarget = Singleton<SYSCardSystem>.Instance().FindOneCard(TargetGuid());
        m_kLabTarget.text = kTarget == null ? string.Empty : kTarget.Name() + " " + kTarget.GetStar();
    }

    private int ParentId()
    {
        CSVCard.Item kItem = m_kCsvIds.Count == 0 ? null : CSVCard.Instance().GetItem(m_kCsvIds[0]);
        // An empty material list or a missing table row gives parent id 0.
        return kItem == null ? 0 : kItem.nParentID;
    }

    private int TargetGuid()
    {
        return Singleton<SYSCardSystem>.Instance().GetCardByCSVID(ParentId());
    }

    private static int FreeCard(int nCsvId)
    {
        // Takes the first card whose table id matches and whose using state is free; Find gives 0
        // when no card matches.
        return Singleton<SYSCardSystem>.Instance().GetAllCardGuid().Find(n => Singleton<SYSCardSystem>.Instance().FindOneCard(n).GetCsvId() == nCsvId
            && Singleton<SYSCardSystem>.Instance().CardUsingState(n, false) == ECardUsingState.CUS_Free);
    }

    private void ShowNotice(int nCsvId)
    {
        m_kNotice.gameObject.SetActive(true);
        m_kNotice.SetNotic(nCsvId);
    }

    /// <summary>Refused without the parent card or a free card of each material (the notice names the first one missing).</summary>
    void OnAdvance(GameObject kGo)
    {
        if (TargetGuid() == SYSCardSystem.INVALID_GUID)
        {
            ShowNotice(ParentId());
            return;
        }
        // The request carries the target guid first, then the chosen materials.
        List<int> kParams = new List<int> { TargetGuid() };
        foreach (int nCsvId in m_kCsvIds)
        {
            int nGuid = FreeCard(nCsvId);
            if (nGuid == SYSCardSystem.INVALID_GUID)
            {
                ShowNotice(nCsvId);
                return;
            }
            kParams.Add(nGuid);
        }
        Singleton<SYSCardSystem>.Instance().SendCardRequest(ProtocolType.CS_CARD_ADVSTAR_REQUEST, kParams.ToArray());
    }

    void OnClose(GameObject kGo)
    {
        Singleton<UIManager>.Instance().CloseAdvStarUI();
    }

    void OnTitleReturn()
    {
        Singleton<UIManager>.Instance().CloseAdvStarUI();
    }
}
