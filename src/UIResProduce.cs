/*
 * Drives the resource-production screen: six producing units, two assigned card slots, the
 * production rate, a raid panel, an enemy list and a protection countdown. Start wires the buttons
 * and three message listeners and then calls Init, which clones the unit items, enemy items and
 * portraits before the first refreshUI reads them. Afterwards Update polls PlayerData dirty
 * counters and the SysResProduce message counter, and redraws only the part whose counter changed.
 * Opening and upgrading share SendReqOpene, driven by the selection that ShowOpenUint stores and
 * onPayClose clears. In a raid, refreshPlunderUI stores the request and target IDs, and DoPlunder
 * sends them back after the battle and zeroes them.
 */
using System;
using System.Collections.Generic;
using sanguoprotocol;
using ProtoBuf;
using UnityEngine;

public class UIResProduce : MonoBehaviour
{
    public GameObject m_kAnchor; //挂UITitle的父节点
    public GameObject m_kBaseItem;
    public GameObject m_kPanelBase;
    public GameObject m_kPanelEvent;
    public GameObject m_kPanelUintOpen;
    public GameObject m_kPanelUintUpgrade;
    public GameObject m_kPanelEnemy;
    public GameObject m_kPanelPlunder;

    /// <summary>
    /// Cached copies of the PlayerData and SysResProduce dirty counters; Update compares each with
    /// the live value and redraws only the matching section when they differ.
    /// </summary>
    private int m_nDataDirtyflag = 0;
    /// <summary>
    /// Starting at -1 instead of 0 makes the first Update call refreshUI, unless the stored
    /// base-assets counter also reads -1.
    /// </summary>
    private int m_nBaseDataDirtyflag = -1;
    private int m_nPVPDataDirtyflag = 0;
    private int m_nResMsgDirtyflag = 0;
    private int m_nEnemyDirtyflag = 0;

    /// <summary>
    /// m_iSelectUnitIndex is a 0-based slot in arrUnit, set by ShowOpenUint and reset to -1 by
    /// onPayClose; OnOpenCity and OnUpgradeCity send nothing while it is negative. m_curSetIndex is
    /// 1 or 2 for the card slot being chosen, and m_iUnitID is the config row used for costs.
    /// </summary>
    private int m_iSelectUnitIndex = 0, m_curSetIndex = 0, m_curCardGUID = 0, m_iUnitID = 0;

    public GameObject m_kBtnUpgrade, m_kBtnOpen;
    //城池开启
    public UILabel m_kLabPayText;
    public UILabel m_kLabPayUnitName;
    public UILabel m_kLabOpenPayKahun;
    public UILabel m_kLabOpenPayYuanbao;
    //城池升级
    public UILabel m_kLabUpgradePayKahun;
    public UILabel m_kLabUpgradePayYuanbao;
    public GameObject m_kBtnUpgradeClose, m_kBtnOpenClose, m_kBtnEnemyClose;
    //城池开启
    public UILabel m_kLabOpenUnitName;
    public UILabel m_kLabWuliNum, m_kLabZhiliNum;
    public GameObject m_kBtnWuJiangSet2, m_kBtnWuJiangSet3, m_kBtnHelp1, m_kBtnHelp2, m_kBtnMsg;

    public UILabel m_kLabProduceSpeed;
    public UILabel m_kLabMsg1, m_kLabMsg2;

    //掠夺资源
    public GameObject m_kBtnPlunderClose;
    public GameObject m_kBtnFindPlunderTarget, m_kBtnChangePlunderTarget, m_kBtnDoPlunder;

    public GameObject m_kTexture;//官府
    public GameObject m_kSoulPutout;//神恩范围
    public GameObject m_kBaohu;//保护
    public GameObject m_kSprBaseBg;
    public GameObject m_kSprNameBg;
    public GameObject m_kPrePrompt;
    public GameObject m_kBtnEnemy;

    public UILabel m_kLabPlunderName, m_kLabPlunderPay;
    public UILabel m_kLabPlunderZhanli, m_kLabChangePlunderPay;
    public UILabel m_kLabRes = null;

    public UILabel m_kLabUpgradName, m_kLabUpgradLevel, m_kLabUpgradRate;
    public UILabel m_kLabUpgradLimit, m_kLabUpgradDes;
    public GameObject m_kSSprWuJiangSet2, m_kSSprWuJiangSet3;

    public GameObject m_kDragPanelObj;

    public GameObject m_kGrid;
    public GameObject m_kItemSeed;

    /// <summary>
    /// Defaults that Init replaces with row 0 of the production config; refreshUI multiplies the
    /// raid cost by param1 and by param2 once per consecutive success.
    /// </summary>
    private float m_fPlunderParam1 = 1.0f;
    private float m_fPlunderParam2 = 2.0f;

    public UILabel m_kLabEventInfo;
    public UILabel m_kLabEventTitle;
    public UITexture m_kLabEventPic;

    /// <summary>
    /// Filled from SCPvPInfo by refreshPlunderUI; DoPlunder sends only when the request ID and the
    /// target ID are both positive, then zeroes them.
    /// </summary>
    private int m_iReqID = 0, m_iPVPType = 0;
    private int m_iPlunderTargetID = 0;
    /// <summary>
    /// Index of the newer of the two messages on screen (shown in m_kLabMsg2); refreshResMsg points
    /// it at the newest message and onChangeMsg steps it back.
    /// </summary>
    private int m_icurMsgID = 0;
    private int m_iframeCount = 0;
    /// <summary>
    /// Values run from 1 to 6, and the code uses value minus 1 as the index into arrUnit and
    /// m_kUnitItems, so UNIT_DaLi maps to slot 0 and UNIT_YangZhou to slot 5.
    /// </summary>
    public enum EUnitIndex
    {
        UNIT_DaLi = 1,
        UNIT_ChengDu,
        UNIT_JinZhou,
        UNIT_XinYe,
        UNIT_ShouChun,
        UNIT_YangZhou
    }

    /// <summary>
    /// Matches the six EUnitIndex values and sizes both item arrays; the enemy list also uses six
    /// rows.
    /// </summary>
    private const int ms_nMaxUnit = 6;
    private const int ms_nMaxWJCount = 5;
    private const int ms_nMaxWarrior = 5;    //武将数量
    private const int ms_nMaxWujiang = 3;    //武将名将数量,对应料理武将解封逻辑

    /// <summary>
    /// Filled by cloneItems from template objects that are then destroyed; every later loop assumes
    /// all six entries exist.
    /// </summary>
    private UIResProduceUnitItem[] m_kUnitItems = new UIResProduceUnitItem[ms_nMaxUnit];
    private UIResProduceEnemyItem[] m_kEnemyItems = new UIResProduceEnemyItem[ms_nMaxUnit];

    /// <summary>
    /// Five-slot arrays indexed by loops bounded by ms_nMaxWJCount, one slot per warrior of a raid
    /// target.
    /// </summary>
    public UISprite[] m_kItemSprNameBg = new UISprite[5];
    public UILabel[] m_kLabWuJiang = new UILabel[5];
    private UIPortraitById[] m_kHeadItems = new UIPortraitById[5];
    public GameObject[] m_kWujiangItems = new GameObject[5];
    /// <summary>
    /// Entry 0 is applied to the chosen payment button and entry 1 to the other one, as a
    /// selected/unselected look.
    /// </summary>
    private string[] m_kSprName = new string[2] { "ChooseButton01_Atlas", "ChooseButton02_Atlas" };

    /// <summary>
    /// Units at or above this level cannot be upgraded; it is also the number of level pips in
    /// m_kSSprLevels.
    /// </summary>
    private const int ms_nMaxLevel = 10;
    /// <summary>
    /// Three portraits built by cloneItems and hidden at first; refreshUI drives entries 1 and 2
    /// from giud2 and giud3.
    /// </summary>
    UIPortraitByGuid[] m_kWujianItems = new UIPortraitByGuid[3];
    public UISlicedSprite[] m_kSSprLevels = new UISlicedSprite[ms_nMaxLevel];

    public GameObject m_kBtnOpenWithCardSoul = null;//卡魂开启按钮
    public GameObject m_kBtnOpenWithDiamond = null;//钻石开启按钮

    public GameObject m_kBtnUpgradeWithCardSoul = null;//卡魂升级按钮
    public GameObject m_kBtnUpgradeWithDiamond = null;//钻石升级按钮

    /// <summary>
    /// Read by OnOpenCity and OnUpgradeCity to pick the pay type sent to the server: card soul maps
    /// to 1 and diamond to 0.
    /// </summary>
    private EUseType m_nOpenType = EUseType.EUT_CardSoul;//开启的方式
    private EUseType m_nUpgradeType = EUseType.EUT_CardSoul;//升级的方式

    public GameObject m_kWgtProtect = null;
    public UILabel m_kLabProtectTime = null;
    public UILabel m_kLabTechDesc = null;
    public UILabel m_kLabTechDescTargetRes = null;

    /// <summary>
    /// Created in Awake to bind the ServerToClient_ProtectedRevengePlunder event to
    /// OnGERevengePlunder; OnDestroy drops the reference.
    /// </summary>
    private GameEventAttacher m_kRevengePlunder = null;
    public UITexture m_kIconWuli;
    public UITexture m_kIconZhili;

    /// <summary>
    /// Remaining protection time that was last written to the label, so the label is rewritten only
    /// when the value changes.
    /// </summary>
    private ulong m_uiLastProtectSpan = 0;

    void Awake()
    {
        // Set up in Awake so the binding exists before Start, and so before the screen finishes
        // initialising.
        m_kRevengePlunder = new GameEventAttacher((int)(GameEventType.ServerToClient_ProtectedRevengePlunder), OnGERevengePlunder);
    }

	// Use this for initialization
    void Start()
    {
        // For the American region language, several widgets are moved or resized and the separate
        // level label is hidden; reFreshOpenUintUI then appends the level to the name instead.
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            m_kTexture.transform.localPosition = new Vector3(0, -32.5f, -1);
            m_kTexture.transform.localScale = new Vector3(960.4f, 579.2f, 1);
            m_kSoulPutout.transform.localPosition += new Vector3(33f, 0, 0);
            m_kBaohu.transform.localPosition += new Vector3(33f, 0, 0);
            m_kSprBaseBg.transform.localPosition += new Vector3(0, 13f, 0);
            m_kSprBaseBg.transform.localScale -= new Vector3(20, 20, 0);
            m_kSprNameBg.transform.localScale -= new Vector3(0, 5f, 0);
            m_kPrePrompt.transform.localPosition += new Vector3(0, 8.5f, 0);
            m_kPrePrompt.transform.localScale -= new Vector3(0.1f, 0.1f, 0);
            m_kBtnFindPlunderTarget.transform.localPosition += new Vector3(11.2513f, 0, 0);
            m_kBtnFindPlunderTarget.transform.localScale -= new Vector3(0.1f, 0.1f, 0);
            m_kBtnEnemy.transform.localPosition += new Vector3(24.9573f, 0, 0);
            m_kBtnEnemy.transform.localScale -= new Vector3(0.1f, 0.1f, 0);
            m_kLabUpgradName.pivot = UIWidget.Pivot.Center;
            m_kLabUpgradName.transform.localPosition = new Vector3(261.8f, m_kLabUpgradName.transform.localPosition.y, m_kLabUpgradName.transform.localPosition.z);
            m_kLabUpgradLevel.gameObject.SetActive(false);
        }
        // The ability icons appear only for that language; refreshUI leaves out the text prefixes
        // there, and the icons stand in for them.
        m_kIconZhili.gameObject.SetActive(Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America);
        m_kIconWuli.gameObject.SetActive(Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America);
        GameObject kTitle = UIManager.GetTitleUI();
        UIManager.AddChild(m_kAnchor, kTitle);
        kTitle.transform.localPosition = new Vector3(0, 285.2761f, -25f);
        // Tutorial step 6 runs once on first entry, until PlayerData records it as finished.
        if (!PlayerData.Instance().IsGuideFinish(6))
        {
            Game.Instance().GetGuide().Show(6, gameObject);
        }
        Debug.Log(" UIResProduce.Start()");
        // All three close buttons go to onPayClose, which hides every popup and clears the
        // selection, whichever button was pressed.
        UIEventListener.Get(m_kBtnOpenClose).onClick += onPayClose;
        UIEventListener.Get(m_kBtnUpgradeClose).onClick += onPayClose;
        UIEventListener.Get(m_kBtnEnemyClose).onClick += onPayClose;
        UIEventListener.Get(m_kBtnUpgrade).onClick += OnUpgradeCity;
        UIEventListener.Get(m_kBtnOpen).onClick += OnOpenCity;
        // Both slot buttons share one handler, which tells them apart by the sender object.
        UIEventListener.Get(m_kBtnWuJiangSet2).onClick += onSetWuJiang;
        UIEventListener.Get(m_kBtnWuJiangSet3).onClick += onSetWuJiang;

        // Finding and changing a target both send a fresh find request and repeat the card-soul
        // cost check.
        UIEventListener.Get(m_kBtnFindPlunderTarget).onClick += onFindPlunder;
        UIEventListener.Get(m_kBtnChangePlunderTarget).onClick += onFindPlunder;
        UIEventListener.Get(m_kBtnPlunderClose).onClick += onClosePlunder;
        UIEventListener.Get(m_kBtnDoPlunder).onClick += onDoPlunder;
        UIEventListener.Get(m_kBtnMsg).onClick += onChangeMsg;
        UIEventListener.Get(m_kBtnEnemy).onClick += onClickEnemy;
        UIEventListener.Get(m_kBtnHelp1).onClick += OnHelp1;
        UIEventListener.Get(m_kBtnHelp2).onClick += OnHelp2;
        //城池开启
        UIEventListener.Get(m_kBtnOpenWithCardSoul).onClick += OnChangeOpenType;
        UIEventListener.Get(m_kBtnOpenWithDiamond).onClick += OnChangeOpenType;
        //城池升级
        UIEventListener.Get(m_kBtnUpgradeWithCardSoul).onClick += OnChangeUpgradeType;
        UIEventListener.Get(m_kBtnUpgradeWithDiamond).onClick += OnChangeUpgradeType;

        
        // OnDestroy removes these three listeners with the same type arguments; the two lists must
        // stay paired or a handler outlives the screen.
        MessageHelper.AddListener<int, int>(MessageName.MN_ShowOpenUnitUI, ShowOpenUint);
        MessageHelper.AddListener(MessageName.MN_StartPlunderPVP, DoPlunder);
        MessageHelper.AddListener<int, int, int, int>(MessageName.MN_HandlerEventHarvestRes, OnEventHarvestRes);

        // Runs last, after the buttons and listeners are wired.
        Init();
    }

    void OnDestroy()
    {
        MessageHelper.RemoveListener<int, int>(MessageName.MN_ShowOpenUnitUI, ShowOpenUint);
        MessageHelper.RemoveListener(MessageName.MN_StartPlunderPVP, DoPlunder);
        MessageHelper.RemoveListener<int, int, int, int>(MessageName.MN_HandlerEventHarvestRes, OnEventHarvestRes);

        m_kRevengePlunder = null;
    }

    void Init()
    {
        m_fPlunderParam1 = CSVResProductConfig.Instance().GetItem(0).fPlunderParam1;
        m_fPlunderParam2 = CSVResProductConfig.Instance().GetItem(0).fPlunderParam2;

        // Must come before InitUnit and refreshUI, because both index m_kUnitItems and
        // m_kWujianItems, which cloneItems fills.
        cloneItems();
        InitUnit();

        refreshUI();
        // This blanks the message lines that refreshUI just filled through refreshResMsg; they
        // come back when Update next calls refreshResMsg or refreshUI.
        m_kLabMsg1.text = string.Empty;
        m_kLabMsg2.text = string.Empty;
        m_kPanelPlunder.SetActive(false);
        int i;

        for (i = 0; i < ms_nMaxWJCount; i++)
        {
            m_kHeadItems[i] = UICardFactory.GetUIPortraitById();
            UIManager.AddChild(m_kWujiangItems[i], m_kHeadItems[i].gameObject);
            if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
            {
                // Spaces the five portraits 159.5 apart, starting at x = -319: slot 0 sits at
                // -319, slot 2 at 0 and slot 4 at 319.
                m_kWujiangItems[i].transform.localPosition = new Vector3(-319 + 159.5f * i, 30, m_kWujiangItems[i].transform.localPosition.z);
                m_kHeadItems[i].gameObject.transform.localPosition += Vector3.up * 10;
                m_kLabWuJiang[i].pivot = UIWidget.Pivot.Center;
            }
        }

        int iGuildTechExtraPercent = 0;        
        SCGuildBaseInfo scGuildBaseInfo = Singleton<SYSGuild>.Instance().OnGetGuildBaseInfo();
        // A guild id of 0 means no guild and so no bonus. Otherwise the tech row for the guild's
        // level supplies the percent, shown as for example "Lv 3( + 10%)". Here the percent feeds
        // only this label; refreshUI works it out again for the rate.
        if (scGuildBaseInfo.guild_info.id == 0)
        {
            iGuildTechExtraPercent = 0;
            m_kLabTechDesc.text = string.Empty;
        }
        else
        {
            int iGuildLevel = (int)scGuildBaseInfo.guild_info.level;
            CSVGuildTech.Item guildTechItem = CSVGuildTech.Instance().GetItem(iGuildLevel);
            iGuildTechExtraPercent = guildTechItem.nResourcePercentCount;                       
            m_kLabTechDesc.text = ConstString.UI_GuildTechName01 + " Lv " + iGuildLevel + "( + " + iGuildTechExtraPercent + "%)";
        }
    }

	// Update is called once per frame
    void Update()
    {
        // Either counter changing refreshes both cached values before redrawing, so one refreshUI
        // covers both changes.
        if (m_nDataDirtyflag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Res)
         || m_nBaseDataDirtyflag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Base_Assets))
        {
            m_nDataDirtyflag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Res);
            m_nBaseDataDirtyflag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Base_Assets);
            refreshUI();
        }

        if (m_nResMsgDirtyflag != Singleton<SysResProduce>.Instance().m_nResMsgDirtyflag)
        {
            m_nResMsgDirtyflag = Singleton<SysResProduce>.Instance().m_nResMsgDirtyflag;
            refreshResMsg();
        }

        // Forces a full redraw whenever the counter passes 1800, that is on every 1801st frame,
        // even when no dirty counter moved.
        m_iframeCount++;
        if (m_iframeCount > 1800)
        {
            refreshUI();
            m_iframeCount = 0;
        }

        if (m_nPVPDataDirtyflag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_PVP))
        {
            m_nPVPDataDirtyflag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_PVP);
            refreshPlunderUI();
        }

        if (m_nEnemyDirtyflag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Enemy))
        {
            m_nEnemyDirtyflag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Enemy);
            refreshEnemyUI();
        }

        // Runs every frame; the method itself skips the label write when the remaining time has
        // not changed.
        OnUpdateProtectTime();
    }

    void onClose(GameObject go)
    {
        Singleton<UIManager>.Instance().CloseResProduceUI();
    }
    private bool m_bClose = true;
    /// <summary>
    /// If OnReturn has just closed a sub-panel it cleared m_bClose, so this call leaves the screen
    /// open once and sets the flag back.
    /// </summary>
    private void OnTitleReturn()
    {
        if (m_bClose)
        {
            Singleton<UIManager>.Instance().CloseResProduceUI();
        }
        m_bClose = true;
    }
    void refreshUI()
    {
        SCResourceProduceAsset data = PlayerData.Instance().GetDataObject<SCResourceProduceAsset>(DataTypeIndex.DTI_Res);
        // With no resource data nothing is redrawn, the message lines included, because
        // refreshResMsg is reached only at the end.
        if (data == null)
        {
            return;
        }

        // A slot with a GUID shows that card's portrait and hides the empty-slot sprite; a GUID of
        // 0 does the reverse.
        if (data.giud2 > 0)
        {
            m_kWujianItems[1].SetGuid(data.giud2);
            m_kWujianItems[1].gameObject.SetActive(true);
            m_kSSprWuJiangSet2.gameObject.SetActive(false);
        }
        else
        {
            m_kWujianItems[1].gameObject.SetActive(false);
            m_kSSprWuJiangSet2.gameObject.SetActive(true);
        }

        if (data.giud3 > 0)
        {
            m_kWujianItems[2].SetGuid(data.giud3);
            m_kWujianItems[2].gameObject.SetActive(true);
            m_kSSprWuJiangSet3.gameObject.SetActive(false);
        }
        else
        {
            m_kWujianItems[2].gameObject.SetActive(false);
            m_kSSprWuJiangSet3.gameObject.SetActive(true);
        }

        int iZhiLiValue = 0, iWuLiValue = 0;
        Dictionary<ECardBonusType, int> troopAbilityBonusMap = null;
        // Intelligence comes from the giud2 card and strength from the giud3 card, both read
        // without the troop bonus types named by ExceptTroopAbilityBonusType; both calls share one
        // bonus map.
        Singleton<SYSCardSystem>.Instance().GetCardAbility(data.giud2, null, ECardAbility.CA_Zhili, out iZhiLiValue, SYSCardSystem.ExceptTroopAbilityBonusType, ref troopAbilityBonusMap);
        Singleton<SYSCardSystem>.Instance().GetCardAbility(data.giud3, null, ECardAbility.CA_Wuli, out iWuLiValue, SYSCardSystem.ExceptTroopAbilityBonusType, ref troopAbilityBonusMap);
        if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
        {
            m_kLabWuliNum.text = Singleton<SysResProduce>.Instance().GetWarriorNumText(iWuLiValue) + " " + Singleton<SysResProduce>.Instance().GetWarriorLevelText(iWuLiValue);
            m_kLabZhiliNum.text = Singleton<SysResProduce>.Instance().GetWarriorNumText(iZhiLiValue) + " " + Singleton<SysResProduce>.Instance().GetWarriorLevelText(iZhiLiValue);
            m_kLabZhiliNum.pivot = UIWidget.Pivot.Left;
            m_kLabWuliNum.pivot = UIWidget.Pivot.Left;
        }
        else
        {
            m_kLabZhiliNum.pivot = UIWidget.Pivot.Center;
            m_kLabWuliNum.pivot = UIWidget.Pivot.Center;
            m_kLabWuliNum.text = ConstString.UI_RES_PRODUCE_Wuli + Singleton<SysResProduce>.Instance().GetWarriorNumText(iWuLiValue) + " " + Singleton<SysResProduce>.Instance().GetWarriorLevelText(iWuLiValue);
            m_kLabZhiliNum.text = ConstString.UI_RES_PRODUCE_Zhili + Singleton<SysResProduce>.Instance().GetWarriorNumText(iZhiLiValue) + " " + Singleton<SysResProduce>.Instance().GetWarriorLevelText(iZhiLiValue);

        }

        // The system rate is multiplied by 60 for the hourly figure, then raised by the guild
        // percent using integer division. Example: rate 3 gives 180, and 15% adds 2700/100 = 27,
        // for 207.
        int iBaseRate = Singleton<SysResProduce>.Instance().GetResProduceRate(-1, true) * 60;
        // 加上公会科技加成
        int iGuildTechExtraPercent = 0;   
        SCGuildBaseInfo scGuildBaseInfo = Singleton<SYSGuild>.Instance().OnGetGuildBaseInfo();        
        if (scGuildBaseInfo.guild_info.id == 0)
        {
            iGuildTechExtraPercent = 0;
        }
        else
        {
            int iGuildLevel = (int)scGuildBaseInfo.guild_info.level;
            CSVGuildTech.Item guildTechItem = CSVGuildTech.Instance().GetItem(iGuildLevel);
            iGuildTechExtraPercent = guildTechItem.nResourcePercentCount;        
        }
        iBaseRate = iBaseRate + (iBaseRate * iGuildTechExtraPercent / 100);
        m_kLabProduceSpeed.text = iBaseRate.ToString() + ConstString.UI_RES_PRODUCE_Time;

        // Pushes each server unit record into the item with the same 0-based slot.
        foreach (EUnitIndex index in Enum.GetValues(typeof(EUnitIndex)))
        {
            int i = (int)index - 1;
            m_kUnitItems[i].SetData(data.arrUnit[i], i);
        }
        int iConsecutiveSuccessCount = data.successcount;
        int iPlayerResourceValue = PlayerData.Instance().GetReservedInt32Value(0);

        float fPlunderValue = 1.0f;
        // Builds param2 to the power of the consecutive-success count. Example: count 2 with
        // param2 = 2.0 gives 4.0; a count of 0 leaves the factor at 1.0.
        if (iConsecutiveSuccessCount > 0)
        {
            for (int iValue = 1; iValue <= iConsecutiveSuccessCount; iValue++)
            {
                fPlunderValue *= m_fPlunderParam2;
            }
        }
        // Example: reserved value 1000, param1 1.0 and factor 4.0 give 4000; the cast drops any
        // fraction.
        int iPlunderAmount = (int)(iPlayerResourceValue * m_fPlunderParam1 * fPlunderValue);

        int iGuildTechExtraPercentTarget = 0;
        if (scGuildBaseInfo.guild_info.id == 0)
        {
            iGuildTechExtraPercentTarget = 0;
            m_kLabTechDescTargetRes.text = string.Empty;
        }
        else
        {
            int iGuildLevel = (int)scGuildBaseInfo.guild_info.level;
            CSVGuildTech.Item guildTechItem = CSVGuildTech.Instance().GetItem(iGuildLevel);
            iGuildTechExtraPercentTarget = guildTechItem.nPlunderPercentCount;   
            m_kLabTechDescTargetRes.text = ConstString.UI_GuildTechName02 + " Lv " + iGuildLevel + "( - " + iGuildTechExtraPercentTarget + "%)";
        }        
        // The guild raid percent is then taken off with integer division: 10% turns 4000 into 4000
        // - 400 = 3600. onFindPlunder later reads this label text back as the cost.
        iPlunderAmount = iPlunderAmount - (iPlunderAmount * iGuildTechExtraPercentTarget / 100);

        m_kLabPlunderPay.text = iPlunderAmount.ToString();
        m_kLabChangePlunderPay.text = iPlunderAmount.ToString();
       refreshResMsg();
       return;

    }

    void cloneItems()
    {
        for (int i = 0; i < ms_nMaxUnit; i++)
        {
            // Each unit item is cloned under the template's parent, and the template is destroyed
            // once all six exist, so the screen keeps only the clones.
            GameObject go = NGUITools.AddChild(m_kBaseItem.transform.parent.gameObject, m_kBaseItem);
            m_kUnitItems[i] = go.GetComponent<UIResProduceUnitItem>();
        }
        Destroy(m_kBaseItem);

        // Fixed local positions for the three portraits that cloneItems creates under
        // m_kPanelBase.
        Vector3[] Pos = new Vector3[3];
        Pos[0] = new Vector3(-208.5918f, 148.53f, -3f);
        Pos[1] = new Vector3(-388.7392f, 144.29f, -30f);
        Pos[2] = new Vector3(-257.024f, 144.29f, -30f);
        for (int i = 0; i < 3; i++)
        {
            m_kWujianItems[i] = UICardFactory.GetUIPortraitByGuid();
            UIManager.AddChild(m_kPanelBase, m_kWujianItems[i].gameObject);
            m_kWujianItems[i].gameObject.transform.localPosition = Pos[i];
            m_kWujianItems[i].gameObject.SetActive(false); 
        }

        //敌人
        for (int i = 0; i < ms_nMaxUnit; i++)
        {
            // Enemy rows come from the seed object under the grid, and Init runs only when the
            // clone carries the component.
            GameObject go = NGUITools.AddChild(m_kGrid.gameObject, m_kItemSeed);
            m_kEnemyItems[i] = go.GetComponent<UIResProduceEnemyItem>();
            if (m_kEnemyItems[i] != null)
            {
                m_kEnemyItems[i].Init(i);
            }
        }
        Destroy(m_kItemSeed);
    }

    void InitUnit()
    {
        foreach (EUnitIndex index in Enum.GetValues(typeof(EUnitIndex)))
        {
            int i = (int)index - 1;
            m_kUnitItems[i].gameObject.SetActive(true);
            // Each item gets both its 0-based slot and its 1-based enum value.
            m_kUnitItems[i].Init(i, (int)index);
            m_kUnitItems[i].gameObject.transform.localPosition = GetUnitPosition(index);
        }
    }

    Vector3 GetUnitPosition(EUnitIndex Index)
    {
        // Every EUnitIndex value has its own fixed position; only JinZhou shifts with the region
        // language, and any other value would give the zero vector.
        Vector3 v = new Vector3(0, 0, 0);
        switch (Index)
        {
            case EUnitIndex.UNIT_DaLi:
                {
                    v = new Vector3(-381.3278f, -45.39624f, -3f);
                } break;
            case EUnitIndex.UNIT_ChengDu:
                {
                    v = new Vector3(-232.1689f, -110.2479f, -3f);
                } break;
            case EUnitIndex.UNIT_JinZhou:
                {
                    if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
                    {
                        v = new Vector3(-74f, -186.7727f, -3f);
                    }
                    else
                    {
                        v = new Vector3(-125.8121f, -186.7727f, -3f);
                    }
                } break;
            case EUnitIndex.UNIT_XinYe:
                {
                    v = new Vector3(28.53488f, -62.25748f, -3f);
                } break;
            case EUnitIndex.UNIT_ShouChun:
                {
                    v = new Vector3(168.6146f, 89.1086f, -3f);
                } break;
            case EUnitIndex.UNIT_YangZhou:
                {
                    v = new Vector3(341.1199f, -31.12879f, -3f);
                } break;
        }
        return v;
    }
    void onPayClose(GameObject go)
    {
        // Clearing the selection to -1 means a later open or upgrade click sends nothing until
        // ShowOpenUint selects a unit again.
        m_iSelectUnitIndex = -1;
        m_iUnitID = -1;
        m_kPanelUintOpen.SetActive(false);
        m_kPanelUintUpgrade.SetActive(false);
        m_kPanelEnemy.SetActive(false);
    }

    /// <summary>
    /// Called through MN_ShowOpenUnitUI. A closed unit (bValid 0) gets the open popup; an open unit
    /// gets the upgrade popup, or only a notice when it is already at max level.
    /// </summary>
    public void ShowOpenUint(int iUnitIndex, int iUnitID)
    {
        m_iSelectUnitIndex = iUnitIndex;
        m_iUnitID = iUnitID;
        SCResourceProduceAsset data = PlayerData.Instance().GetDataObject<SCResourceProduceAsset>(DataTypeIndex.DTI_Res);
        if (data == null)
        {
            return;
        }
        if (data.arrUnit[m_iSelectUnitIndex].bValid == 0)
        {
            m_kPanelUintOpen.SetActive(true);

            ResourceMgr.ReplayAnimatioinForwards(m_kPanelUintOpen);
        }
        else
        {
            // On this early return the selection stays stored, but no popup shows and the labels
            // are not refreshed.
            if (data.arrUnit[m_iSelectUnitIndex].iLevel >= ms_nMaxLevel)
            {
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_ResProduce_LevelMax);
                return;
            }
            m_kPanelUintUpgrade.SetActive(true);

            ResourceMgr.ReplayAnimatioinForwards(m_kPanelUintUpgrade);
        }
        reFreshOpenUintUI(m_iUnitID);       
    }

    private void reFreshOpenUintUI(int iUnitID)
    {
        CSVResProductUnit.Item csv_item = CSVResProductUnit.Instance().GetItem(iUnitID);
        if (csv_item == null)
        {
            return;
        }

        m_kLabPayUnitName.text = csv_item.strName;
        m_kLabOpenUnitName.text = csv_item.strName;
        SCResourceProduceAsset data = PlayerData.Instance().GetDataObject<SCResourceProduceAsset>(DataTypeIndex.DTI_Res);
        if (data == null)
        {
            return;
        }

        // Every pip is reset to the empty sprite first, so an open popup shows none filled, and an
        // upgrade popup refills only the first nCurLevel pips.
        for (int i = 0; i < ms_nMaxLevel; i++)
        {
            m_kSSprLevels[i].spriteName = "br2";
        }
        if (data.arrUnit[m_iSelectUnitIndex].bValid == 0)
        {
            m_kLabPayText.text = UTF8String.GetOpenUnitText(csv_item.nPayMode, csv_item.nMoney, csv_item.nCardSoul);
            m_kLabOpenPayKahun.text = csv_item.nCardSoul.ToString();
            m_kLabOpenPayYuanbao.text = csv_item.nMoney.ToString();
        }
        else
        {
            int nCurLevel = data.arrUnit[m_iSelectUnitIndex].iLevel;
            int nAfterUprongLevel = data.arrUnit[m_iSelectUnitIndex].iLevel + 1;
            int nAfterRate = Singleton<SysResProduce>.Instance().GetLevelResProduceRate(nAfterUprongLevel);
            int nCurrentRate = Singleton<SysResProduce>.Instance().GetLevelResProduceRate(nCurLevel);
            int tmpPayMode = 0, tmpMoney = 0, tmpCardSoul = 0;
            Singleton<SysResProduce>.Instance().GetUnitUpgradePayInfo(iUnitID, nCurLevel, out tmpPayMode, out tmpMoney, out tmpCardSoul);

            m_kLabPayText.text = UTF8String.GetUpgradeUnitText(csv_item.nPayMode, csv_item.nMoney, csv_item.nCardSoul, csv_item.strName, nAfterUprongLevel, nAfterRate);
            m_kLabUpgradName.text = csv_item.strName;
            m_kLabUpgradLevel.text = "Lv." + nCurLevel.ToString();
            // Rate per period times 60 gives the hourly label, and times 8 more gives the limit:
            // rate 5 shows 300 and a limit of 2400.
            m_kLabUpgradRate.text = (nCurrentRate * 60).ToString() + ConstString.PerHour;
            m_kLabUpgradLimit.text = (nCurrentRate * 60 * 8).ToString();
            m_kLabUpgradDes.text = string.Format(ConstString.UpdateTo, csv_item.strName, nAfterUprongLevel, nAfterRate * 60, nAfterRate * 60 * 8);
            m_kLabUpgradePayKahun.text = tmpCardSoul.ToString();
            m_kLabUpgradePayYuanbao.text = tmpMoney.ToString();

            if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
            {
                m_kLabUpgradName.text = m_kLabUpgradName.text + " " + m_kLabUpgradLevel.text;
            }
            // ShowOpenUint never shows this popup for units at ms_nMaxLevel, so nCurLevel stays
            // below 10 and indexes the pips in range. Level 3 fills pips 0 to 2.
            for (int i = 0; i < nCurLevel; ++i)
            {
                m_kSSprLevels[i].spriteName = "br1";
            }
            
        }  
    }

    void OnOpenCity(GameObject go)
    {        
        // Diamond pays with type 0 and card soul with type 1; both popups close whether or not a
        // request went out.
        if (m_nOpenType == EUseType.EUT_Diamond)
        {
            if (m_iSelectUnitIndex >= 0)
            {
                SendReqOpene(m_iSelectUnitIndex, 0);
            }
        }
        else if (m_nOpenType == EUseType.EUT_CardSoul)
        {
            if (m_iSelectUnitIndex >= 0)
            {
                SendReqOpene(m_iSelectUnitIndex, 1);
            }
        }

        m_kPanelUintOpen.SetActive(false);
        m_kPanelUintUpgrade.SetActive(false);
    }

    void OnUpgradeCity(GameObject kGo)
    {
        // Uses the same pay-type mapping as OnOpenCity, but reads the separate upgrade choice.
        if (m_nUpgradeType == EUseType.EUT_CardSoul)
        {
            if (m_iSelectUnitIndex >= 0)
            {
                SendReqOpene(m_iSelectUnitIndex, 1);
            }
        }
        else if (m_nUpgradeType == EUseType.EUT_Diamond)
        {
            if (m_iSelectUnitIndex >= 0)
            {
                SendReqOpene(m_iSelectUnitIndex, 0);
            }
        }

        m_kPanelUintOpen.SetActive(false);
        m_kPanelUintUpgrade.SetActive(false);
    }

    /**
     *  无论是升级还是开启都发这个协议
     */
    void SendReqOpene(int iUnitIndex, int iPayType)
    {
        // Costs come from the stored m_iUnitID rather than from a parameter, so a ShowOpenUint
        // call must have set it.
        CSVResProductUnit.Item productItem = CSVResProductUnit.Instance().GetItem(m_iUnitID);
        if (productItem == null)
        {
            return;
        }
        SCResourceProduceAsset data = PlayerData.Instance().GetDataObject<SCResourceProduceAsset>(DataTypeIndex.DTI_Res);
        if (data == null)
        {
            return;
        }
        if (iUnitIndex < 0 || iUnitIndex >= ms_nMaxUnit)
        {
            return;
        }
        int tmpPayMode = 0, tmpMoney = 0, tmpCardSoul = 0;
        bool isNew = false;
        // A closed unit pays the open cost from its config row and is counted as new for logging.
        // An open unit pays the upgrade cost for its current level, and units at max level are
        // refused with a notice.
        if (data.arrUnit[iUnitIndex].bValid == 0)
        {
            tmpPayMode = productItem.nPayMode;
            tmpMoney = productItem.nMoney;
            tmpCardSoul = productItem.nCardSoul;
            isNew = true;
        }
        else
        {
            int iEmpireLevel = data.arrUnit[m_iSelectUnitIndex].iLevel;
            if (iEmpireLevel >= ms_nMaxLevel)
            {
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.OwnPlaceLevelIsTop);
                return;
            }
            Singleton<SysResProduce>.Instance().GetUnitUpgradePayInfo(m_iUnitID, iEmpireLevel, out tmpPayMode, out tmpMoney, out tmpCardSoul);
        }

        // Only pay types 0 (money) and 1 (card soul) are checked against the balance; any other
        // value reaches the send unchecked.
        if (iPayType == 0)
        {
            if (SYSInfoSystem.Instance().GetMoney() < tmpMoney)
            {
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.MoneyNotEnough);
                return;
            }
        }
        else if (iPayType == 1)
        {
            if (SYSInfoSystem.Instance().GetCardSoul() < tmpCardSoul)
            {
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.CardSoulNotEnough);
                return;
            }
        }

        m_kLabPayText.text = UTF8String.GetOpenUnitText(tmpPayMode, tmpMoney, tmpCardSoul);

        CSOpenResUnit kwp = new CSOpenResUnit();
        kwp.prototype = (short)ProtocolType.CS_RES_PRODUCE_OPEN_UNIT;
        kwp.unitindex = iUnitIndex;
        kwp.ipaytype = iPayType;
        Game.Instance().GetNetMsgSender().Send(kwp, ProtocolType.CS_RES_PRODUCE_OPEN_UNIT);

        AudioPlayer.Instance().Play(AUDIO_TYPE.AT_UI_WIDGET, "Common/ceremony", false);
        // 打点数据
        int iMaxCount = 0;
        int[] iloopLevels = new int[6];

        for (int i = 0; i < data.arrUnit.Count; ++i)
        {
            iloopLevels[i] = 0;
            if (data.arrUnit == null)
            {
                continue;
            }
            if (data.arrUnit[i].bValid == 0)
            {
                continue;
            }
            iloopLevels[i] = data.arrUnit[i].iLevel;
            iMaxCount++;
        }
        if (isNew == true)
        {
            iMaxCount++;
        }
        else
        {
            iloopLevels[iUnitIndex] += 1;
        }
        OSSLog.Fengdi.OpenCount(iMaxCount);
        OSSLog.Fengdi.Levels(iloopLevels[0], iloopLevels[1], iloopLevels[2], iloopLevels[3], iloopLevels[4], iloopLevels[5]);
    }

    void onSetWuJiang(GameObject go)
    {
        // Changing a card is refused while harvestable resources are pending.
        bool bIsHaveCanHarvestRes = Singleton<SysResProduce>.Instance().IsHaveCanHarvestRes();
        if (bIsHaveCanHarvestRes)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.GetResourcesFirst);
            return;
        }
        CardFilterController FilterController = new CardFilterController();
        // An eliminate filter removes the config IDs of the cards already in all three slots, so
        // the same card types are not offered again.
        CardIdFilter id_filter = new CardIdFilter(CardIdFilter.ID_FILTER_TYPE.FT_ELIMINATE);

        SCResourceProduceAsset data = PlayerData.Instance().GetDataObject<SCResourceProduceAsset>(DataTypeIndex.DTI_Res);
        if (data == null)
        {
            return;
        }
        if (data.giud1 > 0)
        {
            id_filter.AddId(Singleton<SYSCardSystem>.Instance().FindOneCard(data.giud1).GetCsvId());
        }
        if (data.giud2 > 0)
        {
            id_filter.AddId(Singleton<SYSCardSystem>.Instance().FindOneCard(data.giud2).GetCsvId());
        }
        if (data.giud3 > 0)
        {
            id_filter.AddId(Singleton<SYSCardSystem>.Instance().FindOneCard(data.giud3).GetCsvId());
        }
        FilterController.AddFilter(id_filter);
        ICardComparer Comparer = null;
        // Slot button 2 sorts by intelligence and sets index 1; button 3 sorts by strength and
        // sets index 2. These match giud2 and giud3 as refreshUI shows them.
        if (go == m_kBtnWuJiangSet2)
        {
            Comparer = new CardAbilityComparer(ECardAbility.CA_Zhili, CardAbilityComparer.ABILITY_SORT_TYPE.ZST_BIG_IN_FRONT);
            m_curSetIndex = 1;
        }
        else if (go == m_kBtnWuJiangSet3)
        {
            Comparer = new CardAbilityComparer(ECardAbility.CA_Wuli, CardAbilityComparer.ABILITY_SORT_TYPE.ZST_BIG_IN_FRONT);
            m_curSetIndex = 2;
        }

        CardSorter Sorter = new CardSorter();
        Sorter.AddComparer(Comparer);

        CardListGenerator Generator = new CardListGenerator();
        Generator.SetFitlerController(FilterController);
        Generator.SetSorter(Sorter);

        GameObject panel = Singleton<UIManager>.Instance().ShowSelectCardUI();
        if (panel == null)
        {
            return;
        }
        UICardSelect selectpanel = panel.GetComponent<UICardSelect>();
        // Single-select mode, so OnWuJiangSelect uses only the first GUID in the returned list.
        selectpanel.m_eventOnCardSelect += OnWuJiangSelect;
        selectpanel.m_eventOnCardSelectCancel += OnWuJiangSelectCancel;
        selectpanel.SetParams(Generator, ESelectMode.SM_Single, ESelectSortType.SST_None, true);
    }

    void OnWuJiangSelectCancel(List<int> selectCardList)
    {

    }

    void OnWuJiangSelect(List<int> CardList)
    {
        // An empty selection does nothing.
        if (CardList.Count == 0 || m_curSetIndex < 0)
        {
            return;
        }
        m_curCardGUID = CardList[0];
        SendReqAttribute(m_curSetIndex, m_curCardGUID);
    }

    void SendReqAttribute(int iAttrIndex, int iCardGUI)
    {
        // Sends the slot index and card GUID; the screen shows the change when Update sees the
        // resource dirty counter move.
        CSSetResUnitAttribute wp = new CSSetResUnitAttribute();
        wp.prototype = (short)ProtocolType.CS_RES_PRODUCE_SET_ATTR_INDEX;
        wp.attrtindex = iAttrIndex;
        wp.cardguid = iCardGUI;
        Game.Instance().GetNetMsgSender().Send(wp, ProtocolType.CS_RES_PRODUCE_SET_ATTR_INDEX);
    }

    void onClosePlunder(GameObject go)
    {
        m_kPanelPlunder.SetActive(false);
    }

    /// <summary>
    /// The shown raid cost is parsed back from the label text and checked against card soul before
    /// a target is requested. The wait screen blocks input until SC_PVP_INFO arrives.
    /// </summary>
    void onFindPlunder(GameObject go)
    {
        //检测金钱
        if (SYSInfoSystem.Instance().GetCardSoul() < Convert.ToInt32(m_kLabPlunderPay.text))
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.CardSoulNotEnoughToPlunder);
            return;
        }

        // The raid panel opens before any target data arrives; refreshPlunderUI fills it once the
        // PVP dirty counter changes.
        m_kPanelPlunder.SetActive(true);

        //掠夺指引
        if (!PlayerData.Instance().IsGuideFinish(7))
        {
            Game.Instance().GetGuide().Show(7, gameObject);
        }
        CSPvPFindTarget wp = new CSPvPFindTarget();
        wp.prototype = (short)ProtocolType.CS_PVP_FIND_RES_TARGET;
        wp.pvptype = (int)PvpType.PT_RES;
        // A target id of 0 asks the server to choose the target.
        wp.targetid = 0;
        Game.Instance().GetNetMsgSender().Send(wp, ProtocolType.CS_PVP_FIND_RES_TARGET);

        AudioPlayer.Instance().Play(AUDIO_TYPE.AT_UI_WIDGET, "Common/ceremony", false);
        Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForMsg((int)ProtocolType.SC_PVP_INFO, 0.1f, 3.0f);
    }

    void onDoPlunder(GameObject go)
    {
        // Closes the raid panel and opens the battle formation screen; DoPlunder runs later when
        // MN_StartPlunderPVP is raised.
        m_kPanelPlunder.SetActive(false);
        Singleton<UIManager>.Instance().ShowBuzhenPVPUI();
    }

    // 战斗回来的胜利或失败时调用此函数把结果发给服务器
    void DoPlunder()
    {
        if (m_iReqID > 0 && m_iPlunderTargetID > 0)
        {
            CSStartPvP wp = new CSStartPvP();
            wp.prototype = (short)ProtocolType.CS_RES_PRODUCE_DO_PLUNDER;
            wp.nid = m_iReqID;
            wp.pvptype = m_iPVPType;
            wp.ntargetplayerid = m_iPlunderTargetID;
            Game.Instance().GetNetMsgSender().Send(wp, ProtocolType.CS_RES_PRODUCE_DO_PLUNDER);
            // Zeroing both IDs means a repeated message sends nothing until refreshPlunderUI
            // stores a new target.
            m_iReqID = 0;
            m_iPlunderTargetID = 0;
        }
    }

    void refreshPlunderUI()
    {
        SCPvPInfo data = PlayerData.Instance().GetDataObject<SCPvPInfo>(DataTypeIndex.DTI_PVP);
        if (data == null)
        {
            return;
        }
        // Only resource raids and PT_STAR data update this panel; any other PVP type is ignored.
        if (data.pvptype != (int)PvpType.PT_RES && data.pvptype != (int)PvpType.PT_STAR)
        {
            return;
        }
        m_iPVPType = data.pvptype;
        m_iReqID = data.nid;
        m_iPlunderTargetID = data.ntargetplayerid;

        m_kLabRes.text = data.resourcevalue.ToString();
        // Power is twice the sum of the three stats: 100 + 80 + 120 gives 600.
        int iZhanLi = (data.force + data.intelligence + data.troops) * 2;
        m_kLabPlunderZhanli.text = ConstString.Power + ":" + iZhanLi.ToString();
        // An empty name is replaced by a random one from NameType.NT_ManName up to, but not
        // including, NT_Max. It is written into the data object, so later refreshes keep the same
        // name.
        if (data.strName == string.Empty)
            data.strName = SYSNameSystem.Instance().GetRandomName(UnityEngine.Random.Range((int)NameType.NT_ManName, (int)NameType.NT_Max));
        m_kLabPlunderName.text = string.Format(ConstString.PlunderNameFormat, data.strName.ToString(), ConstString.ResourceProduce);

        // Every slot is hidden first, so slots beyond the target's warrior count stay hidden.
        for (int i = 0; i < ms_nMaxWJCount; i++)
        {
            if (m_kWujiangItems[i] != null)
            {
                m_kWujiangItems[i].gameObject.SetActive(false);
                m_kLabWuJiang[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < data.kWarriorInfo.Count && i < ms_nMaxWJCount; i++)
        {
            if (data.kWarriorInfo[i] == null) continue;
            if (data.kWarriorInfo[i].csvcardid > 0)
            {
                m_kWujiangItems[i].gameObject.SetActive(true);

                // When troop data with a card ID is present the full card is drawn; otherwise only
                // the config ID is used.
                if (data.kWarriorInfo[i].kTroopInfo != null && data.kWarriorInfo[i].kTroopInfo.cardID > 0)
                {
                    m_kHeadItems[i].SetCard(SYSCardSystem.ParseOneCardFromProto(data.kWarriorInfo[i].kTroopInfo));
                }
                else
                {
                    m_kHeadItems[i].SetId(data.kWarriorInfo[i].csvcardid);
                }
                m_kHeadItems[i].gameObject.SetActive(true);
                string szStarName = string.Empty;
                if (data.kWarriorInfo[i].csvcardid < WarriorDef.ms_nMaxCardID) //只有csv中的武将才有升星
                {
                    // An advance level from 1 to AdvMax - 1 selects prefix entry level minus 1:
                    // advance 2 uses entry 1. Other values give no prefix.
                    if (data.kWarriorInfo[i].iLevelAdvance > 0 && data.kWarriorInfo[i].iLevelAdvance < (int)(Advance.AdvMax))
                    {
                        szStarName = UTF8String.ms_strAdvLevel[data.kWarriorInfo[i].iLevelAdvance - 1];
                        szStarName += ConstString.CardNameDot;
                    }
                }
                m_kLabWuJiang[i].text = szStarName + CSVUtility.GetWarriorName(data.kWarriorInfo[i].csvcardid);
                m_kLabWuJiang[i].gameObject.SetActive(true);
            }
            else
            {
                m_kWujiangItems[i].gameObject.SetActive(false);
            }
        }
    }

    void refreshEnemyUI()
    {
        for (int i = 0; i < ms_nMaxUnit; i++)
        {
            m_kEnemyItems[i].UpdateInfo();
        }
    }


    void onChangeMsg(GameObject go)
    {
        int iMsgCount = Singleton<SysResProduce>.Instance().m_ResMsgList.Count;
        // Paging needs at least three messages.
        if (iMsgCount <= 2)
        {
            return;
        }

        // Stops once the index reaches 2. Example: with five messages refreshResMsg shows entries
        // 3 and 4; clicks then show 2 and 3, then 1 and 2, and further clicks change nothing.
        if (m_icurMsgID <= 2)
        {
            return;
        }

        m_icurMsgID--;
        m_kLabMsg2.text = Singleton<SysResProduce>.Instance().m_ResMsgList[m_icurMsgID];
        m_kLabMsg1.text = Singleton<SysResProduce>.Instance().m_ResMsgList[m_icurMsgID - 1];
    }

    void refreshResMsg()
    {
        // No messages blank both lines, and one message fills only the first line. Otherwise the
        // newest two are shown, newest in m_kLabMsg2, and paging jumps back to the newest.
        int iMsgCount = Singleton<SysResProduce>.Instance().m_ResMsgList.Count;
        if (iMsgCount <= 0)
        {
            m_kLabMsg1.text = string.Empty;
            m_kLabMsg2.text = string.Empty;

            return;
        }
        else if (iMsgCount == 1)
        {
            m_kLabMsg1.text = Singleton<SysResProduce>.Instance().m_ResMsgList[0];
            m_kLabMsg2.text = string.Empty;

            return;
        }

        m_kLabMsg2.text = Singleton<SysResProduce>.Instance().m_ResMsgList[iMsgCount - 1];
        m_kLabMsg1.text = Singleton<SysResProduce>.Instance().m_ResMsgList[iMsgCount - 2];
        m_icurMsgID = iMsgCount - 1;
    }

    void onClickEnemy(GameObject go)
    {
        if (m_kPanelEnemy.activeSelf)
        {
            m_kPanelEnemy.SetActive(false);
        }
        else
        {
            m_kPanelEnemy.SetActive(true);
        }
    }

    void OnHelp1(GameObject go)
    {
        Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_Fengdi);
    }

    void OnHelp2(GameObject go)
    {
        Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_Resource);
    }

    public void OnEventHarvestRes(int iUnitIndex, int iGetRes, int iUnExpectedRes, int iEventFlag)
    {
        string strPictureName = string.Empty;
        // Flag 0 shows no popup. Flags 1 to 4 pick a texture; any other flag leaves the name empty
        // and still shows the popup.
        switch (iEventFlag)
        {
            case 0:
                {
                    return;
                }
            case 1:
                {
                    strPictureName = "TianYun1Tex";
                } break;
            case 2:
                {
                    strPictureName = "TianYun2Tex";
                } break;
            case 3:
                {
                    strPictureName = "ZhiAn1Tex";
                } break;
            case 4:
                {
                    strPictureName = "ZhiAn2Tex";
                } break;
        }

        m_kLabEventTitle.text = UTF8String.GetResEventTitel(iEventFlag);
        // The unexpected amount is shown without its sign: -50 appears as 50.
        m_kLabEventInfo.text = UTF8String.GetResEventInfo(iEventFlag) + Math.Abs(iUnExpectedRes);

        RenderUtility.LoadUITexture(m_kLabEventPic, "UI/ResProduce/" + strPictureName);

        m_kPanelEvent.gameObject.SetActive(true);
        // CloseEvent cancels the repeat on its first run, so the popup hides once, 2.5 seconds
        // after it opened.
        InvokeRepeating("CloseEvent", 2.5f, 2.5f);
    }

    void CloseEvent()
    {
        CancelInvoke("CloseEvent");
        m_kPanelEvent.gameObject.SetActive(false);
    }

    void OnGERevengePlunder()
    {
        GameEvent ge = PlayerData.Instance().GetGameEvent();

        // A result of 0 opens the raid panel in place of the enemy list; any other result shows a
        // notice.
        int iResult = ge.intparam[0];

        if (iResult == 0)
        {
            m_kPanelPlunder.SetActive(true);
            m_kPanelEnemy.SetActive(false);
        }
        else
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.ProtectedCanNotRevenge);
        }
    }

    /// <summary>
    /// 更新保护倒计时
    /// </summary>
    void OnUpdateProtectTime()
    {
        SCResourceProduceAsset data = PlayerData.Instance().GetDataObject<SCResourceProduceAsset>(DataTypeIndex.DTI_Res);
        if (data == null)
        {
            return;
        }
        // Both spans are measured from server times stored in the resource data: the last loss and
        // the last raid.
        int iProtectSpan = Singleton<UT_TimeSystem>.Instance().GetServerTimeSpan((ulong)data.lastlosttime);
        int iPlunderSpan = Singleton<UT_TimeSystem>.Instance().GetServerTimeSpan((ulong)data.lastplundertime);

        // The countdown hides when the loss span is not positive, when the raid span is smaller
        // than the loss span, or when the loss span exceeds the 8*60*60 window.
        if (iProtectSpan <= 0 || iPlunderSpan < iProtectSpan)
        {
            m_kWgtProtect.gameObject.SetActive(false);
            return;
        }

        if (iProtectSpan > 8 * 60 * 60)
        {
            m_kWgtProtect.gameObject.SetActive(false);
            return;
        }

        if ((ulong)(8 * 60 * 60 - iProtectSpan) == m_uiLastProtectSpan)
        {
            return;
        }
        // Remaining time is the window minus the loss span: a span of 3600 leaves 25200, which
        // GetFormatTime formats.
        m_uiLastProtectSpan = (ulong)(8 * 60 * 60 - iProtectSpan);
        if (!m_kWgtProtect.gameObject.activeSelf)
        {
            m_kWgtProtect.gameObject.SetActive(true);
        }

        m_kLabProtectTime.text = UT_TimeSystem.GetFormatTime(m_uiLastProtectSpan);
    }

    void OnReturn()
    {
        // Closes only the first open sub-panel, checked in the order open, upgrade, enemy, raid,
        // and clears m_bClose so OnTitleReturn keeps the screen open once. With none open, the
        // whole screen closes and the city music restarts.
        if (m_kPanelUintOpen.activeSelf)
        {
            m_kPanelUintOpen.SetActive(false);
            m_bClose = false;
            return;
        }
        if (m_kPanelUintUpgrade.activeSelf)
        {
            m_kPanelUintUpgrade.SetActive(false);
            m_bClose = false;
            return;
        }
        if (m_kPanelEnemy.activeSelf)
        {
            m_kPanelEnemy.SetActive(false);
            m_bClose = false;
            return;
        }
        if (m_kPanelPlunder.activeSelf)
        {
            m_kPanelPlunder.SetActive(false);
            m_bClose = false;
            return;
        }
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_RES_PRODUCE);
        AudioPlayer.Instance().Play(AUDIO_TYPE.AT_SCENE_BGM, "cityBG/city01", true);
    }

    void OnChangeOpenType(GameObject kGo)
    {
        // The pressed button gets entry 0 and the other gets entry 1; a sender that matches
        // neither button changes nothing.
        if (kGo == m_kBtnOpenWithCardSoul)
        {
            m_kBtnOpenWithCardSoul.GetComponentInChildren<UISprite>().spriteName = m_kSprName[0];
            m_kBtnOpenWithDiamond.GetComponentInChildren<UISprite>().spriteName = m_kSprName[1];
            //开启
            m_nOpenType = EUseType.EUT_CardSoul;
        }
        else if (kGo == m_kBtnOpenWithDiamond)
        {
            m_kBtnOpenWithCardSoul.GetComponentInChildren<UISprite>().spriteName = m_kSprName[1];
            m_kBtnOpenWithDiamond.GetComponentInChildren<UISprite>().spriteName = m_kSprName[0];
            m_nOpenType = EUseType.EUT_Diamond;
        }
    }

    void OnChangeUpgradeType(GameObject kGo)
    {
        // Uses the same highlight scheme as OnChangeOpenType, but stores the separate upgrade
        // choice.
        if (kGo == m_kBtnUpgradeWithCardSoul)
        {
            m_kBtnUpgradeWithCardSoul.GetComponentInChildren<UISprite>().spriteName = m_kSprName[0];
            m_kBtnUpgradeWithDiamond.GetComponentInChildren<UISprite>().spriteName = m_kSprName[1];
            m_nUpgradeType = EUseType.EUT_CardSoul;
        }
        else if (kGo == m_kBtnUpgradeWithDiamond)
        {
            m_kBtnUpgradeWithCardSoul.GetComponentInChildren<UISprite>().spriteName = m_kSprName[1];
            m_kBtnUpgradeWithDiamond.GetComponentInChildren<UISprite>().spriteName = m_kSprName[0];
            m_nUpgradeType = EUseType.EUT_Diamond;
        }
    }


}
