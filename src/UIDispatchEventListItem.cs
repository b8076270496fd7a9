/*
 * Fills one row of the dispatch event list from a card node and opens that event's window when
 * clicked. SetData stores the map, card and event ids and creates the card portrait on first use.
 * It then looks up the card, map and event tables to fill the labels. OnEvent (button click) and
 * OnHeadEvent (called by the list) both ask an ancestor to move to the event's map, then open the
 * event UI with the event id and card guid.
 */
using UnityEngine;

public class UIDispatchEventListItem : MonoBehaviour
{
    public UILabel m_kCardName;  
    public UILabel m_kMapName;
    public UILabel m_kEventName;

    public GameObject m_kBtnEvent;

    public GameObject m_kEventPanel;

    public GameObject m_kRewardPanel;

    private UIPortraitById m_kHead;

    private int m_nEventMapId;

    private int m_nEventCardCSVID;

    private int m_nEventCardGuid;

    private int m_nEventId;

    // Use this for initialization
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(m_kBtnEvent).onClick += OnEvent;
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Each lookup that fails returns at once, leaving that label and all later ones with whatever
    /// text the row showed before.
    /// </summary>
    public void SetData(sanguoprotocol.AccreditCardNode kInfo)
    {
        // init data
        m_nEventMapId = (int)kInfo.map_id;
        
        m_nEventCardCSVID = (int)kInfo.card_id;
        
        m_nEventCardGuid = (int)kInfo.card_guid;

        m_nEventId = (int)kInfo.event_id;
        
        CSVCard.Item kCardItem = CSVCard.Instance().GetItem(m_nEventCardCSVID);
        if (kCardItem == null)
        {
            return;
        }
        
        // The portrait is created once per row and reused; every SetData call sets its card id.
        if(m_kHead == null)
        {
            m_kHead = UICardFactory.GetUIPortraitById();
            
            m_kHead.transform.parent = gameObject.transform;
            
            m_kHead.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            
            // The portrait sits at a fixed local offset inside the row, left of the labels.
            m_kHead.transform.localPosition = new Vector3(-235.0f, -5.0f, -1.0f);
            
            m_kHead.SetId(m_nEventCardCSVID);
            
            m_kHead.gameObject.SetActive(true);
        }
        m_kHead.SetId(m_nEventCardCSVID);
        
        CSVAccreditMap.Item kMapItem = CSVAccreditMap.Instance().GetItem(m_nEventMapId);
        if (kMapItem == null)
        {
            return;
        }
        m_kMapName.text = kMapItem.strName;

        CSVEvent.Item kEvnetItem = CSVEvent.Instance().GetItem(m_nEventId);
        if (kEvnetItem == null)
        {
            return;
        }
        m_kEventName.text = kEvnetItem.name;

        // ui init
		 m_kCardName.text = string.Format( ConstString.UI_Dispatch_EventDesc,kCardItem.strName,kMapItem.strName );
    }

    void OnEvent(GameObject kGo)
    {
        // SendMessageUpwards calls MoveToMapById on this object and its ancestors with the stored
        // map id; this happens even when there is no event.
        SendMessageUpwards("MoveToMapById", m_nEventMapId);
        //handle other Event
        if (m_nEventId == 0)
        {
            return;
        }

        // The event window is moved one unit along negative z, and its UIEvent gets both the event
        // id and the dispatched card's guid before this row's event panel is hidden.
        GameObject kObj = Singleton<UIManager>.Instance().ShowEventUI();
        
        kObj.transform.localPosition += new Vector3(0, 0, -1);

        UIEvent kEvent = kObj.GetComponent<UIEvent>();
        if (kEvent == null)
        {
            return;
        }

        kEvent.SetAdventureInfo(m_nEventId);

        kEvent.SetDispatchGuid(m_nEventCardGuid);

        m_kEventPanel.SetActive(false);
    }
    public void OnHeadEvent()
    {
        SendMessageUpwards("MoveToMapById", m_nEventMapId);

        //handle other Event
        if (m_nEventId == 0)
        {
            return;
        }

        GameObject kObj = Singleton<UIManager>.Instance().ShowEventUI();

        kObj.transform.localPosition += new Vector3(0, 0, -1);

        UIEvent kEvent = kObj.GetComponent<UIEvent>();
        if (kEvent == null)
        {
            return;
        }

        kEvent.SetAdventureInfo(m_nEventId);

        kEvent.SetDispatchGuid(m_nEventCardGuid);

        m_kEventPanel.SetActive(false);
    }

}
