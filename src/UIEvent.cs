/*
 * Displays an adventure dispatch event when the player data flags a completed dispatch. Update
 * polls a dirty flag and fetches the notification. The notification's show ID is passed through
 * the event config to one of three presentation panels: dialogue, mail or picture. Meanwhile a
 * coroutine plays the configured sound after its delay. The dispatch guid, event title and
 * big-event flag are stored for other callers to read back.
 */
using UnityEngine;
using System.Collections;

public class UIEvent : MonoBehaviour {
    public GameObject m_kPanelMail = null;
    public GameObject m_kPanelPic  = null;
    public GameObject m_kPanelDia  = null;
    
    
    private int m_nGuid = SYSCardSystem.INVALID_GUID;

    /// <summary>
    /// This value is captured when the component is constructed, so only flag changes after that
    /// point trigger a display.
    /// </summary>
    private int m_nResultFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_DispatchCompleteEvent);
    private string m_strEventTitle = "";
    private bool bBigEvent = false;

    private string m_strSoundName = "";
    private float m_fSoundDelay = 0f;

    private float m_fEffectDelay = 0f;

    [SerializeField]
    private UITexture m_scrollBg;
    
	// Use this for initialization
	void Start () {
	}
     
    void Awake()
    {
        RenderUtility.LoadUITexture(m_scrollBg, "Essential/UI/Other/Scroll01_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
    }

	// Update is called once per frame
	void Update () {
        int currentResultFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_DispatchCompleteEvent);
        // If no notification is available, the stored flag stays stale and the check repeats next
        // frame.
        if (m_nResultFlag != currentResultFlag)
        {
            sanguoprotocol.SCNotifyEventShow notify = Singleton<SysAdventureEvent>.Instance().OnGetDispatchEventShow();
            if(null != notify)
            {
                int nSelectID = (int)notify.event_show;
                // A show ID of 0 closes the event UI instead of displaying anything, and in that
                // case the flag is not recorded either.
                if (nSelectID == 0)
                {
                    Singleton<UIManager>.Instance().CloseEventUI();
                }
                else
                {
                    SetAdventureInfo(nSelectID);
                    m_nResultFlag = currentResultFlag;
                }
            }
        }
	}
    public void SetAdventureInfo(int nId)
    {
        CSVEvent.Item Item = CSVEvent.Instance().GetItem(nId);
        if (Item == null)
        {
            return;
        }
        
        // Any nonzero follow-up event ID marks this as a big event.
        bBigEvent = (0 != Item.nPostEvent) ? true : false;
        StartEventShow(Item.nSuccessShowID);
        m_strEventTitle = Item.name;
    }
    
    public bool GetBigEventFlag()
    {
        return bBigEvent;
    }
    
    public void SetDispatchGuid(int nId)
    {
        m_nGuid = nId;
    }

    public int GetDispatchGuid()
    {
        return m_nGuid;
    }

    public string GetEventName()
    {
        return m_strEventTitle;
    }

    public void StartEventShow(int nId)
    {
        // All three panels are hidden first so that only the one matching the config type is
        // visible. An unknown show ID or an unlisted type leaves every panel hidden.
        m_kPanelMail.SetActive(false);
        m_kPanelPic.SetActive(false);
        m_kPanelDia.SetActive(false);
        
        CSVEventShow.Item item = CSVEventShow.Instance().GetItem(nId);
        if (null == item)
            return;

        SetSoundParam(item.strSoundPath, item.fSoundDelay);

        // The coroutine reads the delay at once but reads the sound name only after the wait. A
        // later call made during the delay therefore replaces the name that gets played.
        StartCoroutine("PlayEventSound");

        switch (item.nType)
        {
            case 2:
                m_kPanelMail.GetComponent<UIAdventureMail>().SetData(nId);
                m_kPanelMail.SetActive(true);
                break;
            case 3:
                m_kPanelPic.GetComponent<UIAdventurePic>().SetData(nId);
                m_kPanelPic.SetActive(true);
                break;
            case 1:
                m_kPanelDia.GetComponent<UIAdventureDia>().SetData(nId);
                m_kPanelDia.SetActive(true);
                break;
        }
    }

#region Music and effect
    private void SetSoundParam(string name,float time)
    {
        m_strSoundName = name;
        m_fSoundDelay = time;
    }

    private IEnumerator PlayEventSound()
    {
        yield return new WaitForSeconds(m_fSoundDelay);

        AudioPlayer.Instance().Play(AUDIO_TYPE.AT_Event, m_strSoundName);

        // The parameters are cleared after playing so they are not reused.
        SetSoundParam("", 0);
    }
#endregion

    void OnDestroy()
    {
       
    }
}
