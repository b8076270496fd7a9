/*
 * Shows the player's active dispatch events as a list of rows, one row per card slot. Awake builds
 * a fixed pool of hidden rows sized by the dispatch system's maximum event count. Update then
 * watches the card-info dirty flag and redraws the rows when it changes. RefreshUI shows every
 * card that has an event. HeadRefreshUI shows only the single card named by its arguments and
 * opens that card's event straight away.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDispatchEventList : MonoBehaviour
{
    public GameObject m_kItem;   
    public GameObject m_kGrid;
    public GameObject m_kClose;
    
    List<UIDispatchEventListItem> kList = new List<UIDispatchEventListItem>();

    /// <summary>
    /// The flag is read while the component is built, so the first Update refreshes only after the
    /// data changes again; the rows filled before that come from direct RefreshUI calls.
    /// </summary>
    int m_nMapFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_AccreditCard);

    // Use this for initialization
    void Awake()
    {
        InitUI();
    }

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(m_kClose).onClick += OnClose;
    }

	void Update()
	{
        // The flag is polled every frame; any change, up or down, triggers a full redraw.
        int nMapFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_AccreditCard);
        if(m_nMapFlag != nMapFlag)
        {
            m_nMapFlag = nMapFlag;
            RefreshUI();
        }
	}

    /// <summary>
    /// Each clone starts hidden, and the template itself is hidden too, so only rows filled by a
    /// refresh appear.
    /// </summary>
    void InitUI()
    {
        int nCount = SysDispatch.Instance().GetMaxEventCount();
        for (int i = 0; i < nCount; ++i)
        {
            GameObject item = NGUITools.AddChild(m_kGrid, m_kItem);

            kList.Add(item.GetComponent<UIDispatchEventListItem>());
			
			item.gameObject.SetActive( false );
        }
        m_kItem.SetActive(false);
    }

    public void RefreshUI()
    {
        // ui init
        sanguoprotocol.SCAccreditCardInfo pkCardInfo = SysDispatch.Instance().GetAccreditCardInfo();
        // Rejecting a card list longer than the pool keeps kList[i] in range below, since InitUI
        // made exactly GetMaxEventCount rows.
        if (pkCardInfo == null || pkCardInfo.AccreditCards == null || pkCardInfo.AccreditCards.Count > SysDispatch.Instance().GetMaxEventCount())
        {
            return;
        }

        foreach (var pData in kList)
        {
            pData.gameObject.SetActive(false);
        }
        
        // Row i always mirrors card i, so a card with event_id 0 leaves its row hidden; for
        // example, cards with events 7, 0 and 9 show rows 0 and 2.
        for (int i = 0; i < pkCardInfo.AccreditCards.Count; ++i)
        {
            if(pkCardInfo.AccreditCards[i].event_id != 0)
            {
                kList[i].SetData(pkCardInfo.AccreditCards[i]);

                kList[i].gameObject.SetActive(true);
            }
        }
        // The grid packs the visible rows on its next layout pass, closing gaps left by hidden
        // rows.
        m_kGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    void OnClose(GameObject kGo)
    {
        gameObject.SetActive(false);
    }

    public void HeadRefreshUI(uint n_Guid, uint n_CardId,uint n_EventId)
    {
        // ui init
        sanguoprotocol.SCAccreditCardInfo pkCardInfo = SysDispatch.Instance().GetAccreditCardInfo();
        if (pkCardInfo == null || pkCardInfo.AccreditCards == null || pkCardInfo.AccreditCards.Count > SysDispatch.Instance().GetMaxEventCount())
        {
            return;
        }

        foreach (var pData in kList)
        {
            pData.gameObject.SetActive(false);
        }

        for (int i = 0; i < pkCardInfo.AccreditCards.Count; ++i)
        {
            // Only the first card matching all three ids is shown and triggered; if none matches,
            // every row stays hidden.
            if (pkCardInfo.AccreditCards[i].event_id == n_EventId && pkCardInfo.AccreditCards[i].card_guid == n_Guid && pkCardInfo.AccreditCards[i].card_id == n_CardId)
            {
                kList[i].SetData(pkCardInfo.AccreditCards[i]);

                kList[i].gameObject.SetActive(true);

                kList[i].OnHeadEvent();

                break;
            }
        }
        m_kGrid.GetComponent<UIGrid>().repositionNow = true;
    }
}
