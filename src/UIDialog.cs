/*
 * Shows the story dialog for the current task of SYSTaskSystem. Update calls SetDialog every
 * frame, and SetDialog does work only when the task index differs from the one last shown. It then
 * loads the CSVStory entry and shows either the player portrait on the left or an NPC portrait on
 * the right. It changes the background if needed and starts a coroutine that types the text one
 * token at a time. A background click first completes the text, and a later click reports the task
 * finished. The object survives scene loads and broadcasts MN_StoryTypeChanged when enabled or
 * disabled, and the CAH_America language uses its own layout values.
 */
using UnityEngine;
using System.Collections;

public class UIDialog : MonoBehaviour
{
    public GameObject m_kBackGround;
    public UITexture m_kLeftIcon;
    public UITexture m_kRightIcon;
    public UITexture m_kBackGroudIcon;
    public UILabel m_TextName;
    public UILabel m_TextLine1;
    public Transform m_kWordRootTrans;

    string m_strConversation;
    string m_strBG;
    /// <summary>
    /// Set when the text runs out or when a click dumps the rest, and the typing coroutine stops
    /// once it sees this flag.
    /// </summary>
    bool m_bTextAnimFinished;
    /// <summary>
    /// The last task index shown; a dialog loads whenever the current index differs from it.
    /// </summary>
    int m_nCurrentTaskIndex = -1;
    readonly Vector3 m_kWordRootPosLeft = new Vector3(-302, 0, 0);

    readonly Vector3 m_kWordRootPosRight = new Vector3(-50, 0, 0);

    readonly Vector3 m_kWordRootPosLeft_cah = new Vector3(-315, 0, 0);

    readonly Vector3 m_kWordRootPosRight_cah = new Vector3(-85, 0, 0);

    void Awake()
    {       
        m_TextName.gameObject.SetActive(false);
        m_TextLine1.gameObject.SetActive(false);

        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            m_kLeftIcon.transform.localPosition = new Vector3(-351, -220, -1);
            m_kRightIcon.transform.localPosition = new Vector3(322, -162, -1);
            // Scales a width of 645 by the screen's aspect ratio relative to 960x640. For example,
            // 1136x640 gives 645*1136*640/(640*960) = 763.25, which floors to 763.
            m_TextLine1.lineWidth = Mathf.FloorToInt(645 * Screen.width * 640f / (Screen.height * 960f));
        }
        else
        {
            m_kLeftIcon.transform.localPosition = new Vector3(-351, -230, -1);
            m_kRightIcon.transform.localPosition = new Vector3(352, -191, -1);   
        }
    }

    void Start()
    {
        DontDestroyOnLoad(transform.gameObject);
        UIEventListener.Get(m_kBackGround).onClick += OnBtnClick;
        m_nCurrentTaskIndex = -1;
        // Pushes the portraits outward by the dock offset: the left one moves left and the right
        // one moves right.
        m_kLeftIcon.transform.localPosition -= new Vector3(UIUtility.GetDockOffsetX(), 0, 0);
        m_kRightIcon.transform.localPosition += new Vector3(UIUtility.GetDockOffsetX(), 0, 0);
    }

    void OnEnable()
    {
        MessageHelper.Broadcast(MessageName.MN_StoryTypeChanged, true);
    }

    void OnDisable()
    {
        MessageHelper.Broadcast(MessageName.MN_StoryTypeChanged, false);
    }

    /// <summary>
    /// Each run waits 0.051 s, appends one token, then starts a fresh copy of itself. The text
    /// therefore grows by about one token per 0.051 s. Once no token is left, it sets the finished
    /// flag, and the next copy exits after its wait.
    /// </summary>
    IEnumerator CoroutineFunction()
    {
        yield return new WaitForSeconds(0.051f);
        if (m_bTextAnimFinished)
            yield break;
        string strToken = null;
        if (_getNextToken(ref m_strConversation, out strToken))
        {
            m_TextLine1.text += strToken;
        }
        else
        {
            m_bTextAnimFinished = true;
        }
        StartCoroutine(CoroutineFunction());
    }

    /// <summary>
    /// Consumes strSrc from the front. A plain character is one token, while a token starting with
    /// '[' runs through the next "[-]" inclusive, so bracketed markup appears whole. For example,
    /// "[tag]Hi[-]!" yields "[tag]Hi[-]" and then "!". Without a "[-]", the whole rest is one
    /// token. An empty string returns false.
    /// </summary>
    bool _getNextToken(ref string strSrc, out string strToken)
    {
        if (strSrc.Length < 1)
        {
            strToken = string.Empty;
            return false;
        }

        int nOffset = 0;
        if (strSrc[0] != '[')
        {
            nOffset = 1;
        }
        else
        {
            int nPos = strSrc.IndexOf("[-]");

            if (nPos == -1)
            {
                nOffset = strSrc.Length;
            }
            else
            {
                nOffset = nPos + 3;
            }
        }

        strToken = strSrc.Substring(0, nOffset);
        strSrc = strSrc.Substring(nOffset);
        return true;
    }

    void Update()
    {
        SetDialog();
    }

    public void SetDialog()
    {
        // This cheap check is what lets SetDialog run every frame.
        if (Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex() == m_nCurrentTaskIndex)
            return;
        int nTaskId = Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex();
        CSVStory.Item item = CSVStory.Instance().GetItem(nTaskId);
        // The index is not recorded on this path, so a task without a story entry is looked up
        // again every frame.
        if (item == null)
            return;
        string strTexture = string.Empty;
        string strName = string.Empty;
        bool bIsPlayer = true;
        // A speaker of -1 means the player, shown on the left; any other value is an NPC id looked
        // up in CSVNPC and shown on the right.
        if (item.nSpeaker == -1)
        {
            strTexture = PlayerData.Instance().GetPlayerTexture();
            strName = PlayerData.Instance().GetPlayerName();
            bIsPlayer = true;
            RenderUtility.LoadUITexture(m_kLeftIcon, strTexture, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT);
            if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
            {
                m_kLeftIcon.transform.localScale = new Vector3(256, 256, 1);
            }
            else
            {
                m_kLeftIcon.transform.localScale = new Vector3(320, 320, 1);
            }
            m_kLeftIcon.gameObject.SetActive(true);
            m_kRightIcon.gameObject.SetActive(false);
        }
        else
        {
            CSVNPC.Item npcItem = CSVNPC.Instance().GetItem(item.nSpeaker);
            strTexture = npcItem.strTexture;
            strName = npcItem.strName;
            bIsPlayer = false;
            if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
            {
                m_kRightIcon.pivot = UIWidget.Pivot.BottomRight;
                RenderUtility.LoadUITexture(m_kRightIcon, strTexture, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT);
                m_kRightIcon.MakePixelPerfect();
            }
            else
            {
                RenderUtility.LoadUITexture(m_kRightIcon, strTexture, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT);
                m_kRightIcon.transform.localScale = new Vector3(226, 256, 1);
            }
            m_kLeftIcon.gameObject.SetActive(false);
            m_kRightIcon.gameObject.SetActive(true);
        }
        // The background reloads only when its name changes, and an empty name hides it. m_strBG
        // starts null, so even an empty first name takes this branch and hides the background.
        if (m_strBG != item.strBG)
        {
            m_strBG = item.strBG;
            if (item.strBG != string.Empty)
            {
                RenderUtility.LoadUITexture(m_kBackGroudIcon, m_strBG, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT);
                m_kBackGroudIcon.gameObject.SetActive(true);
            }
            else
            {
                m_kBackGroudIcon.gameObject.SetActive(false);
            }
        }

        m_TextName.text = strName + " :";
        // The full text is kept here and eaten token by token, while the label starts empty.
        m_strConversation = item.strConversation;
        m_TextLine1.text = string.Empty;
        m_TextName.gameObject.SetActive(true);
        m_TextLine1.gameObject.SetActive(true);
        m_nCurrentTaskIndex = Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex();
        // StartCoroutine runs only up to the first wait, so clearing the finished flag on the next
        // line still happens before the coroutine checks it.
        StartCoroutine(CoroutineFunction());
        m_bTextAnimFinished = false;
        if (!m_kBackGround.activeSelf)
            m_kBackGround.SetActive(true);
        // The text root is placed opposite the portrait: right for the player, left for an NPC.
        setPosition(bIsPlayer);
    }

    void setPosition(bool bIsPlayer)
    {
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            if (bIsPlayer)
            {
                // Only the CAH layout shifts the text root by the dock offset; the other layout
                // uses the fixed positions.
                m_kWordRootTrans.localPosition = m_kWordRootPosRight_cah - new Vector3(UIUtility.GetDockOffsetX(), 0, 0);
            }
            else
            {
                m_kWordRootTrans.localPosition = m_kWordRootPosLeft_cah - new Vector3(UIUtility.GetDockOffsetX(), 0, 0);
            }
        }
        else
        {
            if (bIsPlayer)
            {
                m_kWordRootTrans.localPosition = m_kWordRootPosRight;
            }
            else
            {
                m_kWordRootTrans.localPosition = m_kWordRootPosLeft;
            }
        }
    }

    void OnBtnClick(GameObject go)
    {
        // Ignores clicks until a dialog has loaded.
        if (m_strConversation == null)
            return;
        if (!m_bTextAnimFinished)
        {
            // The first click appends the untyped remainder at once, and the running coroutine
            // then stops on the flag.
            m_TextLine1.text += m_strConversation;
            m_bTextAnimFinished = true;
        }
        else
        {
            // The next click reports the current task finished. If the task system then reports a
            // waiting state, SYSMsgWaitSystem is called with these fixed arguments.
            Singleton<SYSTaskSystem>.Instance().TaskFinished(Singleton<SYSTaskSystem>.Instance().GetCurrentTaskIndex());
            if (Singleton<SYSTaskSystem>.Instance().GetWaitingState())
            {
                Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForMsg(20, 1.5f, 1000f);
            }
        }
    }
}
