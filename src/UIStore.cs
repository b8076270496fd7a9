/*
 * Runs the store screen. Start hooks NGUI click handlers to the tab buttons and fills each
 * scrolling panel with clones of m_kBaseItem built from the shop tables, then selects the tab
 * index held in SYSShopSystem, which SelectOneTab rewrites on every switch and OnDestroy resets.
 * Switching a tab hides every tab object and panel before showing the chosen one. Each frame
 * Update compares PlayerData's shop-goods dirty flag with the last one seen and, when it changes,
 * re-enables or disables item entries from the used-goods list, narrows the tech panel to one item
 * and refreshes the remaining-count label. Update also tracks the first-recharge button, its
 * textures and its popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

public class UIStore : MonoBehaviour
{
    /// <summary>
    /// Tab indices, stored as int in SYSShopSystem.m_eCurrentTabIndex. ESTI_Energy selects the
    /// token panel, and any value with no case in SelectOneTab, ESTI_MAX included, also ends on the
    /// token panel.
    /// </summary>
    public enum EStoreTabIndex
    {
        ESTI_Diamond,
        ESTI_Energy,
        ESTI_CardSoul,
        ESTI_TechPower,
        ESTI_Gear,
        ESTI_RedeemKey,
        ESTI_MAX
    }

    public UIStoreDragglePanelController    m_kPanelControlDiamond; /// Diamond panel
    public UIStoreDragglePanelController    m_kPanelControlCardsoul; /// Cardsoul panel
    public UIStoreDragglePanelController    m_kPanelControlTechPower; /// Tech power panel
    public UIStoreDragglePanelController    m_kPanelControlToken; /// Token panel
    public UIStoreDragglePanelController    m_kPanelControlGear; /// Gear panel

    /// <summary>
    /// Every panel clones this object through AddItemToClip; a clone without a UIStoreItem
    /// component is skipped and gets no data.
    /// </summary>
    public GameObject       m_kBaseItem; // UI's base item.

    public GameObject       m_kPanelRedeemKey;
    
    public GameObject       m_kTabDiamond;
    public GameObject       m_kTabToken;
    public GameObject       m_kTabCardsoul;
    public GameObject       m_kTabTechPower;
    public GameObject       m_kTabRedeemKey;
    public GameObject       m_kTabGear;

    public GameObject       m_kBtnDiamond;
    public GameObject       m_kBtnToken;
    public GameObject       m_kBtnCardsoul;
    public GameObject       m_kBtnTechPower;
    public GameObject       m_kBtnRedeemKey;
    public GameObject       m_kBtnGear;

    public GameObject       m_kBtnShowBuyDiamond;
    public GameObject       m_kPanelClip;

    public GameObject       m_kRootPanel;

    public GameObject       m_kBtnHelp;

    public UIInput          m_kRedeemInputLabel;
    public GameObject       m_kBtnConfirm;

    public UILabel          m_kLabelTechLeft;
    /// <summary>
    /// Counts the nType 1 shop rows seen in InitTechPowerPanel; UpdateStoreItems starts the
    /// remaining-count label from this total.
    /// </summary>
    int                     m_nTechGoodsCount = 0;

    /// <summary>
    /// The one tab object ActiveTab currently keeps hidden; it is shown again when another object
    /// replaces it.
    /// </summary>
    GameObject              m_kActiveTab;

    /// <summary>
    /// Set from GetFirstRecharge in InitFirstRecharge; UpdateFirstRecharge polls only while it is
    /// true and clears it for good once GetFirstRecharge turns false.
    /// </summary>
    bool                    m_bFirstRecharge;
    public GameObject       m_kBtnFirstRecharge;
    public GameObject       m_kBtnFirstRechargeBG;
    public GameObject       m_kPanelFirstRecharge;
    public UITexture        m_kTexFirstRechargeDetail;
    public UIPanel          m_kPanelFirstRechargeClip;
    public GameObject       m_kFirstRechargeGrid;
    public UITexture        m_kTexFirstRecharge;
    /// <summary>
    /// True while the first-recharge popup is open; set by OnFirstRechargeClick and cleared by
    /// OnFirstRechargeBGClick.
    /// </summary>
    bool                    m_bLoadBaseGB;
    /// <summary>
    /// True once the first-recharge button texture has loaded; until then UpdateFirstRecharge
    /// retries the load each frame.
    /// </summary>
    bool                    m_bLoadButton;
    /// <summary>
    /// Makes UpdateFirstRechargeClip reset the popup's scroll position once per opening.
    /// </summary>
    bool                    m_bRepostion;

    /// <summary>
    /// SDK type values for which InitDiamondPanel hides the diamond item clip.
    /// </summary>
    int[]                   m_arrBuyButtonSdkType = new int[]
    {
        500,
    };

    /// <summary>
    /// Id of the open nType 13 activity found by InitFirstRecharge; stays -1 if none is found.
    /// </summary>
    int                     m_iActivityFirstRechargeID = -1;
    int                     m_bNewEnterStore = 10;

    /// <summary>
    /// In the editor this inspector value is compared with each diamond row's nPlatformType in
    /// place of the SDK's reported type.
    /// </summary>
    public int SDKType = 101;

    // Use this for initialization
    void Awake()
    {
        // Shows the tab buttons (tech and redeem only when their IsOpened checks pass) and hides
        // the tab objects and the redeem panel, leaving Start's SelectOneTab to choose what is
        // visible.
        enableAllTab(true);
        m_kTabDiamond.SetActive(false);
        m_kTabToken.SetActive(false);
        m_kTabTechPower.SetActive(false);
        m_kTabRedeemKey.SetActive(false);
        m_kTabCardsoul.SetActive(false);

        m_kPanelRedeemKey.SetActive(false);
    }

    private void InitGearPanel()
    {
        // When IsOpened(25) is false the gear button is hidden and no gear items are created, so
        // the gear panel stays empty.
        if (!SYSInfoSystem.Instance().IsOpened(25))
        {
            m_kBtnGear.SetActive(false);
            return;
        }

        m_kBtnGear.SetActive(true);
        // The texture name with 1 as second argument is used as the currency icon on each item;
        // the one with 0 goes on the tab button.
        string money = SYSInfoSystem.Instance().GetResourceTextureName( ERewardType.RT_Gear, 1, -1 );

        m_kPanelControlGear.gameObject.SetActive(true);

        UITexture buttonTexture = m_kBtnGear.GetComponentInChildren<UITexture>();
        RenderUtility.LoadUITexture( buttonTexture, SYSInfoSystem.Instance().GetResourceTextureName(ERewardType.RT_Gear, 0, -1),
                                 RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);

        // Adds one entry for each shop row with nType 6, keyed by the dictionary key; SetUsedGoods
        // later finds the entry through that key.
        foreach (KeyValuePair<int, CSVShop.Item> pair in CSVShop.Instance().m_kItems)
        {
            CSVShop.Item item = pair.Value;
            if (item.nType != 6)
                continue;

            GameObject obj = m_kPanelControlGear.AddItemToClip(m_kBaseItem);
            UIStoreItem storeItem = null;
            if (obj != null)
            {
                storeItem = obj.GetComponent<UIStoreItem>();
            }
            if (storeItem == null)
                continue;
            storeItem.SetParam(pair.Key, true);
            storeItem.SetItem(money, item.nCount, item.nPrice, 0);
            storeItem.SetGoodType(39);
        }
    }

    private void InitDiamondPanel()
    {
        // Replaced for each listed row by that row's sCenterIcon.
        string money = string.Empty;

        m_kPanelControlDiamond.gameObject.SetActive(true);

        UITexture buttonTexture = m_kBtnDiamond.GetComponentInChildren<UITexture>();
        RenderUtility.LoadUITexture(buttonTexture, SYSInfoSystem.Instance().GetResourceTextureName(ERewardType.RT_Money, 0, -1),
                                RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
        // Only rows whose nPlatformType equals this type are listed, so the editor and a device
        // can show different diamond sets.
        int sdkType = Application.isEditor ? SDKType : (int)Singleton<SdkInterface>.Instance().Data.SdkType;
        string ids = sdkType.ToString() + " ids:";
        foreach (KeyValuePair<int, CSVShopMoney.Item> pair in CSVShopMoney.Instance().m_kItems)
        {
            // Rows with a nonzero giftPackageID are skipped first, then rows with iIsLunaCard
            // equal to 1, before the platform check.
            if (pair.Value.giftPackageID != 0)
                continue;
            CSVShopMoney.Item item = pair.Value;
            ids += " " + item.id;
            if(item.iIsLunaCard == 1)
                continue;
            if (item.nPlatformType != sdkType)
                continue;
            GameObject obj = m_kPanelControlDiamond.AddItemToClip(m_kBaseItem);
            UIStoreItem storeItem = null;
            if (obj != null)
            {
                storeItem = obj.GetComponent<UIStoreItem>();
            }
            if (storeItem == null)
                continue;

            money = item.sCenterIcon;

            storeItem.SetParam(item.id, false);
            storeItem.SetGoodType(5);
            storeItem.SetDiamondItem(money, item.sPriceIcon, item.bBestValue, item.bMostPopular, item.nPersent, item.nMoneyValue);
        }

        // If the device's SDK type, not the editor field, appears in m_arrBuyButtonSdkType, the
        // diamond clip is hidden. For the two HMT channel types the single buy button is also
        // shown; its handler is OnShowDiamondClip.
        for (int i = 0; i < m_arrBuyButtonSdkType.Length; i++)
        {
            if (m_arrBuyButtonSdkType[i] != (int)Singleton<SdkInterface>.Instance().Data.SdkType)
                continue;
            if(Singleton<SdkInterface>.Instance().Data.ChannelType == SdkSource.SelteNor_HMT ||
                Singleton<SdkInterface>.Instance().Data.ChannelType == SdkSource.SelteNor_HMT_ThirdParty)
            {
                m_kBtnShowBuyDiamond.SetActive(true);
            }
            m_kPanelClip.SetActive(false);
            break;
        }
    }

    private void InitCardSoulPanel()
    {
        // Indexed by card quality minus one, so qualities 1 to 4 map to entries 0 to 3. A quality
        // outside that range leaves icon and money null, and the nulls are passed on to SetItem
        // and SetTitle.
        string[] icons = new string[]
        {
            "icon_cardname_01_tex",
            "icon_cardname_02_tex",
            "icon_cardname_03_tex",
            "icon_cardname_04_tex",
        };

        string[] moneyIcons = new string[]
        {
            "Common/ResouceIcon/Big/icon_rich_01_tex",
            "Common/ResouceIcon/Big/icon_rich_02_tex",
            "Common/ResouceIcon/Big/icon_rich_03_tex",
            "Common/ResouceIcon/Big/icon_rich_04_tex",
        };

        string icon = null;
        string money = null;

        m_kPanelControlCardsoul.gameObject.SetActive(true);

        UITexture buttonTexture = m_kBtnCardsoul.GetComponentInChildren<UITexture>();
        RenderUtility.LoadUITexture(buttonTexture, SYSInfoSystem.Instance().GetResourceTextureName(ERewardType.RT_CardSoul, 0, -1),
                                RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);

        // For each nType 3 row, nCount is used as a key into CSVShopFushang. The amount shown is
        // that row's nCount, and its card's quality picks the icons. Example: a shop row with
        // nCount 7 reads fushang row 7; if its card has quality 2, icons[1] and moneyIcons[1] are
        // used.
        foreach (KeyValuePair<int, CSVShop.Item> pair in CSVShop.Instance().m_kItems)
        {
            CSVShop.Item item = pair.Value;
            if (item.nType != 3)
                continue;

            GameObject obj = m_kPanelControlCardsoul.AddItemToClip(m_kBaseItem);
            UIStoreItem storeItem = null;
            if(obj != null)
            {
                storeItem = obj.GetComponent<UIStoreItem>();
            }
            if (storeItem == null)
                continue;

            // Reset per row so a skipped or unmatched quality does not reuse the previous row's
            // icons.
            icon = null;
            money = null;

            CSVShopFushang.Item fushangItem = CSVShopFushang.Instance().GetItem(item.nCount);
            if (fushangItem == null)
                continue;

            CSVCard.Item cardItem = CSVCard.Instance().GetItem(fushangItem.nCardID);
            if (cardItem == null)
                continue;

            switch (cardItem.nQuality)
            {
                case 1:
                    icon = icons[0];
                    money = moneyIcons[0];
                    break;
                case 2:
                    icon = icons[1];
                    money = moneyIcons[1];
                    break;
                case 3:
                    icon = icons[2];
                    money = moneyIcons[2];
                    break;
                case 4:
                    icon = icons[3];
                    money = moneyIcons[3];
                    break;
            }

            // This panel passes item.id to SetParam where the others pass the dictionary key;
            // SetUsedGoods matches entries against the id it is given.
            storeItem.SetParam(item.id, true);
            storeItem.SetGoodType(1);
            storeItem.SetItem(money, fushangItem.nCount, item.nPrice, 0);
            storeItem.SetTitle(icon);
        }
    }

    private void InitTechPowerPanel()
    {
        string money = SYSInfoSystem.Instance().GetResourceTextureName(ERewardType.RT_TechPower, 1, -1);

        m_kPanelControlTechPower.gameObject.SetActive(true);

        UITexture buttonTexture = m_kBtnTechPower.GetComponentInChildren<UITexture>();
        RenderUtility.LoadUITexture(buttonTexture, SYSInfoSystem.Instance().GetResourceTextureName(ERewardType.RT_TechPower, 0, -1),
                                 RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);

        foreach (KeyValuePair<int, CSVShop.Item> pair in CSVShop.Instance().m_kItems)
        {
            CSVShop.Item item = pair.Value;
            if (item.nType != 1)
                continue;
            // Counted before the clone check, so the total includes rows whose clone had no
            // UIStoreItem.
            m_nTechGoodsCount ++;
            GameObject obj = m_kPanelControlTechPower.AddItemToClip(m_kBaseItem);
            UIStoreItem storeItem = null;
            if (obj != null)
            {
                storeItem = obj.GetComponent<UIStoreItem>();
            }
            if (storeItem == null)
                continue;
            storeItem.SetParam(pair.Key, true);
            storeItem.SetItem(money, item.nCount, item.nPrice, 0);
            storeItem.SetGoodType(14);
        }
    }

    private void InitTokenPanel()
    {
        // Same pattern as the tech panel for nType 2 rows, using the RT_Junling textures.
        string money = SYSInfoSystem.Instance().GetResourceTextureName(ERewardType.RT_Junling, 1, -1);

        UITexture buttonTexture = m_kBtnToken.GetComponentInChildren<UITexture>();
        RenderUtility.LoadUITexture(buttonTexture, SYSInfoSystem.Instance().GetResourceTextureName(ERewardType.RT_Junling, 0, -1),
                                 RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);

        m_kPanelControlToken.gameObject.SetActive(true);

        foreach (KeyValuePair<int, CSVShop.Item> pair in CSVShop.Instance().m_kItems)
        {
            CSVShop.Item item = pair.Value;
            if (item.nType != 2)
                continue;

            GameObject obj = m_kPanelControlToken.AddItemToClip(m_kBaseItem);
            UIStoreItem storeItem = null;
            if (obj != null)
            {
                storeItem = obj.GetComponent<UIStoreItem>();
            }
            if (storeItem == null)
                continue;

            storeItem.SetParam(pair.Key, true);
            storeItem.SetItem(money, item.nCount, item.nPrice, 0);
            storeItem.SetGoodType(3);
        }
    }

    void InitRedeemKeyPanel()
    {
        // The redeem tab has no item list; the code typed into m_kRedeemInputLabel is sent by
        // OnRedeemConfirm.
        m_kBtnRedeemKey.SetActive(SYSInfoSystem.Instance().IsOpened(1001));
    }

    // Use this for initialization
    void Start()
    {
        // Handlers are attached before the panels are filled. SelectOneTab must run last because
        // it deactivates every panel the Init methods have just activated.
        UIEventListener.Get(m_kBtnCardsoul).onClick += OnCardSoulTabClick;
        UIEventListener.Get(m_kBtnDiamond).onClick += OnDiamondTabClick;
        UIEventListener.Get(m_kBtnTechPower).onClick += OnTechTabClick;
        UIEventListener.Get(m_kBtnToken).onClick += OnTokenTabClick;
        UIEventListener.Get(m_kBtnRedeemKey).onClick += OnRedeemTabClick;
        UIEventListener.Get(m_kBtnConfirm).onClick += OnRedeemConfirm;
        UIEventListener.Get(m_kBtnShowBuyDiamond).onClick += OnShowDiamondClip;
        UIEventListener.Get(m_kBtnFirstRecharge).onClick += OnFirstRechargeClick;
        UIEventListener.Get(m_kBtnFirstRechargeBG).onClick += OnFirstRechargeBGClick;
        UIEventListener.Get(m_kBtnGear).onClick += OnGearTabClick;
        UIEventListener.Get(m_kBtnHelp).onClick += OnHelp;

        InitDiamondPanel();
        InitCardSoulPanel();
        InitTechPowerPanel();
        InitTokenPanel();
        InitRedeemKeyPanel();
        InitFirstRecharge();
        InitGearPanel();

        // Adds the title bar to the root panel through UIManager.
        Singleton<UIManager>.Instance().AddTitleToPanel(m_kRootPanel, 0, false);

        // Opens on whatever index SYSShopSystem holds. OnDestroy resets it to ESTI_Energy, so the
        // next opening starts on the token tab unless something sets it first.
        SelectOneTab((EStoreTabIndex)Singleton<SYSShopSystem>.Instance().m_eCurrentTabIndex);
    }

    /// <summary>
    /// Closes the store through UIManager.
    /// </summary>
    void OnTitleReturn()
    {
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_SHOP);
    }

    /// <summary>
    /// Swaps which single object is hidden: the previously stored one is shown again and the new
    /// one is hidden and remembered. A null argument changes nothing.
    /// </summary>
    void ActiveTab(GameObject go)
    {
        if (go == null)
            return;

        if(m_kActiveTab != null)
        {
            m_kActiveTab.SetActive(true);
        }
        m_kActiveTab = go;
        m_kActiveTab.SetActive(false);
    }

    /// <summary>
    /// Hides all six tab objects; called by SelectOneTab before the chosen one is shown.
    /// </summary>
    void CloseAllTap()
    {
        m_kTabDiamond.SetActive(false);
        m_kTabCardsoul.SetActive(false);
        m_kTabTechPower.SetActive(false);
        m_kTabToken.SetActive(false);
        m_kTabRedeemKey.SetActive(false);
        m_kTabGear.SetActive(false);
    }

    /// <summary>
    /// Passing false hides every tab button. Passing true still keeps the tech button behind
    /// IsOpened(2) and the redeem button behind IsOpened(1001).
    /// </summary>
    void enableAllTab(bool isShow)
    {
        NGUITools.SetActive(m_kBtnDiamond.gameObject, isShow);
        NGUITools.SetActive(m_kBtnCardsoul, isShow);
        NGUITools.SetActive(m_kBtnToken.gameObject, isShow);
        NGUITools.SetActive(m_kBtnTechPower.gameObject, isShow && SYSInfoSystem.Instance().IsOpened(2));
        NGUITools.SetActive(m_kBtnGear, isShow);
        NGUITools.SetActive(m_kBtnRedeemKey, isShow && SYSInfoSystem.Instance().IsOpened(1001));
    }

    /// <summary>
    /// A closed redeem tab falls back to ESTI_Energy. In single-tab style all buttons are hidden
    /// first, so the switch below re-shows only the chosen button. Everything is hidden before the
    /// chosen tab, button and panel are shown.
    /// </summary>
    void SelectOneTab(EStoreTabIndex idx)
    {
        if (idx == EStoreTabIndex.ESTI_RedeemKey && !SYSInfoSystem.Instance().IsOpened(1001))
            idx = EStoreTabIndex.ESTI_Energy;
        if (Singleton<SYSShopSystem>.Instance().m_bCurrentShowStyleSingleTab)
        {
            enableAllTab(false);
        }
        CloseAllTap();
        SetAllDeactive();
        // ActiveTab hides m_kTabCardsoul and remembers it; the CardSoul case below shows it again.
        ActiveTab(m_kTabCardsoul);
        switch (idx)
        {
            case EStoreTabIndex.ESTI_Diamond:
                m_kBtnDiamond.SetActive(true);
                m_kTabDiamond.SetActive(true);
                m_kPanelControlDiamond.gameObject.SetActive(true);
                break;
            case EStoreTabIndex.ESTI_Energy:
                m_kBtnToken.SetActive(true);
                m_kTabToken.SetActive(true);
                m_kPanelControlToken.gameObject.SetActive(true);
                break;
            case EStoreTabIndex.ESTI_CardSoul:
                m_kBtnCardsoul.SetActive(true);
                m_kTabCardsoul.SetActive(true);
                m_kPanelControlCardsoul.gameObject.SetActive(true);
                break;
            case EStoreTabIndex.ESTI_TechPower:
                // Each of the three objects follows IsOpened(2). If that check fails, nothing is
                // shown, but the index is still stored below.
                m_kBtnTechPower.SetActive(SYSInfoSystem.Instance().IsOpened(2));
                m_kTabTechPower.SetActive(SYSInfoSystem.Instance().IsOpened(2));
                m_kPanelControlTechPower.gameObject.SetActive(SYSInfoSystem.Instance().IsOpened(2));
                break;
            case EStoreTabIndex.ESTI_Gear:
                m_kBtnGear.SetActive(true);
                m_kTabGear.SetActive(true);
                m_kPanelControlGear.gameObject.SetActive(true);
                break;
            case EStoreTabIndex.ESTI_RedeemKey:
                m_kBtnRedeemKey.SetActive(SYSInfoSystem.Instance().IsOpened(1001));
                m_kTabRedeemKey.SetActive(SYSInfoSystem.Instance().IsOpened(1001));
                m_kPanelRedeemKey.SetActive(SYSInfoSystem.Instance().IsOpened(1001));
                break;
            default:
                m_kBtnToken.SetActive(true);
                m_kTabToken.SetActive(true);
                m_kPanelControlToken.gameObject.SetActive(true);
                break;
        }

        // Stores the resolved index, so a redeem request that fell back is recorded as
        // ESTI_Energy.
        Singleton<SYSShopSystem>.Instance().m_eCurrentTabIndex = (int)idx;
    }

    void OnCardSoulTabClick(GameObject go)
    {
        // A click on the tab that is already current does nothing, so its visibility is not
        // rebuilt.
        if (Singleton<SYSShopSystem>.Instance().m_eCurrentTabIndex == (int)EStoreTabIndex.ESTI_CardSoul)
            return;

        SelectOneTab(EStoreTabIndex.ESTI_CardSoul);
    }

    void OnShowDiamondClip(GameObject go)
    {
        // Blocks the screen through SYSMsgWaitSystem before sending the buy request with fixed
        // arguments.
        Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForMsg(7006, 0f, 5f);
        Singleton<SYSShopSystem>.Instance().SendBuyMoneyReq(9999, 1, " ");
    }

    void OnDiamondTabClick(GameObject go)
    {
        if (Singleton<SYSShopSystem>.Instance().m_eCurrentTabIndex == (int)EStoreTabIndex.ESTI_Diamond)
            return;

        SelectOneTab(EStoreTabIndex.ESTI_Diamond);
    }

    void OnTechTabClick(GameObject go)
    {
        if (Singleton<SYSShopSystem>.Instance().m_eCurrentTabIndex == (int)EStoreTabIndex.ESTI_TechPower)
            return;

        SelectOneTab(EStoreTabIndex.ESTI_TechPower);
    }

    void OnTokenTabClick(GameObject go)
    {
        if (Singleton<SYSShopSystem>.Instance().m_eCurrentTabIndex == (int)EStoreTabIndex.ESTI_Energy)
            return;

        SelectOneTab(EStoreTabIndex.ESTI_Energy);
    }
   
    void OnRedeemTabClick(GameObject go)
    {
        if (Singleton<SYSShopSystem>.Instance().m_eCurrentTabIndex == (int)EStoreTabIndex.ESTI_RedeemKey)
            return;

        SelectOneTab(EStoreTabIndex.ESTI_RedeemKey);
    }

    void OnGearTabClick(GameObject go)
    {
        if (Singleton<SYSShopSystem>.Instance().m_eCurrentTabIndex == (int)EStoreTabIndex.ESTI_Gear)
            return;

        SelectOneTab(EStoreTabIndex.ESTI_Gear);
    }
    
    void OnRedeemConfirm(GameObject go)
    {
        // Only an exactly empty string is ignored; any other text, whitespace included, is sent as
        // the GameEvent's single string parameter.
        if (m_kRedeemInputLabel.text == string.Empty)
            return;
        sanguoprotocol.GameEvent evtRedeemKeyReq = new sanguoprotocol.GameEvent();
        evtRedeemKeyReq.strparam = new List<string>();
        evtRedeemKeyReq.strparam.Add(m_kRedeemInputLabel.text);

        Game.Instance().GetNetMsgSender().Send(evtRedeemKeyReq, ProtocolType.CS_REDEEM);
        
        // The screen is blocked after sending and waits on event 24, with 0f and 5f passed as
        // timing values.
        Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForEvent(24, 0f, 5f);
    }

    private void OnFirstRechargeClick(GameObject go)
    {
        // Clearing m_bRepostion while setting m_bLoadBaseGB makes the next UpdateFirstRechargeClip
        // reset the popup's scroll once.
        m_bLoadBaseGB = true;
        m_bRepostion = false;
        m_kPanelFirstRecharge.SetActive(true);
    }

    private void OnFirstRechargeBGClick(GameObject go)
    {
        m_bLoadBaseGB = false;
        m_kPanelFirstRecharge.SetActive(false);
    }

    /// <summary>
    /// Store items refresh before the first-recharge state on each frame.
    /// </summary>
    void Update()
    {
        UpdateStoreItems();
        UpdateFirstRecharge();
    }

    private void UpdateFirstRecharge()
    {
        if (!m_bFirstRecharge)
            return;
        // When GetFirstRecharge turns false, the button and popup are hidden once, and because
        // m_bFirstRecharge is cleared this method returns early from then on.
        if (!SYSInfoSystem.Instance().GetFirstRecharge())
        {
            m_bFirstRecharge = false;
            if (m_kBtnFirstRecharge.activeSelf)
            {
                m_kBtnFirstRecharge.SetActive(false);
                m_kPanelFirstRecharge.SetActive(false);
            }
            return;
        }
        if (!m_bLoadButton)
        {
            // While the button texture has not loaded, the load is retried with the icon of
            // activity m_iActivityFirstRechargeID, and the result is kept in m_bLoadButton.
            CSVActivity.Item item = CSVActivity.Instance().GetItem(m_iActivityFirstRechargeID);
            if (item != null)
            {
                m_bLoadButton = RenderUtility.LoadUITexture(m_kTexFirstRecharge, Path.Combine("UI/Activity", item.strIcon), RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
            }
        }
        UpdateFirstRechargeClip();
    }

    private void UpdateFirstRechargeClip()
    {
        // Runs only when the popup is open and has not been repositioned since it opened.
        if (m_bFirstRecharge && m_bLoadBaseGB && !m_bRepostion)
        {
            UIDraggablePanel clip = m_kPanelFirstRechargeClip.GetComponent<UIDraggablePanel>();
            clip.ResetPosition();
            m_bRepostion = true;
        }
    }

    /// <summary>
    /// If GetFirstRecharge is true the button is hidden and nothing is loaded. Otherwise the first
    /// loop shows the button for the first open nType 13 activity, but returns from the whole
    /// method at the first table row with no runtime activity, skipping the texture loop below. The
    /// second loop takes the first nType 13 row reported open, records its id and loads the detail
    /// and button textures.
    /// </summary>
    private void InitFirstRecharge()
    {
        m_bFirstRecharge = SYSInfoSystem.Instance().GetFirstRecharge();
        m_kTexFirstRechargeDetail.m_bLoaded = false;
        if (!m_bFirstRecharge)
        {
            foreach (KeyValuePair<int, CSVActivity.Item> pair in CSVActivity.Instance().m_kItems)
            {
                CSVActivity.Item itemvalue = pair.Value;
                if (Singleton<SYSActivitySystem>.Instance().GetAcivity(itemvalue.id) == null)
                {
                    return;
                }

                if (itemvalue.nType == 13 && 
                    Singleton<SYSActivitySystem>.Instance().GetAcivity(itemvalue.id).IsOpen())
                {
                    m_kBtnFirstRecharge.SetActive(true);
                    break;
                }
            }
        }
        else
        {
            m_kBtnFirstRecharge.SetActive(false);
            return;
        }
        foreach (KeyValuePair<int, CSVActivity.Item> pair in CSVActivity.Instance().m_kItems)
        {
            CSVActivity.Item itemvalue = pair.Value;
            if (itemvalue.nType == 13 &&
                Singleton<SYSActivitySystem>.Instance().IsActivtiyOpen(itemvalue.id))
            {
                m_iActivityFirstRechargeID = itemvalue.id;
                string resName = Singleton<SYSActivitySystem>.Instance().GetAcivityBaseGBTexture(m_iActivityFirstRechargeID);
                m_kTexFirstRechargeDetail.m_bLoaded = false;
                RenderUtility.LoadUITexture(m_kTexFirstRechargeDetail, Path.Combine("UI/Activity",resName), RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                // The result goes into m_bLoadButton so UpdateFirstRecharge retries the button
                // load while it is false.
                m_bLoadButton = RenderUtility.LoadUITexture(m_kTexFirstRecharge, "UI/Activity/" + itemvalue.strIcon, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
                break;
            }
        }
    }

    /// <summary>
    /// Hides the redeem panel and all five item panels; SelectOneTab shows one again right after.
    /// </summary>
    void SetAllDeactive()
    {
        m_kPanelRedeemKey.SetActive(false);
        m_kPanelControlDiamond.gameObject.SetActive(false);
        m_kPanelControlCardsoul.gameObject.SetActive(false);
        m_kPanelControlTechPower.gameObject.SetActive(false);
        m_kPanelControlToken.gameObject.SetActive(false);
        m_kPanelControlGear.gameObject.SetActive(false);
    }

    /// <summary>
    /// m_lDisableList holds the used-goods ids from the last refresh; m_lEnableList is rebuilt on
    /// each refresh with those ids that have since left the used set.
    /// </summary>
    List<int> m_lEnableList = new List<int>();
    List<int> m_lDisableList = new List<int>();

    /// <summary>
    /// Last PlayerData dirty flag handled for shop goods; starts at -1 and a refresh runs whenever
    /// PlayerData's flag differs from it.
    /// </summary>
    int m_nDirtyFlag = -1;

    /// <summary>
    /// Diffs the used-goods set against the previous one. Example: previous disable list {4, 7} and
    /// used set {7, 9} give enable list {4} and a new disable list {7, 9}, so entry 4 is re-enabled
    /// and entries 7 and 9 are disabled.
    /// </summary>
    private void UpdateStoreItems()
    {
        if (m_nDirtyFlag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_ShopGameGoods))
        {
            // Starts from the total tech row count and drops one for each used row with nType 1
            // and nDaily 0. Example: 5 tech rows with two non-daily tech ids used gives 3; used
            // daily tech rows are not subtracted.
            int tempTechGoodsCount = m_nTechGoodsCount;
            m_lEnableList.Clear();
            foreach (int i in m_lDisableList)
            {
                if (!Singleton<SYSShopSystem>.Instance().GetUsedGoods().Contains(i))
                {
                    m_lEnableList.Add(i);
                }
            }
            m_lDisableList.Clear();
            foreach (int i in Singleton<SYSShopSystem>.Instance().GetUsedGoods())
            {
                m_lDisableList.Add(i);
            }
            foreach (int i in m_lEnableList)
            {
                SetUsedGoods(i, true);
            }
            foreach (int i in m_lDisableList)
            {
                SetUsedGoods(i, false);

                CSVShop.Item  item = CSVShop.Instance().GetItem(i);
                if(item != null &&
                    item.nDaily == 0 &&
                    item.nType == 1)
                {
                    tempTechGoodsCount --;
                }
            }

            // After the enable and disable pass, the tech panel is narrowed to the single next
            // unused tech item.
            EnableSingleTech(GetNextAvailableTechIndex());

            // The count is wrapped in NGUI color markup between the description and the suffix.
            m_kLabelTechLeft.text = ConstString.Store_TechPowerDesc + "[00CC33]" + tempTechGoodsCount.ToString() + "[-]" + ConstString.UI_Store_Times;
            // The flag is read again after the refresh so the same data is not processed twice.
            m_nDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_ShopGameGoods);
        }
    }
    /// <summary>
    /// Walks ids 1 through the table's row count in order and returns the first nType 1 id not in
    /// the used set, or -1. The result of GetItem is used without a null check, so a row must exist
    /// for every id in that range.
    /// </summary>
    private int GetNextAvailableTechIndex()
    {
        for (int i = 1; i <= CSVShop.Instance().m_kItems.Count; ++i)
        {
            CSVShop.Item item = CSVShop.Instance().GetItem(i);
            if (item.nType == 1 && !Singleton<SYSShopSystem>.Instance().GetUsedGoods().Contains(item.id))
            {
                return item.id;
            }
        }
        return -1;
    }
    /// <summary>
    /// Chooses the panel with the same nType mapping the Init methods use; any other type, diamond
    /// rows included, is ignored. The panel is activated so its children can be searched, and it
    /// and the found entry are set back to their previous active state after SetEnable.
    /// </summary>
    private void SetUsedGoods(int index, bool bEnable)
    {
        CSVShop.Item item = CSVShop.Instance().GetItem(index);
        if (item == null)
            return;
        UIStoreDragglePanelController panel = null;
        switch (item.nType)
        {
            case 2:
                panel = m_kPanelControlToken;
                break;
            case 3:
                panel = m_kPanelControlCardsoul;
                break;
            case 1:
                panel = m_kPanelControlTechPower;
                break;
            case 6:
                panel = m_kPanelControlGear;
                break;
            default:
                return;
        }
        UIStoreItem storeItem = null;
        bool active = panel.gameObject.activeSelf;
        panel.gameObject.SetActive(true);
        foreach (UIStoreItem obj in panel.m_kUIGrid.GetComponentsInChildren<UIStoreItem>())
        {
            if (obj.m_nIndex == index)
            {
                storeItem = obj;
                break;
            }
        }
        if (storeItem == null)
        {
            panel.gameObject.SetActive(active);
            return;
        }
        {
            bool active1 = storeItem.gameObject.activeSelf;
            storeItem.gameObject.SetActive(true);
            storeItem.SetEnable(bEnable);
            storeItem.gameObject.SetActive(active1);
            panel.gameObject.SetActive(active);
        }
    }
    /// <summary>
    /// Shows only the child whose m_nIndex equals index, moving it to local position (0, 0, -10),
    /// and hides every other child. For -1 it hides children from the first up to but not including
    /// the last.
    /// </summary>
    private void EnableSingleTech(int index)
    {
        UIStoreDragglePanelController panel = m_kPanelControlTechPower;
        if (index == -1)
        {
            for (int i = 0; i < panel.m_kGrid.transform.childCount - 1; ++i)
            {
                panel.m_kGrid.transform.GetChild(i).gameObject.SetActive(false);
            }
            return;
        }

        for (int i = 0; i < panel.m_kGrid.transform.childCount; ++i)
        {
            if (panel.m_kGrid.transform.GetChild(i).gameObject.GetComponent<UIStoreItem>().m_nIndex == index)
            {
                panel.m_kGrid.transform.GetChild(i).localPosition = new Vector3(0,0,-10);
                panel.m_kGrid.transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                panel.m_kGrid.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    private void OnHelp(GameObject kGo)
    {
        // Opens the store help page through UIManager.
        Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_Store);
    }

    void OnDestroy()
    {
        // Resets the shared shop state so the next opening starts on the token tab with the full
        // tab bar.
        Singleton<SYSShopSystem>.Instance().m_eCurrentTabIndex = (int)UIStore.EStoreTabIndex.ESTI_Energy;
        Singleton<SYSShopSystem>.Instance().m_bCurrentShowStyleSingleTab = false;
    }
}
