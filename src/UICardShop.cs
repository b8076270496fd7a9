/*
 * Drives a card shop screen: a right-hand list of lottery buttons ordered by priority, and a
 * left-hand draggable strip of up to five showcase cards with a claim-reward area for the centred
 * card. Awake wires widgets and events, Start builds both lists through InitItems, and Update
 * rebuilds the list whenever the shop or activity dirty flags change. Update also finds the
 * centred card from the strip's x position, lights its spot, shows its status and recharge count,
 * and auto-scrolls the strip after idle time. Drags on a card reach OnDragged through
 * UICardShopCardItem, which stops the auto-scroll.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

public class UICardShop : MonoBehaviour
{
    private const float ItemInterval = 102f;
    private const float PriceNumInterval = 8f;
    private const string BlackSpot = "BlackSpot";
    private const string WhiteSpot = "WhiteSpot";
    private const int MaxLotType = 8;
    private const int ShopCardNumber = 5;
    /// <summary>
    /// Distance in panel units between neighbouring cards; Update uses it both to step the spring
    /// target and to map the strip's x position back to a card index.
    /// </summary>
    private const float CardItemInterval = 343;
    private const float StartMoveTime = 5f;
    private const float ChangePeriod = 3f;


    public GameObject m_kPanelMain;
    public GameObject m_kRightBtnItem;
    public GameObject m_kRightGrid;
    public GameObject m_kSpritePriceItem;
    public GameObject m_kSpriteLotteryTimesItem;
    public GameObject m_kSpriteGoldCoin;
    public GameObject m_kSpriteSilverCoin;
    public GameObject m_kRedBg;
    public UISprite m_kText;
    public GameObject m_kLeftDragPanel;
    public GameObject m_kLeftGrid;
    public GameObject m_kLabelRechargeNum;
    public GameObject m_kGetBtn;
    public GameObject m_kBtnHelp;
    public GameObject m_kLabelGetPrompt;
    public GameObject m_kSpriteGet;
    public GameObject m_kAnchor;
    public GameObject m_kTextureLine;
    public UILabel m_kLabel;

    /// <summary>
    /// One indicator spot per showcase card, indexed like m_kCardItems and m_nRechargeNum, so
    /// Update can index all three with the same card index.
    /// </summary>
    public GameObject[] m_kSpot = new GameObject[5];
    private List<UICardShopListItem> kShowItemList = new List<UICardShopListItem>();

    /// <summary>
    /// Slots stay null for shop IDs that have no card to show.
    /// </summary>
    private UIRemoteCard[] m_kCardItems = new UIRemoteCard[ShopCardNumber];
    /// <summary>
    /// Filled in Awake in status order 1, 2, 3: prompt label, claim button, claimed sprite.
    /// </summary>
    private GameObject[] m_kCardStatus = new GameObject[3];
    private SpringPanel m_kSpring;
    private UICenterOnChild m_kUICenterOnChild;
    /// <summary>
    /// Index of the card nearest the strip's centre, kept in 0 to ShopCardNumber - 1 by Update;
    /// also the index sent when the claim button is pressed.
    /// </summary>
    private int m_iCurCardIndex = 0;
    private int[] m_nRechargeNum = new int[ShopCardNumber];
    /// <summary>
    /// Time of the last drag, step or start of auto-scroll; Update measures idle and step periods
    /// from it.
    /// </summary>
    private float m_fStandTime;
    private bool m_bFlagMoving = false;
    private Vector3 m_vKoreaOffset = new Vector3(-30, 0, 0);
    private Vector3 m_vJapanOffset = new Vector3(-30, 0, 0);
    /// <summary>
    /// Maps lottery type to sort priority and to button texture path; RefreshUI only shows types
    /// present in both.
    /// </summary>
    private Dictionary<int, int> m_kLotteryTypePriority = new Dictionary<int, int>();
    private Dictionary<int, string> m_kLotteryTypeTex = new Dictionary<int, string>();
    private string[] ListTextureName = { "Free_Tex", "WeaponBox_Tex", "Diamond_Tex", "God_Tex", "Wei_Tex", "Shu_Tex", "Wu_Tex", "Qun_Tex" };
    private bool m_bHarmonized;
    /// <summary>
    /// Field initializers capture the dirty flags at creation, so Update only triggers a rebuild
    /// after the data changes later.
    /// </summary>
    private int m_nRefreshFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Shop);
    private int m_nDirtyFlag = Singleton<SYSActivitySystem>.Instance().GetDirtyFlag();
    void Awake()
    {
        // The America language layout shifts and rescales several widgets; the -23 x shift of the
        // drag panel is matched by the reset target in Update.
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            m_kTextureLine.SetActive(false);
            m_kLeftDragPanel.transform.localPosition += new Vector3(-23, 0, 0);
            m_kBtnHelp.transform.localPosition += new Vector3(0, -505.5753f, 0);
            m_kSpriteGet.transform.localPosition = new Vector3(109, 185, -5);
            m_kLabel.transform.localPosition += new Vector3(-10, -509, 0);
            m_kLabel.transform.localScale -= new Vector3(8f, 8f, 0.0f);
            m_kLabelGetPrompt.transform.localPosition = new Vector3(119.6f, -70, 0.0f);
            m_kLabelGetPrompt.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        }

        ResetItems();
        GameObject TitleUI = UIManager.GetTitleUI();
        // Parents the shared title bar under this screen's anchor before placing it.
        UIManager.AddChild(m_kAnchor, TitleUI);
        TitleUI.transform.localPosition = new Vector3(0, 285.2761f, -31f);


        m_kSpring = m_kLeftDragPanel.GetComponent<SpringPanel>();

        m_kRightBtnItem.SetActive(false);
        m_kSpriteGoldCoin.SetActive(false);
        m_kRedBg.SetActive(false);
        m_kText.gameObject.SetActive(false);
        m_kSpriteSilverCoin.SetActive(true);
        m_kUICenterOnChild = m_kLeftGrid.GetComponent<UICenterOnChild>();

        m_iCurCardIndex = 0;
        m_fStandTime = Time.time;
        m_kCardStatus[0] = m_kLabelGetPrompt;
        m_kCardStatus[1] = m_kGetBtn;
        m_kCardStatus[2] = m_kSpriteGet;
        // The claim button's handler is assigned, replacing any earlier one, while the help
        // handler is added to existing ones.
        UIEventListener.Get(m_kGetBtn).onClick = OnCardClick;
        UIEventListener.Get(m_kBtnHelp).onClick += OnHelp;
    }

    /// <summary>
    /// Rebuilds the base priority and texture tables from scratch so each RefreshUI starts without
    /// entries from earlier activities.
    /// </summary>
    private void ResetItems()
    {
        m_kLotteryTypePriority.Clear();
        m_kLotteryTypeTex.Clear();

        m_kLotteryTypePriority.Add(1, 800);
        // Type 1000 is added to both tables under the same condition, so it either gets a button
        // with a texture or is absent entirely.
        if (PlayerData.Instance().GetLevelOpened(4, 0))
        {
            m_kLotteryTypePriority.Add(1000, 700);
        }
        m_kLotteryTypePriority.Add(2, 600);
        m_kLotteryTypePriority.Add(3, 500);
        m_kLotteryTypePriority.Add(4, 400);
        m_kLotteryTypePriority.Add(5, 300);
        m_kLotteryTypePriority.Add(6, 200);
        m_kLotteryTypePriority.Add(7, 100);

        m_kLotteryTypeTex.Add(1, "UI/CardShop/Free_Tex");
        if (PlayerData.Instance().GetLevelOpened(4, 0))
        {
            m_kLotteryTypeTex.Add(1000, "UI/CardShop/WeaponBox_Tex");
        }
        m_kLotteryTypeTex.Add(2, "UI/CardShop/Diamond_Tex");
        m_kLotteryTypeTex.Add(3, "UI/CardShop/God_Tex");
        m_kLotteryTypeTex.Add(4, "UI/CardShop/Wei_Tex");
        m_kLotteryTypeTex.Add(5, "UI/CardShop/Shu_Tex");
        m_kLotteryTypeTex.Add(6, "UI/CardShop/Wu_Tex");
        m_kLotteryTypeTex.Add(7, "UI/CardShop/Qun_Tex");
    }
    void Start()
    {
        m_bHarmonized = SYSInfoSystem.Instance().IsOpened(1000);
        InitItems();
        for (int i = 0; i < ShopCardNumber; ++i)
        {
            m_nRechargeNum[i] = (PlayerData.Instance().GetRechargeNum(i));
            if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
            {
                m_kSpot[i].transform.localPosition += new Vector3(-18, 30f, 0);
            }
        }
    }

    void ActiveSpot(int iIndex)
    {
        m_kSpot[iIndex].GetComponent<UISprite>().spriteName = WhiteSpot;
    }

    void InActiveSpot(int iIndex)
    {
        m_kSpot[iIndex].GetComponent<UISprite>().spriteName = BlackSpot;
    }

    void OnTitleReturn()
    {
        Singleton<UIManager>.Instance().CloseCardShopUI();
    }

    private void RefreshUI()
    {
        ResetItems();
        // First pass: open special lottery activities set their own priority and texture, and any
        // open activity with a show-order row adds to priorities.
        foreach (var item in CSVActivity.Instance().m_kItems)
        {
            CSVActivity.Item info = item.Value;
            SYSAcivityBase ac = Singleton<SYSActivitySystem>.Instance().GetAcivity(info.id);
            if (ac == null || !ac.IsOpen())
            {
                continue;
            }
            if (info.nType == (int)SYSActivityInterface.ACT_TYPE.AT_SPECIAL_LOTTERY)
            {
                SYSActivitySpecialLottery a = Singleton<SYSActivitySystem>.Instance().GetAcivity(info.id) as SYSActivitySpecialLottery;
                if (a != null)
                {
                    m_kLotteryTypePriority[info.id] = a.GetShowOrder();
                    m_kLotteryTypeTex[info.id] = a.GetBtnTexture();
                }
            }
            CSVCardShopShowOrder.Item pItem = CSVCardShopShowOrder.Instance().GetItem(info.id);
            // The order string holds "type-order" pairs split by '|'. For an existing type the
            // order is added, e.g. base 600 for type 2 with "2-50" gives 650.
            if (null != pItem && !string.IsNullOrEmpty(pItem.strOrder))
            {
                try
                {
                    string[] orderArray = pItem.strOrder.Split('|');
                    for (int i = 0; i < orderArray.Length; ++i)
                    {
                        if (!string.IsNullOrEmpty(pItem.strOrder))
                        {
                            string[] parseArray = orderArray[i].Split('-');
                            if (parseArray.Length == 2)
                            {
                                int lottTpye = System.Convert.ToInt32(parseArray[0]);
                                int showOrder = System.Convert.ToInt32(parseArray[1]);
                                if (!m_kLotteryTypePriority.ContainsKey(lottTpye))
                                {
                                    m_kLotteryTypePriority.Add(lottTpye, showOrder);
                                }
                                else
                                {
                                    m_kLotteryTypePriority[lottTpye] += showOrder;
                                }
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogError("Card shop order error.");
                    Debug.LogError(e);
                }
            }
        }

        List<long> showOrderList = new List<long>();
        foreach (var item in m_kLotteryTypePriority)
        {
            // A type that only the order string named has no texture entry and no button.
            if (!m_kLotteryTypeTex.ContainsKey(item.Key))
                continue;
            // Packs priority into the high 32 bits and type into the low 32 bits, so sorting
            // orders by priority and then by type. Priority 800 with type 1 becomes 800 * 2^32 +
            // 1.
            showOrderList.Add(((long)item.Value << 32) + item.Key);
        }
        showOrderList.Sort();
        // Ascending sort reversed gives the highest priority first; equal priorities put the
        // larger type first.
        showOrderList.Reverse();
        for (int i = 0; i < showOrderList.Count; ++i)
        {
            // Shifting left then right by 32 drops the priority and leaves the type, e.g. 800 *
            // 2^32 + 1 becomes 1.
            showOrderList[i] = showOrderList[i] << 32 >> 32;
            Debug.Log("V:" + showOrderList[i]);
        }


        // Second pass: open texture-replacement activities swap textures for types already in the
        // table. The parameter holds "type-texture" pairs split by '|', or the word "null" to
        // skip.
        foreach (var item in CSVActivity.Instance().m_kItems)
        {
            CSVActivity.Item info = item.Value;
            SYSAcivityBase ac = Singleton<SYSActivitySystem>.Instance().GetAcivity(info.id);
            if (ac == null || !ac.IsOpen())
            {
                continue;
            }
            if (info.nType == (int)SYSActivityInterface.ACT_TYPE.AT_REPLACE_TEX_LOTT)
            {
                if (info.strParam3.ToLower() != "null")
                {
                    string[] num = info.strParam3.Split('|');
                    foreach (string s in num)
                    {
                        string[] id = s.Split('-');
                        if (id.Length == 2)
                        {
                            int ii = System.Convert.ToInt32(id[0]);
                            if (m_kLotteryTypeTex.ContainsKey(ii))
                            {
                                m_kLotteryTypeTex[ii] = id[1];
                            }
                        }
                    }
                }
            }

        }



        // Third pass: only the first open extra-reward activity found is used to mark buttons.
        SYSActivityExtraReward extraReward = null;
        foreach (var item in CSVActivity.Instance().m_kItems)
        {
            CSVActivity.Item info = item.Value;
            SYSAcivityBase ac = Singleton<SYSActivitySystem>.Instance().GetAcivity(info.id);
            if (ac == null)
            {
                continue;
            }
            else if (info.nType == (int)SYSActivityInterface.ACT_TYPE.AT_EXTRA_REWARD && ac.IsOpen())
            {
                extraReward = Singleton<SYSActivitySystem>.Instance().GetAcivity(info.id) as SYSActivityExtraReward;
                break;
            }
        }

        m_kRightBtnItem.SetActive(false);
        for (int i = 0; i < showOrderList.Count; ++i)
        {
            // List items are created only when needed and are reused on later refreshes. Items
            // beyond the current count are hidden after this loop.
            if (i >= kShowItemList.Count)
            {
                GameObject go = NGUITools.AddChild(m_kRightGrid, m_kRightBtnItem);
                UICardShopListItem item = go.GetComponent<UICardShopListItem>();
                kShowItemList.Add(item);
            }
            kShowItemList[i].SetParam((int)showOrderList[i], m_bHarmonized, m_kLotteryTypeTex[(int)showOrderList[i]]);

            // The extra-reward badge is shown only on buttons whose lottery type the activity
            // reports as gray.
            if (extraReward != null && extraReward.GetLotTypeState((int)showOrderList[i]) == (int)SYSActivityInterface.LotType.LT_GRAY)
            {
                kShowItemList[i].SetExtra(extraReward.GetRewardType());
            }

            kShowItemList[i].gameObject.SetActive(true);
        }
        for (int i = showOrderList.Count; i < kShowItemList.Count; ++i)
        {
            kShowItemList[i].gameObject.SetActive(false);
        }
        // Asks the grid to lay out active buttons again after items were shown, hidden or added.
        m_kRightGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Builds the lottery list, then creates a card for each shop slot that has a showcase card and
    /// adds it to the draggable strip.
    /// </summary>
    void InitItems()
    {
        RefreshUI();
        Vector3 vPosition = Vector3.zero;
        // Cards are initially spaced by the panel's horizontal clip softness, card j at x =
        // fOffset * j.
        float fOffset = m_kLeftDragPanel.GetComponent<UIPanel>().clipSoftness.x;
        for (int j = 0; j < ShopCardNumber; ++j)
        {
            Card kItem = PlayerData.Instance().GetShopShowCardByShopID(j);
            if (kItem == null)
            {
                continue;
            }

            // Each card gets drag contents so dragging it moves the panel, and a
            // UICardShopCardItem so drags reach OnDragged.
            m_kCardItems[j] = UICardFactory.GetUIRemoteCard();
            m_kCardItems[j].gameObject.AddComponent<UIDragPanelContents>();
            m_kCardItems[j].gameObject.AddComponent<UICardShopCardItem>();
            m_kCardItems[j].SetReomoteCard(kItem);

            if (m_kCardItems[j] != null)
            {
                UIManager.AddChild(m_kLeftGrid, m_kCardItems[j].gameObject);

                m_kCardItems[j].gameObject.transform.localPosition = new Vector3(vPosition.x + fOffset * j, vPosition.y, vPosition.z);

                if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
                {
                    m_kCardItems[j].gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                }
                else
                {
                    m_kCardItems[j].gameObject.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                }
            }
            else
            {
                break;
            }

            // Shop IDs passed to the card start at 1, while slot index j starts at 0.
            m_kCardItems[j].GetComponent<UICardShopCardItem>().SetCardShopID(j + 1);
            m_kCardItems[j].GetComponent<UICardShopCardItem>().SetParent(this);
            m_kCardItems[j].gameObject.SetActive(true);
        }
        // Snaps the strip to the child nearest the centre after all cards are placed.
        m_kUICenterOnChild.Recenter();

    }


    void OnHelp(GameObject go)
    {
        GameObject HelpUI = Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_Chouka);
        HelpUI.transform.localPosition += new Vector3(0, 0, -0.5f);
    }

    /// <summary>
    /// Sends a recharge reward request carrying the centred card's index; out-of-range indices send
    /// nothing.
    /// </summary>
    void OnCardClick(GameObject go)
    {
        if (m_iCurCardIndex < 0 || m_iCurCardIndex > ShopCardNumber - 1)
        {
            return;
        }
        sanguoprotocol.GameEvent kMsg = new sanguoprotocol.GameEvent();
        kMsg.intparam = new List<int>();
        kMsg.intparam.Add(m_iCurCardIndex);
        Game.Instance().GetNetMsgSender().Send(kMsg, ProtocolType.CS_RECHARGE_REWARD);
    }
    /// <summary>
    /// Runs every frame: rebuilds the list on data changes, advances auto-scroll, then refreshes
    /// the centred card's spot, status and recharge count.
    /// </summary>
    void Update()
    {
        int nTmpDirttyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Shop);
        int nCurDirtyFlag = Singleton<SYSActivitySystem>.Instance().GetDirtyFlag();
        // Only the shop flag is stored right after the rebuild; the activity flag is stored when
        // auto-scroll starts.
        if (nTmpDirttyFlag != m_nRefreshFlag || nCurDirtyFlag != m_nDirtyFlag)
        {
            RefreshUI();
            m_nRefreshFlag = nTmpDirttyFlag;
        }
        // After more than 5 seconds without a drag, auto-scroll starts and the timer restarts.
        if (!m_bFlagMoving && Mathf.Abs(m_fStandTime - Time.time) > 5f)
        {
            m_bFlagMoving = true;
            m_fStandTime = Time.time;
            m_nDirtyFlag = nCurDirtyFlag;
        }
        // While auto-scrolling, every 3 seconds the spring moves the strip one card left, or back
        // to the first card after the last.
        if (m_bFlagMoving && Mathf.Abs(m_fStandTime - Time.time) > 3f)
        {
            if (m_iCurCardIndex < (ShopCardNumber - 1))
                m_kSpring.target.x = m_kLeftDragPanel.transform.localPosition.x - CardItemInterval;
            else
            {
                if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
                {
                    m_kSpring.target.x = -23;
                }
                else
                {
                    m_kSpring.target.x = 0;
                }
            }
            m_kSpring.enabled = true;
            m_fStandTime = Time.time;
        }

        // The old spot is darkened first; if no card is close enough to the strip's position, the
        // index stays and the same spot is lit again.
        InActiveSpot(m_iCurCardIndex);
        for (int i = 0; i < ShopCardNumber; ++i)
        {
            float fTarget = -(float)i * CardItemInterval;
            // Card i is centred at x = -i * 343; e.g. x = -340 matches i = 1 because |-340 + 343|
            // = 3 is below the threshold.
            if (Mathf.Abs(m_kLeftDragPanel.transform.localPosition.x - fTarget) < 114.333336f)
            {
                m_iCurCardIndex = i;
                break;
            }
        }
        ActiveSpot(m_iCurCardIndex);

        int nStatus = PlayerData.Instance().GetShopCardStatus(m_iCurCardIndex);
        SetCardStatus(nStatus);
        // Uses recharge counts read once in Start, not re-read on refresh.
        m_kLabelRechargeNum.GetComponent<UILabel>().text = m_nRechargeNum[m_iCurCardIndex].ToString();
    }

    /// <summary>
    /// Shows exactly one of the three status widgets.
    /// </summary>
    void SetCardStatus(int iStatus)
    {
        // Status values 1 to 3 select prompt, claim button or claimed sprite. Any other value
        // leaves the current display unchanged.
        int nIndex = iStatus - 1;
        if (nIndex < 0 || nIndex >= m_kCardStatus.Length)
        {
            return;
        }
        // Returns early when the wanted widget is already active, so repeated calls from Update do
        // not toggle objects every frame.
        if (m_kCardStatus[nIndex].activeSelf)
        {
            return;
        }
        foreach (GameObject go in m_kCardStatus)
        {
            if (go == m_kCardStatus[nIndex])
            {
                go.SetActive(true);
            }
            else
            {
                go.SetActive(false);
            }
        }

        // On the America layout the label is hidden while the claim button is visible and is not
        // shown again here.
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America && m_kGetBtn.activeSelf == true)
        {
            m_kLabel.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Zeroing the stand time makes the idle time look longer than 5 seconds once the game has run
    /// that long, so the next Update starts auto-scroll.
    /// </summary>
    void OnClick()
    {
        m_fStandTime = 0f;
    }
    /// <summary>
    /// Restarts the idle timer and stops any spring motion so the player's drag is not fought by
    /// auto-scroll.
    /// </summary>
    public void OnDragged()
    {
        m_fStandTime = Time.time;
        m_bFlagMoving = false;
        m_kSpring.enabled = false;
    }
}

/// <summary>
/// Per-card helper whose only active role is forwarding drags on the card to the owning shop
/// screen.
/// </summary>
public class UICardShopCardItem : MonoBehaviour
{
    private UICardShop m_kParent;

    void Start()
    {

    }

    void Update()
    {
    }

    public void SetCardShopID(int id)
    {
    }

    public void SetParent(UICardShop parent)
    {
        m_kParent = parent;
    }

    void OnClick()
    {
    }

    /// <summary>
    /// Relies on InitItems having called SetParent right after adding this component.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        m_kParent.OnDragged();
    }
}
