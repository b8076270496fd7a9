/*
 * Runs the first-card pick screen. Each of the five character buttons opens a confirm panel that
 * previews the matching card and plays its skill voice. Confirming sends the chosen button index
 * to the server and closes the screen. While a card is previewed, the button colliders are
 * disabled so no other pick can start, and cancel hides the panel and re-enables them. The main UI
 * is hidden while this component is enabled.
 */
using UnityEngine;

public class UIFirstCardSelect : MonoBehaviour
{
    private const int m_nCardCount = 5;

    public GameObject[] m_kBtnChar = new GameObject[UIFirstCardSelect.m_nCardCount];
    public GameObject m_kBtnCharSelectOK;
    public GameObject[] m_kTexName = new GameObject[UIFirstCardSelect.m_nCardCount];
    public GameObject[] m_kPanCard = new GameObject[UIFirstCardSelect.m_nCardCount];
    public GameObject m_kBtnCancel;
    public GameObject m_kConfirmPanel;
    public GameObject m_kCardDummy;
    public UISlicedSprite m_kTranslucenceBg;
    UIRemoteCard m_kUICard;

    private Collider[] m_kColliders = new BoxCollider[UIFirstCardSelect.m_nCardCount];
    private int m_nCharSelected = -1;               //选择的卡牌

    // Use this for initialization
    void Start()
    {
        //美国语言，隐藏文字
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            // For the American language, the button sprites and name labels are hidden, the five
            // cards move to a different layout and the background sprite changes.
            for (int i = 0; i < (int)UIFirstCardSelect.m_nCardCount; ++i)
            {
                m_kBtnChar[i].GetComponent<UISlicedSprite>().enabled = false;
                m_kTexName[i].SetActive(false);
            }
            //卡牌位置不同
            m_kPanCard[0].transform.localPosition = new Vector3(183.0f, 0.0f, 0.0f);
            m_kPanCard[1].transform.localPosition = new Vector3(570.0f, 0.0f, 0.0f);
            m_kPanCard[2].transform.localPosition = new Vector3(172.0f, 0.0f, 0.0f);
            m_kPanCard[3].transform.localPosition = new Vector3(-225.0f, 0.0f, 0.0f);
            m_kPanCard[4].transform.localPosition = new Vector3(-822.0f, 0.0f, 0.0f);
            //背景图
            m_kTranslucenceBg.spriteName = "bg2";
        }
        foreach (var btnChar in m_kBtnChar)
        {
            UIEventListener.Get(btnChar).onClick += OnCharBtnClick;
        }

        UIEventListener.Get(m_kBtnCharSelectOK).onClick             += OnCharSelectOK;
        UIEventListener.Get(m_kBtnCancel).onClick                   += OnCancel;

        //初始化colliders;
        for (int i = 0; i < UIFirstCardSelect.m_nCardCount; ++i)
        {
            // The colliders are cached once here so they can be toggled when the preview opens and
            // closes.
            m_kColliders[i] = m_kBtnChar[i].GetComponentInChildren<Collider>();
        }
        _setShowItem(false);
    }

    void OnEnable()
    {
        UIMain.FireSetMainUIActive(false);
    }

    void OnDisable()
    {
        UIMain.FireSetMainUIActive(true);
    }

    void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnCharBtnClick(GameObject kGo)
    {
        int nIndex = 0;
        // The button's position in the array becomes the selection index, so the third button
        // gives 2.
        foreach (var btnChar in m_kBtnChar)
        {
            if (kGo == btnChar)
            {
                break;
            }
            ++nIndex;
        }

        m_nCharSelected = nIndex;

        //记录选择的卡牌ID
        _setShowItem(true);
        _loadCard(nIndex);
        _enableItemColliders(false);

        AudioPlayer.Instance().Play(AUDIO_TYPE.AT_OPEN_UI, "charCreateScene/cardFlyIn");
    }

    void _loadCard(int nIndex)
    {
        //获取卡牌ID
        int cardId = 0;
        // The index is mapped to a card ID through the first-card config.
        CSVFirstCard.Instance().GetCardID(nIndex, out cardId);
        // The preview card is created once, scaled to 1.3, parented under the dummy and given a
        // disabled collider. Later picks reuse it and only replace its card data.
        if (null == m_kUICard)
        {
            m_kUICard = UICardFactory.GetUIRemoteCard();
            m_kUICard.gameObject.transform.parent = m_kCardDummy.transform;
            m_kUICard.gameObject.transform.localScale = new Vector3(1.3f, 1.3f, 1.0f);
            m_kUICard.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            m_kUICard.gameObject.collider.enabled = false;
        }
        Card kCard = new Card(cardId, 1, 0);
        m_kUICard.SetReomoteCard(kCard);
        m_kUICard.gameObject.SetActive(true);

        //修改卡牌位置
        ResourceMgr.ReplayAnimation(m_kCardDummy);

        // The dummy's animation is replayed just above for every pick. The skill voice plays only
        // if the card config provides one.
        string sndName = string.Empty;
        if (CSVCard.Instance().GetSkillVoice(cardId, out sndName))
        {
            AudioPlayer.Instance().PlayExternal(AUDIO_TYPE.AT_UI_WIDGET, sndName);
        }
    }

    void _setShowItem(bool bShow)
    {
        m_kConfirmPanel.SetActive(bShow);
    }

    void OnCharSelectOK(GameObject kGO)
    {
        sanguoprotocol.CSPickFirstCard kReq = new sanguoprotocol.CSPickFirstCard();
        kReq.prototype = (int)ProtocolType.CS_PICK_FIRST_CARD;
        // The request carries the selected button index, not the card ID from the config.
        kReq.cardcsvid = (int)m_nCharSelected;
        Game.Instance().GetNetMsgSender().Send(kReq, kReq.prototype);

        AudioPlayer.Instance().Play(AUDIO_TYPE.AT_UI_WIDGET, "Common/ceremony");
        Singleton<UIManager>.Instance().ClosePickFirstCardUI();
    }

    void OnCancel(GameObject kGo)
    {
        _setShowItem(false);
        _enableItemColliders(true);
    }

    void _enableItemColliders(bool bEnablue)
    {
        foreach (var kCollider in m_kColliders)
        {
            kCollider.collider.enabled = bEnablue;
        }
    }
}
