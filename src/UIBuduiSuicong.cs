/*
 * Shows and edits the four follower slots of one commander's troop. The slots are, in index order,
 * forward, counsellor, assistant and maid. SetGuid picks the commander, and Update redraws
 * whenever the troop or card dirty flags move. refreshUI reads the troop record and fills each
 * slot's portrait, add sprite, prompt and description. The description includes any coop bonus
 * with the commander. Clicking a slot's buttons opens either a filtered card-select list or the
 * card-operation screen. Both click handlers store the slot index in m_nCurSelectIndex, which the
 * select callback later turns back into a role when it sends the troop change.
 */
using UnityEngine;
using sanguoprotocol;
using System.Collections.Generic;

public class UIBuduiSuicong : MonoBehaviour 
{
    //主将卡
    private int m_nCommanderGuid = SYSCardSystem.INVALID_GUID;                     

    /// <summary>
    /// Size of every per-slot array below. Slot i maps to a role by the same order used in
    /// IndexToRole.
    /// </summary>
    private const int RETINUE_COUNT = 4;
    /// <summary>
    /// Written by both click handlers before the select UI opens. OnCardSelectUIOK reads it later,
    /// so it must hold the slot that opened the list.
    /// </summary>
    private int m_nCurSelectIndex;
    //随从卡空时显示的UI
    public GameObject[]m_kAddCardBtn = new GameObject[RETINUE_COUNT];                                   
    //随从卡空时显示的UI
    public UISprite[]m_sprAddCard = new UIFilledSprite[RETINUE_COUNT];
    //随从卡
    UIPortraitByGuid[] m_kRetinuePortrait = new UIPortraitByGuid[RETINUE_COUNT]; 
    //刷新随从的按钮
    public GameObject[] m_kChangeRetinue = new GameObject[RETINUE_COUNT];


    //三国技
    public UIPrompt[]m_kPrompt = new UIPrompt[RETINUE_COUNT];   
    //连携技描述
    public UILabel[]m_kCoopDesc = new UILabel[RETINUE_COUNT];   
    //背景
    public GameObject[]m_sprBackground = new GameObject[RETINUE_COUNT]; 
    //连携技图片
    public GameObject[]m_kCoopIcon = new GameObject[RETINUE_COUNT];

    //TroopsData change flag
    int m_nTroopDirtyflag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Troops);
    //Card data dirtyflag
    int m_nCardDirtyflag = Singleton<SYSCardSystem>.Instance().GetDirtyFlag();

    /////////////////////////////////////////////////
    public void SetGuid(int nCommanderGuid)
    {
        Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(nCommanderGuid);
        if( kCard == null )
        {
            return;
        }

        m_nCommanderGuid = nCommanderGuid;

        refreshUI();
    }

	// Use this for initialization

	void Awake()
    {
        //add随从portrait 
        for (int i = 0; i < RETINUE_COUNT; i++)
        {
            // Awake runs before Start, so the portraits exist before any click handler can be
            // reached. They are placed at the button origin, one unit along negative z.
            m_kRetinuePortrait[i] = UICardFactory.GetUIPortraitByGuid();
            UIManager.AddChild(m_kAddCardBtn[i], m_kRetinuePortrait[i].gameObject);
            m_kRetinuePortrait[i].gameObject.transform.localPosition = new Vector3(0, 0, -1f);
        }
	}

    void Start()
    {
        //随从卡空时that is add 按钮
        for (int i = 0; i < RETINUE_COUNT; i++)
        {
            // Both buttons of a slot route to handlers that find the slot by comparing the sender
            // against the per-slot arrays. A sender that is in neither array is ignored there.
            UIEventListener.Get(m_kAddCardBtn[i]).onClick += OnChangeRetinue;

            UIEventListener.Get(m_kChangeRetinue[i]).onClick += OnUpgradeCard;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The redraw happens only when either counter differs from the cached copy. The counters
        // are re-read after refreshUI, so one change triggers exactly one redraw.
        if ((m_nTroopDirtyflag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Troops)) || (m_nCardDirtyflag != Singleton<SYSCardSystem>.Instance().GetDirtyFlag()))
        {
            refreshUI();
            m_nTroopDirtyflag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Troops);
            m_nCardDirtyflag = Singleton<SYSCardSystem>.Instance().GetDirtyFlag();
        }
    }

    //刷新UI 主要是四个随从
    private void refreshUI()
    {
        Card kCard;

        //刷新四个随从卡信息  查找当前府君查找当前动作 updata UI
        kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(m_nCommanderGuid);
        if (kCard == null)
        {
            return;
        }

        //查找当前府君 在troops index
        int nTroopIndex = -1;
        // Scans a fixed five troop entries. This is the same search CommanderGuidToIndex performs;
        // -1 means the commander leads none of them.
        for (int i = 0; i < 5; i++)
        {
            if (PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops).troops[i].commandercardguid == m_nCommanderGuid)
            {
                nTroopIndex = i;
                break;
            }
        }

        if (nTroopIndex == -1)
        {
            return;
        }

        //随从卡是否为空          
        bool []aRetinueOpens = new bool[RETINUE_COUNT];
        //随从卡guid
        int[]aRetinueGuids  = new int[RETINUE_COUNT];
        //随从卡类型
        ETroopRoles []aRetinueTypes = new ETroopRoles[RETINUE_COUNT];
        
        {
            // The open state comes from the commander's quality and level (see GetOpen), not from
            // whether a card fills the slot.
            aRetinueOpens[0] = GetOpen(ETroopRoles.TR_Forward);
            aRetinueOpens[1] = GetOpen(ETroopRoles.TR_Counsellor);
            aRetinueOpens[2] = GetOpen(ETroopRoles.TR_Assistant);
            aRetinueOpens[3] = GetOpen(ETroopRoles.TR_Maid);
            
            // Slot order here must match aRetinueTypes and IndexToRole: 0 is xianfengcardguid, 1
            // is junshicardguid, 2 is fujiangcardguid and 3 is shinvcardguid.
            aRetinueGuids[0] = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops).
                                                                    troops[nTroopIndex].xianfengcardguid;
            aRetinueGuids[1] = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops).
                                                                    troops[nTroopIndex].junshicardguid;
            aRetinueGuids[2] = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops).
                                                                    troops[nTroopIndex].fujiangcardguid;
            aRetinueGuids[3] = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops).
                                                                    troops[nTroopIndex].shinvcardguid;
            
            aRetinueTypes[0] = ETroopRoles.TR_Forward;
            aRetinueTypes[1] = ETroopRoles.TR_Counsellor;
            aRetinueTypes[2] = ETroopRoles.TR_Assistant;
            aRetinueTypes[3] = ETroopRoles.TR_Maid;
        }


        for (int i = 0; i < RETINUE_COUNT; i++)
        {
            #region 随从卡显示
            // The "add" sprite and a true prompt appear only for a slot that is open and still
            // empty. A locked slot or a filled slot gets "none".
            if (aRetinueOpens[i] && aRetinueGuids[i] == SYSCardSystem.INVALID_GUID)
            {
                m_sprAddCard[i].spriteName = "add";
                if (null != m_kPrompt[i])
                {
                    m_kPrompt[i].SetData(true);
                }
            }
            else
            {
                m_sprAddCard[i].spriteName = "none";
                if (null != m_kPrompt[i])
                {
                    m_kPrompt[i].SetData(false);
                }
            }

            // A filled slot shows its portrait and change button and hides the add sprite. An
            // empty slot shows the reverse, whether or not it is open.
            if (aRetinueGuids[i] != SYSCardSystem.INVALID_GUID)
            {
                //有武将先手空置
                m_kRetinuePortrait[i].gameObject.GetComponent<UIPortrait>().SetKilled(false);
                m_kRetinuePortrait[i].SetGuid(aRetinueGuids[i]);
                //随从未变化的情况下，炫耀一次技能
                m_kRetinuePortrait[i].gameObject.SetActive(false);
                m_kRetinuePortrait[i].gameObject.SetActive(true);

                m_kChangeRetinue[i].SetActive(true);
                m_sprAddCard[i].gameObject.SetActive(false);
            }
            else
            {
                m_kRetinuePortrait[i].gameObject.SetActive(false);
                m_sprAddCard[i].gameObject.SetActive(true);
                m_kChangeRetinue[i].SetActive(false);
            }
            #endregion

            #region 随从卡描述
            // bOpen means the slot holds a card, while bIsOpen means the level gate is passed.
            // Name and bonus are looked up only when both are true.
            bool bOpen = aRetinueGuids[i] == SYSCardSystem.INVALID_GUID ? false : true;
            ETroopRoles eRole = aRetinueTypes[i];
            string szName = string.Empty;
            float fAdddition = 0;
            bool bIsOpen = aRetinueOpens[i];
            if (bOpen == true)
            {
                if (bIsOpen == true)
                {
                    Card kRetinueCard = Singleton<SYSCardSystem>.Instance().FindOneCard(aRetinueGuids[i]);
                    if (kRetinueCard != null)
                    {
                        szName = kRetinueCard.Name();
                    }
                    // The first three roles take their bonus from SYSBuduiSystem.RetinueBonus,
                    // using the commander guid and a role-specific ability. The maid instead uses
                    // the follower card's own morale bonus.
                    if (eRole == ETroopRoles.TR_Forward)
                    {
                        fAdddition = SYSBuduiSystem.RetinueBonus(m_nCommanderGuid, ECardAbility.CA_Wuli);
                    }
                    else if (eRole == ETroopRoles.TR_Counsellor)
                    {
                        fAdddition = SYSBuduiSystem.RetinueBonus(m_nCommanderGuid, ECardAbility.CA_Zhili);
                    }
                    else if (eRole == ETroopRoles.TR_Assistant)
                    {
                        fAdddition = SYSBuduiSystem.RetinueBonus(m_nCommanderGuid, ECardAbility.CA_Bingli);
                    }
                    else if (eRole == ETroopRoles.TR_Maid)
                    {
                        Card vcard = Singleton<SYSCardSystem>.Instance().FindOneCard(aRetinueGuids[3]);
                        if (vcard != null)
                        {
                            fAdddition = vcard.BattleMoraleBonus();
                        }
                    }
                }
            }
            #region 显示连携技描述
            bool bValid = false;
            List<CoopInfo> kList = kCard.GetCoopInfo();
            // kItem is only checked for null. A null item returns from the whole method, leaving
            // this slot and any later slots undrawn.
            CSVCard.Item kItem = CSVCard.Instance().GetItem(kCard.GetCsvId());
            if (null == kItem)
                return;
            // A coop is active when one of the commander's coop entries has an nCoopID equal to
            // the follower card's TroopID(). The loop stops at the first match.
            foreach (CoopInfo kInfo in kList)
            {
                if (aRetinueGuids[i] == SYSCardSystem.INVALID_GUID)
                    break;
                Card kCoop = Singleton<SYSCardSystem>.Instance().FindOneCard(aRetinueGuids[i]);
                if (null != kCoop  )
                {
                    if ((kInfo.nCoopID == kCoop.TroopID() ))
                    {
                        bValid = true;
                        break;
                    }
                }
            }
            // Without a follower or a matching coop, the slot shows only the base follower text
            // and hides the coop icon.
            if (aRetinueGuids[i] == SYSCardSystem.INVALID_GUID || bValid == false)
            {
                m_kCoopIcon[i].SetActive(false);
                m_kCoopDesc[i].text = UTF8String.GetFolloerDescText(bOpen, eRole, szName, fAdddition, bIsOpen);
            }
            else
            {
                m_kCoopIcon[i].SetActive(true);
                float CoopAddition = 0.0f;
                // The coop ability follows the slot index with the same mapping as above. For the
                // maid the bonus is the morale bonus scaled by the coop percent. For example, a
                // morale of 10 and a percent of 0.2 give 2, shown as "2.00" by the "f2" format.
                if (i == 0)
                {
                    CoopAddition = Singleton<SYSCardSystem>.Instance().GetCoopBonusByGuid(this.m_nCommanderGuid, aRetinueGuids[i], ECardAbility.CA_Wuli);
                }
                else if (i == 1)
                {
                    CoopAddition = Singleton<SYSCardSystem>.Instance().GetCoopBonusByGuid(this.m_nCommanderGuid, aRetinueGuids[i], ECardAbility.CA_Zhili);
                }
                else if (i == 2)
                {
                    CoopAddition = Singleton<SYSCardSystem>.Instance().GetCoopBonusByGuid(this.m_nCommanderGuid, aRetinueGuids[i], ECardAbility.CA_Bingli);
                }
                else if (i == 3)
                {
                    Card vcard = Singleton<SYSCardSystem>.Instance().FindOneCard(aRetinueGuids[3]);
                    if (null != vcard)
                    {
                        float initialMorale = vcard.BattleMoraleBonus();
                        float multiRate     = Singleton<SYSCardSystem>.Instance().CoopBonusPercent(this.m_nCommanderGuid, aRetinueGuids[i]);
                        CoopAddition = initialMorale * multiRate;
                    }
                }
                string Coop = Singleton<SYSCardSystem>.Instance().CoopName(m_nCommanderGuid, aRetinueGuids[i]);
                m_kCoopDesc[i].text = UTF8String.GetFolloerDescText(bOpen, eRole, szName, fAdddition, bIsOpen);
                // The coop name and bonus are appended after the base text, each wrapped in its
                // own color tag, separated by two spaces and the Additional and Colon strings.
                m_kCoopDesc[i].text += UT_UIHelper.AddColor(Coop, "[ff3c00]") + "  " + ConstString.Additional + ConstString.Colon + UT_UIHelper.AddColor(CoopAddition.ToString("f2"), "[ffdb00]");
            }
            #endregion
            #endregion
        }

    }
    #region
    /*
     Function:   升级随从卡
     Note:       这里无法判断本点击是否是由提升按钮发起的。
     */
    #endregion
    private void OnUpgradeCard(GameObject kGo)
    {
       
        /////////get kGo index
        int nCurSelectIndex = -1;
        // Only m_kChangeRetinue entries are matched here; a click from any other object returns
        // before any state is touched.
        for (int i = 0; i < RETINUE_COUNT; i++)
        {
            if (kGo == m_kChangeRetinue[i])
            {
                nCurSelectIndex = i;
                break;
            }
        }


        if (nCurSelectIndex == -1)
        {
            return;
        }

        //        赋值下给其他回调函数用
        m_nCurSelectIndex = nCurSelectIndex;
     

        //随从卡是否为空          
        int nTroopIndex = CommanderGuidToIndex(m_nCommanderGuid);

        if (nTroopIndex == -1)
        {
            return;
        }


         //随从卡类型 role
        ETroopRoles szRole = ETroopRoles.TR_None;
        // Same index-to-role mapping as IndexToRole; an index outside 0 to 3 would leave TR_None.
        if (m_nCurSelectIndex == 0)
        {
            szRole = ETroopRoles.TR_Forward;
          
        }
        else if (m_nCurSelectIndex == 1)
        {
            szRole = ETroopRoles.TR_Counsellor;
           
        }
        else if (m_nCurSelectIndex == 2)
        {
            szRole = ETroopRoles.TR_Assistant;
           
        }
        else if (m_nCurSelectIndex == 3)
        {
            szRole = ETroopRoles.TR_Maid;
           
        }


        //当前槽是否开启
        bool []aRetinueOpens = new bool[RETINUE_COUNT];

        aRetinueOpens[0] = GetOpen(ETroopRoles.TR_Forward);
        aRetinueOpens[1] = GetOpen(ETroopRoles.TR_Counsellor);
        aRetinueOpens[2] = GetOpen(ETroopRoles.TR_Assistant);
        aRetinueOpens[3] = GetOpen(ETroopRoles.TR_Maid);

        // A slot the commander's level has not unlocked does nothing on click.
        if (aRetinueOpens[m_nCurSelectIndex] == false)
        {
            return;
        }


        //随从guid
        int[] aRetinueGuids = new int[RETINUE_COUNT];

        aRetinueGuids[0] = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops).
                                                                troops[nTroopIndex].xianfengcardguid;
        aRetinueGuids[1] = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops).
                                                                troops[nTroopIndex].junshicardguid;
        aRetinueGuids[2] = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops).
                                                                troops[nTroopIndex].fujiangcardguid;
        aRetinueGuids[3] = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops).
                                                                troops[nTroopIndex].shinvcardguid;

        //随从卡为空 则--》更换，否则显示卡片操作界面
        if (aRetinueGuids[m_nCurSelectIndex] == SYSCardSystem.INVALID_GUID)
        {
            showCardSelectUI(szRole);
        }
        else
        {
            // For an occupied slot, the card-operation screen receives that follower's guid. A
            // missing screen or component ends the handler quietly.
            GameObject kRoot = Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_Card_Operation);
            if (kRoot == null)
            {
                return;
            }
            UICardOperation kOperationUI = kRoot.GetComponent<UICardOperation>();
            if (kOperationUI == null)
            {
                return;
            }
            kOperationUI.SetData(aRetinueGuids[m_nCurSelectIndex]);
        }
    }
    #region 添加随从卡
    /*
     Function:   添加随从卡
     Caller:     OnClick
     Note:       这里无法判断本点击是否是由添加按钮发起的。
     */
    #endregion
    void OnChangeRetinue(GameObject kGo)
    {
        //        change = add
        //get index
        int nCurSelectIndex = -1;
        for (int i = 0; i < RETINUE_COUNT; i++)
        {
            if (kGo == m_kAddCardBtn[i])
            {
                nCurSelectIndex = i;
                break;
            }
        }


        if (nCurSelectIndex == -1)
        {
            return;
        }

        //        赋值下给其他回调函数用
        m_nCurSelectIndex = nCurSelectIndex;


        // IndexToRole cannot see -1 here because the early return above rules it out.
        showCardSelectUI(IndexToRole(nCurSelectIndex));
    }

    /*
     Function:   槽位 -〉 随从类型
     */
    private static ETroopRoles IndexToRole(int nIndex)
    {
        ETroopRoles eRole = ETroopRoles.TR_None;

        if (nIndex == 0)
        {
            eRole = ETroopRoles.TR_Forward;
        }
        else if (nIndex == 1)
        {
            eRole = ETroopRoles.TR_Counsellor;
        }
        else if (nIndex == 2)
        {
            eRole = ETroopRoles.TR_Assistant;
        }
        else if (nIndex == 3)
        {
            eRole = ETroopRoles.TR_Maid;
        }

        return eRole;
    }

    /*
     Function:   主将guid -〉 troops index
     */
    private static int CommanderGuidToIndex(int nGuid)
    {
        int nIndex = -1;
        for (int i = 0; i < 5; i++)
        {
            SCDataTroops.OneTroop kTroop =
                PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops).troops[i];
            if (kTroop.commandercardguid == nGuid)
            {
                nIndex = i;
                break;
            }
        }

        return nIndex;
    }

    /*
     Function:   显示卡片选择界面
     */
    private void showCardSelectUI(ETroopRoles eRole)
    {
        CardFilterController kFilterController = new CardFilterController();

        //筛选初 -》 剔除已使用的卡
        CardIdFilter kIdFilter = new CardIdFilter(CardIdFilter.ID_FILTER_TYPE.FT_ELIMINATE);
        //筛选出未使用（包括自己） -》 生成sorter
        CardTroopIDFilter kTroopIDFilter = new CardTroopIDFilter(CardTroopIDFilter.TROOP_ID_FILTER_TYPE.TIFT_REMOVE);

        // Unlike refreshUI, this method finds the troop through CommanderGuidToIndex. Both
        // searches give the same index.
        int nIndex = CommanderGuidToIndex(m_nCommanderGuid);

        if (nIndex == -1)
        {
            return;
        }

        SCDataTroops.OneTroop kTroop =
            PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops).troops[nIndex];

        int nCommanderGuid = kTroop.commandercardguid;
        int nXianGuid = kTroop.xianfengcardguid;
        int nJunGuid = kTroop.junshicardguid;
        int nFuGuid = kTroop.fujiangcardguid;
        int nShiGuid = kTroop.shinvcardguid;
        Card kEquipCard = Singleton<SYSCardSystem>.Instance().FindOneCard(m_nCommanderGuid);
        if (kEquipCard != null)
        {
            // A commander of quality 5 or more skips every gate. Below that, each role needs a
            // minimum level: 15, 25, 35 or 45 in slot order. For example, at quality 4 and level
            // 30, forward and counsellor pass, while assistant and maid show their limit notice.
            if (kEquipCard.Quality() < 5)
            {
                if (eRole == ETroopRoles.TR_Forward)
                {
                    if (kEquipCard.GetLevel() < 15)
                    {
                        SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.TroopRoleLimit1);
                        return;
                    }
                }
                if (eRole == ETroopRoles.TR_Counsellor)
                {
                    if (kEquipCard.GetLevel() < 25)
                    {
                        SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.TroopRoleLimit2); 
                        return;
                    }
                }
                if (eRole == ETroopRoles.TR_Assistant)
                {
                    if (kEquipCard.GetLevel() < 35)
                    {
                        SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.TroopRoleLimit3); 
                        return;
                    }
                }
                if (eRole == ETroopRoles.TR_Maid)
                {
                    if (kEquipCard.GetLevel() < 45)
                    {
                        SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.TroopRoleLimit4);
                        return;
                    }
                }
            }
        }
        else
        {
            return;
        }

        //移除所有
        if (nCommanderGuid != SYSCardSystem.INVALID_GUID)
        {
            Card kCommander = kEquipCard;
            kIdFilter.AddId(kCommander.GetCsvId());
            kTroopIDFilter.AddTroopID(kCommander.TroopID());
        }

        //无法移除自己，所以有替换对应槽的 id troopid 行为
        Card kXian = Singleton<SYSCardSystem>.Instance().FindOneCard(nXianGuid);
        if (kXian != null && eRole != ETroopRoles.TR_Forward)
        {
            kIdFilter.AddId(kXian.GetCsvId());
            kTroopIDFilter.AddTroopID(kXian.TroopID());
        }
        Card kJun = Singleton<SYSCardSystem>.Instance().FindOneCard(nJunGuid);
        if (kJun != null && eRole != ETroopRoles.TR_Counsellor)
        {
            kIdFilter.AddId(kJun.GetCsvId());
            kTroopIDFilter.AddTroopID(kJun.TroopID());
        }
        Card kFu = Singleton<SYSCardSystem>.Instance().FindOneCard(nFuGuid);
        if (kFu != null && eRole != ETroopRoles.TR_Assistant)
        {
            kIdFilter.AddId(kFu.GetCsvId());
            kTroopIDFilter.AddTroopID(kFu.TroopID());
        }
        Card kShi = Singleton<SYSCardSystem>.Instance().FindOneCard(nShiGuid);
        if (kShi != null && eRole != ETroopRoles.TR_Maid)
        {
            kIdFilter.AddId(kShi.GetCsvId());
            kTroopIDFilter.AddTroopID(kShi.TroopID());
        }

        // Only the maid list is narrowed further, keeping cards with gender value 1 and quality 3,
        // 4 or 5.
        if (eRole == ETroopRoles.TR_Maid)
        {
            //filter gender
            CardGenderFilter kGenderFilter = new CardGenderFilter();
            kGenderFilter.SetGender(1);//女性
            kFilterController.AddFilter(kGenderFilter);
            //add filter quality
            CardQualityFilter kQuailityFilter = new CardQualityFilter(CardQualityFilter.FILTER_TYPE.FT_KEEP);
            kQuailityFilter.AddQuality(3);
            kQuailityFilter.AddQuality(4);
            kQuailityFilter.AddQuality(5);
            kFilterController.AddFilter(kQuailityFilter);

        }



        //筛选中 -》 剔除掉带兵卡 剔除掉特定角色
        CardUsingFilter kUsingFilter = new CardUsingFilter(CardUsingFilter.USING_FILTER_TYPE.UFT_KEEP, true);
        kUsingFilter.AddUsingState(ECardUsingState.CUS_Free);
        kUsingFilter.AddUsingState(ECardUsingState.CUS_ResProduce);
        CardCommonFilter kCommonFilter = new CardCommonFilter(CardCommonFilter.COMMON_FILTER_TYPE.CFT_KEEP);
        kCommonFilter.AddCommon(0);


        kFilterController.AddFilter(kIdFilter);
        kFilterController.AddFilter(kTroopIDFilter);
        kFilterController.AddFilter(kCommonFilter);    //无任务卡
        kFilterController.AddFilter(kUsingFilter);  


        //筛选末 -》 排序
        CardSorter kCardSorter = new CardSorter();
        ESelectSortType eSortType = ESelectSortType.SST_None;
        
        ECardAbility dwCardAbility = ECardAbility.CA_None;
        // Each role sorts by its own ability, largest first, with the commander guid passed to the
        // comparer. A role outside the four leaves the sorter empty and the ability as CA_None.
        switch (eRole)
        {
                
            case ETroopRoles.TR_Forward:
                dwCardAbility = ECardAbility.CA_Wuli;
                {
                    CardAbilityComparer kComparer = new CardAbilityComparer(dwCardAbility, CardAbilityComparer.ABILITY_SORT_TYPE.ZST_BIG_IN_FRONT, m_nCommanderGuid);
                    kCardSorter.AddComparer(kComparer);
                }
               
                break;
            case ETroopRoles.TR_Counsellor:
                dwCardAbility = ECardAbility.CA_Zhili;
                {
                    CardAbilityComparer kComparer = new CardAbilityComparer(dwCardAbility, CardAbilityComparer.ABILITY_SORT_TYPE.ZST_BIG_IN_FRONT, m_nCommanderGuid);
                    kCardSorter.AddComparer(kComparer);
                }
                break;
            case ETroopRoles.TR_Assistant:
                dwCardAbility = ECardAbility.CA_Bingli;
                {
                    CardAbilityComparer kComparer = new CardAbilityComparer(dwCardAbility, CardAbilityComparer.ABILITY_SORT_TYPE.ZST_BIG_IN_FRONT, m_nCommanderGuid);
                    kCardSorter.AddComparer(kComparer);
                }
                break;
            case ETroopRoles.TR_Maid:
                dwCardAbility = ECardAbility.CA_Morale;               
                {
                    CardAbilityComparer kComparer = new CardAbilityComparer(dwCardAbility, CardAbilityComparer.ABILITY_SORT_TYPE.ZST_BIG_IN_FRONT, m_nCommanderGuid);
                    kCardSorter.AddComparer(kComparer);
                }
                break;
        }


        //生成结果列表
        CardListGenerator kGenerator = new CardListGenerator();
        kGenerator.SetFitlerController(kFilterController);
        kGenerator.SetSorter(kCardSorter);

        // The generator is not run here. It is handed to the select UI with single-select mode,
        // and the chosen guid comes back through OnCardSelectUIOK.
        GameObject rootSelect = Singleton<UIManager>.Instance().ShowSelectCardUI();

        if (rootSelect == null)
        {
            return;
        }

        UICardSelect rootSelectUI = rootSelect.GetComponent<UICardSelect>();

        // The OK and cancel handlers are added to the select UI's events each time this method
        // reaches this point.
        rootSelectUI.m_eventOnCardSelect += new OnListItemSelect(OnCardSelectUIOK);
        rootSelectUI.m_eventOnCardSelectCancel += new OnListItemSelectCancel(OnCardSelectUICancel);

        UICardSelect.UICardData kData = new UICardSelect.UICardData();
        kData.commonderid = m_nCommanderGuid;
        kData.eType = dwCardAbility;
        rootSelectUI.SetCommonderId(kData);
        rootSelectUI.SetParams(kGenerator, ESelectMode.SM_Single, eSortType, true, ConstString.UI_Budui_SuicongDesc);
    }

    
    /*
     Function:   卡选择后的回调函数
     Caller:     被选择界面(三个，武将换将，国，兵随从选择界面)
     */
    private void OnCardSelectUIOK(List<int> nCardList)
    {
        // An empty selection sends nothing.
        if (nCardList.Count < 1)
        {
            return;
        }

        // A selected id of 0 is sent only if the commander is found in a troop and that troop's
        // commander guid is not 0.
        if (nCardList[0] == 0)
        {
            int nTroopIndex = CommanderGuidToIndex(m_nCommanderGuid);
            if (nTroopIndex == -1)
            {
                return;
            }
            else
            {
                if (PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_Troops).troops[nTroopIndex].commandercardguid == 0)
                    return;
            }
        }
        ETroopRoles eRole = IndexToRole(m_nCurSelectIndex);

        // The troop index is looked up again here rather than reused from the check above.
        SYSBuduiSystem.SaveAndSend_TroopsRoleChanged(CommanderGuidToIndex(m_nCommanderGuid), eRole, nCardList[0]);
    }

    /*
     Function:   卡选择时点击cancle后的回调函数
     Caller:     被选择界面(三个，武将换将，国，兵随从选择界面)
     */
    private void OnCardSelectUICancel(List<int> kList)
    {

        return;
    }

    /// <summary>
    /// Decides whether the commander's quality and level unlock a role. A missing commander gives
    /// false. Quality 5 or more gives true for every role. Below that, the same 15, 25, 35 and 45
    /// level thresholds used in showCardSelectUI apply.
    /// </summary>
    private bool GetOpen(ETroopRoles eRole)
    {
        Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(m_nCommanderGuid);
        if (kCard == null)
        {
            return false;
        }
        if (kCard.Quality() < 5)
        {
            if (eRole == ETroopRoles.TR_Forward)
            {
                return kCard.GetLevel() >= 15;
            }
            else if (eRole == ETroopRoles.TR_Counsellor)
            {
                return kCard.GetLevel() >= 25;
            }
            else if (eRole == ETroopRoles.TR_Assistant)
            {
                return kCard.GetLevel() >= 35;
            }
            else if (eRole == ETroopRoles.TR_Maid)
            {
                return kCard.GetLevel() >= 45;
            }
        }
        else
        {
            return true;
        }

        // Reached only below quality 5 with a role outside the four, such as TR_None.
        return false;
    }
}
