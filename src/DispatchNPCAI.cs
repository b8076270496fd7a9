/*
 * Drives one clickable NPC. SetData must run first: it stores the guid and event id, loads the
 * card portrait, picks a prefab from gender and style, and marks any pending event. On first use
 * it also instantiates the prefab and starts the idle dialog loop. That loop and OnClick share
 * m_kDialog, the m_kNPCClips animation and m_bRandomRunning, which keeps one loop alive.
 */
using UnityEngine;
using System.Collections;

public class DispatchNPCAI : MonoBehaviour 
{
	
	private enum NPCCardType
	{
	    NPC_MJ = 0,
	    NPC_JJ = 1,
	    NPC_ZJ = 2,
	    NPC_CS = 3,
	    NPC_NJ = 4,
	}
	
	private const int NpcTypeNum = 5;

	public GameObject m_kNpc;
	public GameObject m_kHead;   // btn
    public GameObject m_kFxHead;
	
	public GameObject[] m_kCardType = new GameObject[NpcTypeNum];

	public GameObject m_kDialog;
	
	private enum NPCPos
	{
		NPC_Up		= 0,
		NPC_Down 	= 1,
		NPC_Left 	= 2,
		NPC_Right 	= 3,
	}

	public GameObject m_kEventFlag;
	public UILabel	m_kLabContent;
	public GameObject m_kSleep;
	
	public uint n_CardCsvId;

    public uint n_Guid;
	
	public uint n_EventId;
		
	float fBorderLeft	= -450.0f;
	float fBorderRight  = 450.0f;
	float fBorderButtom	= -260.0f;
	float fBorderUp		= 180.0f;

	float vSpeed = 0.2f;
	
	private enum NPCState
	{
		NPC_Down = 0,
		NPC_Idle = 1,
		NPC_Run  = 2,
		NPC_GetEvent = 3,
	}
	
	NPCState m_eState = NPCState.NPC_Idle;
	NPCPos m_ePos = NPCPos.NPC_Left;

	public UITexture m_kBack;

	public UITexture m_kWujiang;

	Quaternion  qTowardsLeft;
	Quaternion  qTowardsRight;
	Quaternion  qTowardCenter;
	
	void Awake()
	{
	    qTowardsLeft = new Quaternion(0.0f, 0.9f, -0.0f, -0.3f);
	    qTowardsRight = new Quaternion(0.0f, 0.9f, -0.0f, 0.3f);
		qTowardCenter = new Quaternion(0.0f, 0.9f, -0.0f, 0.0f);
	}
	
	int m_nGuid;
	int m_nEventId;
	public void SetData( int nGuId, int nCSVID, int nEventId)
	{
		m_nGuid = nGuId;
		m_nEventId = nEventId;

		// A missing card row returns here, after the ids are stored but before the event state or
		// prefab change.
		CSVCard.Item kCSVCard = CSVCard.Instance().GetItem(nCSVID);
		if ( null == kCSVCard )
			return;

		m_kWujiang.material = RenderUtility.CreateMaterial(RenderUtility.MATERIALTYPE.MT_UNLIT_TEXTRUE_ALPHA);
		RenderUtility.LoadUITexture(m_kWujiang, kCSVCard.strSprite, RenderUtility.MATERIALTYPE.MT_UNLIT_TEXTRUE_ALPHA, null);

		int nTypeTemp = 0;
		
		// Gender 2 overrides nStyle with the code 100, which then drives both the prefab switch
		// and SetDialogDate.
		if ( kCSVCard.nGender == 2 )
			nTypeTemp = 100;
		else
			nTypeTemp = kCSVCard.nStyle;
		
		
		GameObject kNPCToCreate = null;
		
		// Each style and its backup share one prefab slot, so NPC_STYLE_JJ_BACKUP picks
		// m_kCardType[1]. An unmatched code leaves kNPCToCreate null and creates nothing.
		switch(nTypeTemp)
		{
		case (int)NPCStyle.NPC_STYLE_MJ:
		case (int)NPCStyle.NPC_STYLE_MJ_BACKUP:
			kNPCToCreate = m_kCardType[(int)NPCCardType.NPC_MJ];
			break;
		
		case (int)NPCStyle.NPC_STYLE_JJ:
		case (int)NPCStyle.NPC_STYLE_JJ_BACKUP:
			kNPCToCreate = m_kCardType[(int)NPCCardType.NPC_JJ];
			break;
		
		case (int)NPCStyle.NPC_STYLE_ZJ_BACKUP:
		case (int)NPCStyle.NPC_STYLE_ZJ:
			kNPCToCreate = m_kCardType[(int)NPCCardType.NPC_ZJ];
			break;
		
		case (int)NPCStyle.NPC_STYLE_CS_BACKUP:
		case (int)NPCStyle.NPC_STYLE_CS:
			kNPCToCreate = m_kCardType[(int)NPCCardType.NPC_CS];
			break;
		
		case (int)NPCStyle.NPC_STYLE_GIRL:
			kNPCToCreate = m_kCardType[(int)NPCCardType.NPC_NJ];
			break;
		}
		
		
		// NPC_GetEvent makes OnClick open the event UI instead of the dialog.
		if ( nEventId != 0 )
		{
			m_kEventFlag.SetActive(true);
			m_eState = NPCState.NPC_GetEvent;
		}
		else
		{
			m_kEventFlag.SetActive(false);
			m_eState = NPCState.NPC_Idle;
		}

		
		// Only the first call with a matching prefab instantiates it and starts the loop; later
		// calls refresh only the portrait and the event state.
		if(null != kNPCToCreate && null == m_kNpc)
		{
			m_kNpc = NGUITools.AddChild(this.gameObject, kNPCToCreate);

			this.gameObject.SetActive(true);
            m_kDialog.GetComponent<NPCDialog>().SetDialogDate(nTypeTemp);

            StartCoroutine(StartRandomState());
		}
		
	}
	
	
	
	
	
	private bool m_bRandomRunning = false;

	/// <summary>
	/// Each pass has a 2-in-30 chance (0 or 1 out of 0..29) to show the dialog and play the clip.
	/// It then waits 6 seconds and chains a new coroutine of itself.
	/// </summary>
	IEnumerator RandomState()
	{
		int nRandomDialog = Random.Range(0, 30);
		if ( nRandomDialog < 2 )
		{
			m_kDialog.GetComponent<NPCDialog>().ShowDialog();
			PlayAnim();
		}
		
		yield return new WaitForSeconds(6.0f);
		StartCoroutine(RandomState());
	}
	
	void Move()
	{
	}
	
	IEnumerator StartRandomState()
	{
		m_bRandomRunning = true;
		// The first RandomState pass starts after a random 3 to 6 seconds.
		float waitTime = Random.Range(3.0f, 6.0f);
		yield return new WaitForSeconds(waitTime);
		StartCoroutine(RandomState());
	}
	
	void Start()
	{
	}

	/// <summary>
	/// Deactivation stops coroutines, so clearing the flag lets OnClick restart the loop.
	/// </summary>
	void OnDisable()
	{
		m_bRandomRunning = false;
	}
	
	void Update()
	{
	}

		
	/// <summary>
	/// Never restarts a clip that is already playing.
	/// </summary>
	public void PlayAnim()
	{
		if ( !m_kNPCClips.isPlaying ) 
			m_kNPCClips.Play();					
	}
	


    /// <summary>
    /// Ignored while the effect head is active. Otherwise it plays the clip and, after 1.5 seconds,
    /// either opens the event UI with the stored ids or shows this NPC's dialog, depending on the
    /// state at that moment.
    /// </summary>
    IEnumerator OnClick()  
    {
        if (!m_kFxHead.activeSelf)
        {
            PlayAnim();

            yield return new WaitForSeconds(1.5f);
            if (m_eState == NPCState.NPC_GetEvent)
            {
                GameObject go = Singleton<UIManager>.Instance().ShowEventUI();
                go.transform.localPosition += new Vector3(0.0f, 0.0f, -1.0f);
                UIEvent kAdv = go.GetComponent<UIEvent>();

                if (null != kAdv)
                {
                    kAdv.SetAdventureInfo(m_nEventId);
                    kAdv.SetDispatchGuid(m_nGuid);
                }
                
            }
            else
            {
                SendMessageUpwards("HideAllDialog");
                m_kDialog.GetComponent<NPCDialog>().ShowDialog();
                // Starting only when no loop runs keeps a single RandomState chain.
                if (!m_bRandomRunning)
                {
                    m_bRandomRunning = true;
                    StartCoroutine(RandomState());
                }
            }
        }
	}

    public void HideMyDialog()
    {
        m_kDialog.GetComponent<NPCDialog>().HideDialog();
    }

	bool bFreezeFlag = false;

	public void SetFrozen( Vector3 vPos)
	{
		bFreezeFlag = true;
	}
	
	public void SetFree()
	{
		bFreezeFlag = false;
	}
	
	
	
	public Animation m_kNPCClips;
	
	private Vector3[] allRanDomPos;

	private int[] UsedIndexArray;

	private int currentPosIndex;

    /// <summary>
    /// Grows the head from zero by 4 every 0.02 seconds while x is below 70: 17 steps reach 68, and
    /// an 18th ends at 72. A showing effect head is hidden until the growth ends.
    /// </summary>
    private IEnumerator HeadAppear()
    {
        float fMaxWidthSize = 70.0f;
        float fMaxHeightSize = 70.0f;

        Vector3 vTemp = new Vector3(fMaxWidthSize, fMaxHeightSize, fMaxHeightSize);
        Vector3 vstep = new Vector3(4.0f, 4.0f, 4.0f);
        if(m_kFxHead.activeSelf)
        {
            m_kFxHead.SetActive(false);
            m_kHead.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
            while (m_kHead.transform.localScale.x < fMaxWidthSize)
            {
                m_kHead.transform.localScale += vstep;
                yield return new WaitForSeconds(0.02f);
            }

            m_kFxHead.SetActive(true);
        }
        else
        {
            m_kHead.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
            while (m_kHead.transform.localScale.x < fMaxWidthSize)
            {
                m_kHead.transform.localScale += vstep;
                yield return new WaitForSeconds(0.02f);
            }
        }
    }

    /// <summary>
    /// StartCoroutine cannot run on an inactive GameObject.
    /// </summary>
    public void Appear()
	{
        if( this.gameObject.activeSelf )
            StartCoroutine(HeadAppear());
		
	}
}
