/*
 * Runs the gold-card activity screen: one panel where the player picks one of four cards, one
 * where a difficulty is chosen for the card centred in a carousel, and a result panel. Awake
 * builds eight card views (four per panel) and the title, and Start then wires the click handlers
 * to them. Update polls the DTI_ActivityAsset dirty flag to redraw card art and progress through
 * refreshUI, and refreshes the carousel's percent label every frame. A card click leads to
 * onSelectMode, which checks military orders and calls SelectCardDifficulty. SetActivityID must be
 * called first, since every lookup keys on m_nActivityID.
 */
using System;
using UnityEngine;
using sanguoprotocol;

public class UIActivityGoldCard : MonoBehaviour
{

    public GameObject m_kAnchor;
    UITitle m_kTitle;
    public GameObject m_kPanelSelectCard;
    public GameObject m_kPanelSelectMode;
    public GameObject m_kPanelResult;
    /// <summary>
    /// Progress widgets per card, indexed like the card views and kData.iParam: a label, an object
    /// shown with it, and a texture whose _AlphaCutoff is set from the percentage.
    /// </summary>
    public GameObject[] m_kGotPercentObj = new GameObject[CARD_COUNT];
    public UILabel[] m_kGotPercentLbl = new UILabel[CARD_COUNT];
    public UITexture[] m_kGotPercentTex = new UITexture[CARD_COUNT];
    /// <summary>
    /// Created in initCardUI rather than assigned in the inspector; onSelectCard compares the
    /// clicked object against these to find the card index.
    /// </summary>
    GameObject[] m_kCardObjOnSelect = new GameObject[CARD_COUNT];
    UIRemoteCard[] m_kCardUIOnSelect = new UIRemoteCard[CARD_COUNT];
    /// <summary>
    /// Carousel card views; initCardUI also stores them in m_kModeShow.m_arrCard, so the carousel's
    /// current index is the same 0..3 card index used by iParam.
    /// </summary>
    GameObject[] m_kCardObjOnMode = new GameObject[CARD_COUNT];
    UIRemoteCard[] m_kCardUIOnMode = new UIRemoteCard[CARD_COUNT];
    public UIGoldCardResult m_kResultUI;

    /// <summary>
    /// Set only by SetActivityID; until then it is 0, and the lookups in refreshUI and the handlers
    /// return early if no activity has that id.
    /// </summary>
    int m_nActivityID;

    public GameObject m_kNotGotDesc;
    public GameObject m_kGotDesc;

    public GameObject m_kSelectModeGrid;
    public UILabel m_kModePercent;
    public UICardShow m_kModeShow;
    public GameObject[] m_arrModeBtn = new GameObject[MODE_COUNT];

    public GameObject m_kGot;

    public UILabel m_lblGotDesc;
    public GameObject m_kContinue;
    public GameObject m_kChange;

    static Vector3 SELECT_CARD_ORI_POS = new Vector3(-350, 13.6f, 0);
    /// <summary>
    /// Card i on the select panel sits at x = -350 + (1400/6)*i, i.e. about -350, -116.7, 116.7 and
    /// 350, symmetric around the panel centre.
    /// </summary>
    static Vector3 SELECT_CARD_POS_INTERNAL = new Vector3((1400.0f / 6.0f), 0, 0);
    static Vector3 SELECT_CARD_MODE_ORI_POS = new Vector3(0f, 0, 12f);
    /// <summary>
    /// Carousel cards are spaced 343 units apart: x = 0, 343, 686, 1029, all at z = 12.
    /// </summary>
    static Vector3 SELECT_CARD_MODE_POS_INTERNAL = new Vector3(343, 0, 0);
    /// <summary>
    /// These statics size the field arrays above; static initialisers run before any instance is
    /// built, so the arrays get length 4 and 3.
    /// </summary>
    static int CARD_COUNT = 4;
    static int MODE_COUNT = 3;

    /// <summary>
    /// Last DTI_ActivityAsset dirty value seen; when the flag differs, Update calls refreshUI once
    /// and then stores the new value.
    /// </summary>
    int m_nDataDirtyflag = 0;

    /// <summary>
    /// The card views must exist before Start's uiListen attaches click handlers to them, and
    /// m_kTitle must be set before onSelectCard calls SetRetL.
    /// </summary>
    void Awake()
    {
        initCardUI();
        initTitle();
        m_kResultUI.Init();
    }

    void Start()
    {
        uiListen();
    }

    void initCardUI()
    {
        for (int i = 0; i < CARD_COUNT; i++)
        {
            m_kCardUIOnSelect[i] = UICardFactory.GetUIRemoteCard();
            m_kCardObjOnSelect[i] = m_kCardUIOnSelect[i].gameObject;
            UIManager.AddChild(this.m_kPanelSelectCard, m_kCardObjOnSelect[i]);
            m_kCardObjOnSelect[i].transform.localPosition = SELECT_CARD_ORI_POS + SELECT_CARD_POS_INTERNAL * i;
            m_kCardObjOnSelect[i].transform.localScale = new Vector3(0.6f, 0.6f, 1.0f);
        }
        for (int i = 0; i < CARD_COUNT; i++)
        {
            m_kCardUIOnMode[i] = UICardFactory.GetUIRemoteCard();
            m_kCardObjOnMode[i] = m_kCardUIOnMode[i].gameObject;
            UIManager.AddChild(this.m_kSelectModeGrid, m_kCardObjOnMode[i]);

            m_kCardObjOnMode[i].transform.localPosition = SELECT_CARD_MODE_ORI_POS + SELECT_CARD_MODE_POS_INTERNAL * i;
            m_kCardObjOnMode[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            // The carousel uses these objects directly, so CenterToIndex and GetCurrentIndex work
            // in card indices.
            m_kModeShow.m_arrCard[i] = m_kCardObjOnMode[i];
            m_kModeShow.m_arrCard[i].SetActive(true);
        }
    }

    void Update()
    {
        if (m_nDataDirtyflag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_ActivityAsset))
        {
            refreshUI();
            m_nDataDirtyflag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_ActivityAsset);
        }

        // Called every frame outside the dirty check because the centred carousel card can change
        // with no data change.
        refreshModePercent();
    }

    /// <summary>
    /// Reads the progress entry at the carousel's current index; for example iParam[2] = 40 gives
    /// the label text ActivityGoldCardPercentDesc(40).
    /// </summary>
    void refreshModePercent()
    {
        int nIndex = m_kModeShow.GetCurrentIndex();
        sanguoprotocol.ActivityPlayerData kData = SYSActivitySystem.Instance().GetPlayerDataById(m_nActivityID);
        if (kData == null)
        {
            Debug.LogWarning("can not found data activity id: " + m_nActivityID);
            return;
        }

        m_kModePercent.text = UTF8String.ActivityGoldCardPercentDesc((int)kData.iParam[nIndex]);
    }

    void initTitle()
    {
        GameObject go = UIManager.GetTitleUI();
        UIManager.AddChild(m_kAnchor, go);
        // The title is parented to m_kAnchor and placed at a fixed local position above the
        // panels.
        go.transform.localPosition = new Vector3(0.0f, 285.2761f, -75f);
        m_kTitle = go.GetComponent<UITitle>();
    }

    /// <summary>
    /// Broadcasts MN_BattleActivityFinish before closing the gold card UI.
    /// </summary>
    void OnTitleReturn()
    {
        MessageHelper.Broadcast(MessageName.MN_BattleActivityFinish);
        UIManager.Instance().CloseGoldCardUI();
    }

    void uiListen()
    {
        for (int i = 0; i < CARD_COUNT; i++)
        {
            UIEventListener.Get(m_kCardObjOnSelect[i]).onClick += onSelectCard;
        }

        for (int i = 0; i < MODE_COUNT; i++)
        {
            UIEventListener.Get(m_arrModeBtn[i]).onClick += onSelectMode;
        }
    }

    /// <summary>
    /// Ignores clicks once a card has been obtained, and refuses cards whose progress is 100 or
    /// more. Otherwise it refreshes, centres the carousel on the clicked card and swaps to the mode
    /// panel. It also turns on the title's left return, which OnTitleReturnL turns off again.
    /// </summary>
    void onSelectCard(GameObject kGo)
    {
        SYSActivityGoldCard kSYSActivity = SYSActivitySystem.Instance().GetAcivity(m_nActivityID) as SYSActivityGoldCard;
        if (kSYSActivity == null)
        {
            return;
        }

        if (kSYSActivity.IsGotOneCard())
        {
            return;
        }

        int nIndex = -1;
        for (int i = 0; i < CARD_COUNT; i++)
        {
            if (kGo == m_kCardObjOnSelect[i])
            {
                nIndex = i;
                break;
            }
        }

        sanguoprotocol.ActivityPlayerData kData = SYSActivitySystem.Instance().GetPlayerDataById(m_nActivityID);
        // The Count check keeps the card index inside iParam when the player data holds fewer
        // entries than there are cards.
        if (kData == null || kData.iParam.Count <= nIndex)
        {
            Debug.LogWarning("can not found data activity id: " + m_nActivityID);
            return;
        }

        // Progress of 100 or more means the card is already full, so only a message is shown and
        // the panels stay as they are.
        if (kData.iParam[nIndex] >= 100)
        {
            UIManager.Instance().ShowMessageUI(UTF8String.ActivityGoldCardPercentDesc(100));
            return;
        }

        SetSelectIndex(nIndex);
        m_kModeShow.CenterToIndex(nIndex);
        m_kPanelSelectCard.SetActive(false);
        m_kPanelSelectMode.SetActive(true);

        m_kTitle.SetRetL(true);
    }

    public void SetPanelSelectMode()
    {
        m_kPanelSelectCard.SetActive(false);
        m_kPanelSelectMode.SetActive(true);
    }

    /// <summary>
    /// Reverses the panel switch made in onSelectCard and hides the left return button again.
    /// </summary>
    public void OnTitleReturnL()
    {
        m_kPanelSelectCard.SetActive(true);
        m_kPanelSelectMode.SetActive(false);
        m_kTitle.SetRetL(false);
    }

    /// <summary>
    /// Maps button position 0/1/2 to Easy/Medium/Hard, and BM_Easy remains the default otherwise.
    /// The card index comes from the carousel, not the earlier click, so a card dragged into the
    /// centre is the one sent. Nothing is sent while military orders are below 15.
    /// </summary>
    void onSelectMode(GameObject kGo)
    {

        int nModeIndex = -1;
        for (int i = 0; i < CARD_COUNT; i++)
        {
            if (kGo == m_arrModeBtn[i])
            {
                nModeIndex = i;
                break;
            }
        }

        int nCardIndex = m_kModeShow.GetCurrentIndex();
        EActivityGoldCardBattleMode nMode = EActivityGoldCardBattleMode.BM_Easy;

        if (nModeIndex == 0)
        {
            nMode = EActivityGoldCardBattleMode.BM_Easy;
        }
        else if (nModeIndex == 1)
        {
            nMode = EActivityGoldCardBattleMode.BM_Medium;
        }
        else if (nModeIndex == 2)
        {
            nMode = EActivityGoldCardBattleMode.BM_Hard;
        }

        // Check MilitaryOrder
        if (SYSInfoSystem.Instance().GetMilitaryOrder() < 15)
        {
            UIManager.Instance().ShowMessageUI(ConstString.MilitaryOrdersNotEnough);//体力不足
            return;
        }

        SYSActivityGoldCard kSYSActivity = SYSActivitySystem.Instance().GetAcivity(m_nActivityID) as SYSActivityGoldCard;
        if (kSYSActivity != null)
        {
            // Called just before SelectCardDifficulty, so the wait state is set up when the
            // request goes out.
            SYSMsgWaitSystem.Instance().DisableScreenWaitForGameEvent(15, 0, 5, 1, 2);
            kSYSActivity.SelectCardDifficulty(nCardIndex, nMode);
        }
    }

    /// <summary>
    /// Refreshes immediately instead of waiting for the dirty flag, since the flag may not change
    /// after the id is set.
    /// </summary>
    public void SetActivityID(int nActivityID)
    {
        m_nActivityID = nActivityID;
        refreshUI();
    }

    public void SetSelectIndex(int nIndex)
    {
        refreshUI();
    }

    public void SetResultIndex(int nIndex)
    {
        refreshUI();
    }

    /// <summary>
    /// First toggles the obtained/not-obtained description, then rebuilds both card rows from
    /// GetCardCsvID. Without the activity or its player data it returns before touching the cards.
    /// Each select card gets its percent label and a texture cutoff of iParam/100, e.g. 25 gives
    /// 0.25.
    /// </summary>
    void refreshUI()
    {
        SYSActivityGoldCard kSYSActivity = SYSActivitySystem.Instance().GetAcivity(m_nActivityID) as SYSActivityGoldCard;
        if (kSYSActivity == null)
        {
            return;
        }

        if (kSYSActivity.IsGotOneCard())
        {
            CSVActivity.Item stActivityCsv = CSVActivity.Instance().GetItem(m_nActivityID);
            // When a card has been obtained, strParam1 from the activity's CSV row becomes the
            // description text.
            m_kGotDesc.GetComponent<UILabel>().text = stActivityCsv.strParam1;
            m_kGotDesc.SetActive(true);
            m_kNotGotDesc.SetActive(false);
        }
        else
        {
            m_kNotGotDesc.SetActive(!kSYSActivity.IsGotOneCard());
        }

        sanguoprotocol.ActivityPlayerData kData = SYSActivitySystem.Instance().GetPlayerDataById(m_nActivityID);
        if (kData == null)
        {
            Debug.LogWarning("can not found data activity id: " + m_nActivityID);
            return;
        }

        for (int i = 0; i < CARD_COUNT; i++)
        {
            int nCardCsvID = kSYSActivity.GetCardCsvID(i);
            // Create a card for showing
            {
                Card c = new Card(nCardCsvID, 1, 0);
                if (c != null)
                {
                    m_kCardUIOnSelect[i].SetReomoteCard(c);

                    m_kCardUIOnSelect[i].gameObject.SetActive(true);
                    m_kGotPercentLbl[i].text = UTF8String.ActivityGoldCardPercentDesc((int)kData.iParam[i]);
                    m_kGotPercentObj[i].SetActive(true);
                    m_kGotPercentTex[i].material.SetFloat("_AlphaCutoff", (float)kData.iParam[i]/100.0f);
                    m_kGotPercentTex[i].gameObject.SetActive(true);
                }
            }
        }

        // Carousel cards get only the card image; the percent for the centred card is drawn
        // separately by refreshModePercent.
        for (int i = 0; i < CARD_COUNT; i++)
        {
            int nCardCsvID = kSYSActivity.GetCardCsvID(i);
            // Create a card for showing
            {
                Card c = new Card(nCardCsvID, 1, 0);
                if (c != null)
                {
                    m_kCardUIOnMode[i].SetReomoteCard(c);
                }
            }
        }
    }


    /// <summary>
    /// Hides both selection panels and hands the wait for the outcome of this activity to
    /// m_kResultUI.
    /// </summary>
    public void SetResult()
    {
        m_kPanelSelectCard.SetActive(false);
        m_kPanelSelectMode.SetActive(false);
        m_kPanelResult.SetActive(true);

        m_kResultUI.WaitResult(m_nActivityID);
    }

    /// <summary>
    /// Sets the label and alpha cutoff like refreshUI, and also moves the object vertically in
    /// proportion to the percent. For example 50 gives -144.9 + 289.8 * 0.5 = 0, and 25 gives
    /// -72.45.
    /// </summary>
    void setCardPercent(int nIndex, int nPercent)
    {
        m_kCardUIOnSelect[nIndex].gameObject.SetActive(true);
        m_kGotPercentLbl[nIndex].text = UTF8String.ActivityGoldCardPercentDesc((int)nPercent);

        Vector3 _kOriPos = m_kGotPercentObj[nIndex].transform.localPosition;
        float fPos = MIN_GOT_OBJ_Y + (MAX_GOT_OBJ_Y - MIN_GOT_OBJ_Y) * ((float)nPercent / 100.0f);
        m_kGotPercentObj[nIndex].transform.localPosition = new Vector3(_kOriPos.x, fPos, _kOriPos.z);

        m_kGotPercentObj[nIndex].SetActive(true);
        m_kGotPercentTex[nIndex].material.SetFloat("_AlphaCutoff", (float)nPercent / 100.0f);
        m_kGotPercentTex[nIndex].gameObject.SetActive(true);
    }

    static float MIN_GOT_OBJ_Y = -144.9f;
    static float MAX_GOT_OBJ_Y = 144.9f;
}
