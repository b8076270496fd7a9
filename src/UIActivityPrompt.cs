/*
 * Shows a staged activity prompt in the city scene after SetActivity stores an activity ID. Update
 * first fills a message box from the prompt table and sets the step to 0, and a click moves the
 * step to 1. Once the message box animation stops, the rich and card tables each open their panel,
 * chosen by activity type, and the step becomes 2. The card stage resets the ID to -1, which halts
 * Update, and a later click closes the UI once no panel animation is playing. Destroying the
 * component broadcasts a finish message.
 */
using UnityEngine;
using System;

public class UIActivityPrompt : MonoBehaviour
{
    /// <summary>
    /// These arrays are indexed by a table row's activity type, so types must lie in 0 to 100;
    /// unassigned slots stay null.
    /// </summary>
    public UILabel[] m_kActivityTitle = new UILabel[101];
    public UILabel[] m_kActivityText = new UILabel[101];
    public UITexture[] m_kActivityTexture = new UITexture[101];
    
    public GameObject[] m_kPanelActivity = new GameObject[101];
    public GameObject m_kBtnBG;
    public GameObject m_kPanelMsgBox;
    public UILabel m_kMsgBoxTitle;
    public UILabel m_kMsgBoxText;


    public UILabel m_kRichLabelName;
    public UITexture m_kRichPortrait;
    private bool m_bMsgFinish = false;

    private int m_iActivityID = -1;
    /// <summary>
    /// -1 before the message shows, 0 while it is up, 1 after the first click, and 2 once the
    /// panels are filled.
    /// </summary>
    private int m_iStep = -1; //0、msg 1、nextstep 2、完成

    void Start()
    {
        m_iStep = -1;
        m_kBtnBG.SetActive(true);
        UIEventListener.Get(m_kBtnBG).onClick += OnClick;


        for (int i = 0; i < 101; i++ )
        {
            if (m_kPanelActivity[i] != null)
            {
                m_kPanelActivity[i].SetActive(false);
            }
        }

    }
    
    void Update()
    {
        Int32 iCurScene = (Int32)Game.Instance().GetCurScene();
        if (!Singleton<SYSSceneHelp>.Instance().IsInCityScene(iCurScene)) 
        {
            return;
        }
        if (m_iActivityID == -1)
            return;

        if (!m_bMsgFinish)
        {
            updateMsg();
            m_iStep = 0;
        }
        else if(!m_kPanelMsgBox.GetComponent<Animation>().isPlaying && m_iStep == 1)
        {
            UpdateRichActivity();
            UpdateCardActivity();
            m_iStep = 2;
        }
    }

    void updateMsg()
    {
        CSVActivityPrompt.Item item = CSVActivityPrompt.Instance().GetItem(m_iActivityID);

        // This is set before the null check, so a missing row still lets Update move on instead of
        // retrying every frame.
        m_bMsgFinish = true;

        if (item == null)
            return;

        m_kPanelMsgBox.SetActive(true);
        m_kMsgBoxText.text = item.strMsgText;
        m_kMsgBoxTitle.text = item.strMsgTitle;
    }

    void UpdateRichActivity()
    {
        CSVActivityPromptRich.Item item = CSVActivityPromptRich.Instance().GetItem(m_iActivityID);

        m_kPanelMsgBox.SetActive(false);

        if (item == null)
            return;

        m_kPanelActivity[item.nActivityType].SetActive(true);

        m_kActivityText[item.nActivityType].text = item.strText;
        RenderUtility.LoadUITexture(m_kActivityTexture[item.nActivityType], "UI/Adventure/" + item.strTexture, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT, null);
        RenderUtility.LoadUITexture(m_kRichPortrait, item.strHead, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT, "Essential/_Sync/UITexture/card_list/who_small");
        m_kRichLabelName.text = item.strName;
    }

    void UpdateCardActivity()
    {
        CSVActivityPromptCard.Item item = CSVActivityPromptCard.Instance().GetItem(m_iActivityID);

        // Clearing the ID here stops Update from running the panel stage again on the next frame.
        m_iActivityID = -1;
        m_kPanelMsgBox.SetActive(false);

        if (item == null)
            return;

        m_kPanelActivity[item.nActivityType].SetActive(true);
        m_kActivityTitle[item.nActivityType].text = item.strTitle;
        m_kActivityText[item.nActivityType].text = item.strText;
        RenderUtility.LoadUITexture(m_kActivityTexture[item.nActivityType], "UI/Adventure/" + item.strTexture, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT, null);
    }

    void OnDestroy()
    {
        MessageHelper.Broadcast(MessageName.MN_ActivityPromptFinish);
    }

    void OnClick(GameObject kGo)
    {
        // The first click only arms the panel stage, and Update performs it once the message box
        // animation has finished.
        if(m_iStep == 0)
        {
            m_iStep = 1;
            return;
        }
        if(m_iStep != 2)
        {
            return;
        }


        for(int i = 0; i < 101; i++)
        {
            if(m_kPanelActivity[i] != null)
            {
                if(m_kPanelActivity[i].GetComponent<Animation>().isPlaying)
                {
                    return;
                }
            }
        }

        UIManager.Instance().CloseActivityOpen();
    }

	
    public void SetActivity( int iActivityID  )
    {
        m_iActivityID = iActivityID;
    }
}
