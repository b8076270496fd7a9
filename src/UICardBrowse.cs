/*
 * Lists the player's cards in rows of four inside a scrolling grid, opens a card's operation
 * screen on click, and has a decompose mode where selected cards are broken down for rewards.
 * Awake wires the buttons and message listeners, and OnDestroy removes the same listeners. Each
 * frame, Update compares dirty flags from SYSCardSystem and PlayerData and rebuilds through
 * refBrowseUI when cards change or all four filter lists have been set. In other frames,
 * ReCalcResouces finds the row nearest the view, and ReLoadCard loads the rows around it and
 * releases the rows that left. The selection is kept in the static UISelectItemCard list, which
 * the row items share, while gold and diamond selection counts arrive as messages.
 */
using UnityEngine;
using System.Collections.Generic;
using sanguoprotocol;
using System;

public class UICardBrowse : MonoBehaviour
{
    const int CARD_DEC_PROMPT_QUALITY = 3;		// 卡牌分解提示品质
    const int CARD_SELECT_COUNT = 5;		// 卡牌单次提示选择张数
    /// <summary>
    /// Sets how many rows refBrowseUI builds and each card's slot within its row; for example, 10
    /// cards give 3 rows, and the last row holds 2 cards.
    /// </summary>
    const int CARD_COUNT_PER_ROW = 4;		// 每行放卡牌个数
    const int FILTER_TYPE_COUNT = 3;		// 每个筛选类型对应的元素数

    /// <summary>
    /// SYSCardSystem's dirty flag as last seen; Update rebuilds the list whenever the live flag
    /// differs from this copy.
    /// </summary>
    private int m_nCardDirtyFlag = 0;
    public GameObject m_kAnchor;
    public UIGrid m_kGrid;
    public SpringPanel m_kSpringPanel;
    public UIPanel m_kDragPanel;
    public GameObject m_kItemSeed;
    /// <summary>
    /// Set to the row clone named Item0 on each rebuild.
    /// </summary>
    GameObject m_kItem0 = null;
    public UILabel m_kCorrect;
    public UILabel m_kLabTechDesc;

    EBrowseState m_eBrowseState;			// 卡牌浏览状态
    /// <summary>
    /// Recorded by onCardClick and read by onCardCompose and OnMessageConfirm as the single card to
    /// decompose.
    /// </summary>
    private int m_curSelectCardGUID = 0;

    public UnityEngine.GameObject m_kBuduiBtn;
    public UnityEngine.GameObject m_kDecomposeBtn;
    public UnityEngine.GameObject m_kDecConfirmBtn;
    public UnityEngine.GameObject m_kDecCancelBtn;
    public UnityEngine.GameObject m_kBtnFilter;
    public UnityEngine.GameObject m_kFilterPanel;
    public UnityEngine.GameObject m_kBtnCheckAllCard;
    public UnityEngine.GameObject m_kDefaultObj;
    public UnityEngine.GameObject m_kDecomposeObj;
    public UILabel m_kDecomposeDesc;
    public UILabel m_kGetSoul;
    public UILabel m_kGetBlood;

    /// <summary>
    /// Rows are named Item plus their row index, so ReLoadCard can find a row by index with
    /// FindChild.
    /// </summary>
    private string strItem = "Item";
    private string strItem0 = "Item0";

    public UnityEngine.GameObject kTitle;
    /// <summary>
    /// Looked up relative to this object by GuideAdvance to reach the first row.
    /// </summary>
    private string strItemPath = "Camera/Anchor/Window Root/Panel_Drag/UIGrid/Item0";

    /// <summary>
    /// Counts of selected gold and diamond cards, changed only through the four message handlers;
    /// they shape the confirm text and are reset after a request or a cancel.
    /// </summary>
    private int mGoldNum = 0;
    private int mDiamondNum = 0;

    public GameObject m_kBtnSelectAll;
    public GameObject m_kBtnSelectCancel;

    private List<int> m_CurCardList = new List<int>();		// 当前所拥有的卡牌guid列表
    /// <summary>
    /// Replaced by a new generator on every rebuild.
    /// </summary>
    private CardListGenerator m_kCardListGenerator = new CardListGenerator();
    /// <summary>
    /// Each filter setter replaces its list and raises the matching flag below; Update rebuilds
    /// only when all four flags are set.
    /// </summary>
    private List<int> m_nQualityFilterList = new List<int>();
    private List<int> m_nMilitypeFilterList = new List<int>();
    private List<int> m_nAdvancedFilterList = new List<int>();
    private List<int> m_nCommonFilterList = new List<int>();
    private bool bQualityFlag = false;
    private bool bMilitypeFlag = false;
    private bool bAdvanceFlag = false;
    private bool bCommonFlag = false;
    /// <summary>
    /// True between OnDecompose and OnDecCancel; after a rebuild it decides whether the select-all
    /// button appears.
    /// </summary>
    private bool bDecomposeMode = false;

    /// <summary>
    /// Vertical spacing between rows; it places row i at -315*i and turns the scroll offset into a
    /// row index.
    /// </summary>
    private static float CellHeight = 315;

    /// <summary>
    /// Both indices start at -10, so on the first reload the release loop covers rows -11 to -9,
    /// which the bounds check skips entirely.
    /// </summary>
    int m_nLoadedIndex = -10;
    int m_nLastLoadedIndex = -10;
    /// <summary>
    /// PlayerData's limit dirty flag as last seen; a change re-evaluates which buttons are enabled.
    /// </summary>
    int m_nLimitDirtyflag = 0;

    void Awake()
    {
        // Without a title UI the method returns here, so no buttons or message listeners get
        // wired.
        kTitle = UIManager.GetTitleUI();

        if (kTitle == null)
        {
            return;
        }

        UIManager.AddChild(m_kAnchor, kTitle);

        kTitle.transform.localPosition = new Vector3(0, 285.2761f, -25);

        // Drops any rows the grid already holds, so only rows built by refBrowseUI are present.
        m_kGrid.gameObject.transform.DetachChildren();

        m_kSpringPanel.target.y = -39.75973f;
        m_kSpringPanel.enabled = true;

        UIEventListener.Get(m_kBuduiBtn).onClick += OnBuduiClick;
        UIEventListener.Get(m_kDecomposeBtn).onClick += OnDecompose;
        UIEventListener.Get(m_kDecConfirmBtn).onClick += OnDecConfirm;
        UIEventListener.Get(m_kDecCancelBtn).onClick += OnDecCancel;
        UIEventListener.Get(m_kBtnFilter).onClick += OnShowFilter;
        UIEventListener.Get(m_kBtnSelectAll).onClick += OnSelectAll;
        UIEventListener.Get(m_kBtnSelectCancel).onClick += OnSelectCancel;

        // These five listeners must match the RemoveListener calls in OnDestroy.
        MessageHelper.AddListener(MessageName.MN_CardSelectChange, OnSelectChange);
        MessageHelper.AddListener(MessageName.MN_AddSelectedGoldCardNum, AddSelectedGoldCardNum);
        MessageHelper.AddListener(MessageName.MN_AddSelectedDiamondCardNum, AddSelectedDiamondCardNum);
        MessageHelper.AddListener(MessageName.MN_RemoveSelectedGoldCardNum, RemoveSelectedGoldCardNum);
        MessageHelper.AddListener(MessageName.MN_RemoveSelectedDiamondCardNum, RemoveSelectedDiamondCardNum);

        setBrowseState(EBrowseState.BS_Default);

        updateBtnActive();

        m_kBtnSelectAll.SetActive(false);
        m_kBtnSelectCancel.SetActive(false);

        Vector3 kTempPos;
        // When IsKakao is true, the confirm and cancel buttons swap positions.
        if (CSVUtility.IsKakao())
        {
            kTempPos = m_kDecConfirmBtn.transform.localPosition;
            m_kDecConfirmBtn.transform.localPosition = m_kDecCancelBtn.transform.localPosition;
            m_kDecCancelBtn.transform.localPosition = kTempPos;
        }
        // 红点检测
        int nRCardCount = Singleton<SYSCardSystem>.Instance().GetAllRichCardGuid().Count;
        // Shows the prompt mark on the decompose button while any rich card guid exists;
        // refBrowseUI repeats this after each rebuild.
        UIPromptManager.BindPrompt(m_kDecomposeBtn, nRCardCount > 0);
    }

    void OnSelectCancel(GameObject go)
    {
        // Clears the shared selection, then hands the visible list to OnCheckSelect so the rows
        // match the empty selection.
        m_kBtnSelectAll.SetActive(true);
        m_kBtnSelectCancel.SetActive(false);
        UISelectItemCard.ClearSelected();
        UISelectItemCard.OnCheckSelect(m_CurCardList);
    }

    void OnSelectAll(GameObject go)
    {
        m_kBtnSelectAll.SetActive(false);
        m_kBtnSelectCancel.SetActive(true);
        // Clearing first keeps AddRange from adding a guid that was already selected a second
        // time.
        UISelectItemCard.ClearSelected();
        UISelectItemCard.GetSelectedList().AddRange(m_CurCardList);
        UISelectItemCard.OnCheckSelect(m_CurCardList);
    }

    // 打开筛选界面
    void OnShowFilter(UnityEngine.GameObject kGo)
    {
        m_kFilterPanel.SetActive(true);
        ResourceMgr.ReplayAnimatioinForwards(m_kFilterPanel.gameObject);
    }

    // 设置卡牌品质筛选列表
    void SetQualityFilterList(List<int> kList)
    {
        // Keeps the caller's list object itself, not a copy.
        m_nQualityFilterList = kList;
        bQualityFlag = true;
    }

    // 设置兵种筛选列表
    void SetMiliTypeFilterList(List<int> kList)
    {
        m_nMilitypeFilterList = kList;
        bMilitypeFlag = true;
    }

    // 设置进化等级筛选列表
    void SetAdvLevelFilterList(List<int> kList)
    {
        m_nAdvancedFilterList = kList;
        bAdvanceFlag = true;
    }

    // 排除宠物
    void SetCommonFilterList(List<int> kList)
    {
        m_nCommonFilterList = kList;
        bCommonFlag = true;
    }

    void updateBtnActive()
    {
        // Shows each button only while SYSInfoSystem reports its feature as opened; Update calls
        // this again when the limit data changes.
        m_kBuduiBtn.SetActive(SYSInfoSystem.Instance().IsOpened(1));
        m_kDecomposeBtn.SetActive(SYSInfoSystem.Instance().IsOpened(7));
    }
    void OnDestroy()
    {
        // The selection list is static, so clearing it here means the next screen starts with
        // nothing selected.
        UISelectItemCard.ClearSelected();

        MessageHelper.RemoveListener(MessageName.MN_CardSelectChange, OnSelectChange);
        MessageHelper.RemoveListener(MessageName.MN_AddSelectedGoldCardNum, AddSelectedGoldCardNum);
        MessageHelper.RemoveListener(MessageName.MN_AddSelectedDiamondCardNum, AddSelectedDiamondCardNum);
        MessageHelper.RemoveListener(MessageName.MN_RemoveSelectedGoldCardNum, RemoveSelectedGoldCardNum);
        MessageHelper.RemoveListener(MessageName.MN_RemoveSelectedDiamondCardNum, RemoveSelectedDiamondCardNum);

        UIBrowseCardSeed.Reset();
    }

    void OnTitleReturn()
    {
        Singleton<UIManager>.Instance().CloseCardBrowseUI();
    }

    void OnBuduiClick(GameObject kGo)
    {
        UIBudui kUIBudui = Singleton<UIManager>.Instance().ShowBuduiUI().GetComponent<UIBudui>();
        kUIBudui.Init(0);
    }

    public void OnDecompose(GameObject kGo)
    {
        // The state must change before refBrowseUI, which reads it to add the free-card filter and
        // the decompose sorter.
        bDecomposeMode = true;
        setBrowseState(EBrowseState.BS_Decompose);
        // Fills the description and reward labels for the current selection before the list is
        // rebuilt.
        OnSelectChange();
        refBrowseUI();
        kTitle.GetComponent<UITitle>().SetTitleType(cs_confirm_window_type.CONFIRM_WINDOW_DECOMPOSE_CARD);
    }

    public void OnDecConfirm(GameObject kGo)
    {
        // An empty selection produces only a notice, and no confirm window.
        List<int> selectList = UISelectItemCard.GetSelectedList();
        if (selectList.Count > 0)
        {
            string goldStr = string.Empty;
            string diamondStr = string.Empty;
            string str = string.Empty;

            // Japanese joins the gold and diamond parts with no separator; other languages put ",
            // " after each part, so 2 gold cards alone give the gold text followed by ", ".
            if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.Japanese)
            {
                if (mGoldNum > 0)
                {
                    goldStr = string.Format(ConstString.UI_Card_SelectGold, mGoldNum);
                    str += goldStr;
                }

                if (mDiamondNum > 0)
                {
                    diamondStr = string.Format(ConstString.UI_Card_SelectDiamond, mDiamondNum);
                    str += diamondStr;
                }
            }
            else
            {
                if (mGoldNum > 0)
                {
                    goldStr = string.Format(ConstString.UI_Card_SelectGold, mGoldNum);
                    str = str + goldStr + ", ";
                }

                if (mDiamondNum > 0)
                {
                    diamondStr = string.Format(ConstString.UI_Card_SelectDiamond, mDiamondNum);
                    str = str + diamondStr + ", ";
                }
            }

            UnityEngine.GameObject askUI;
            // When no gold or diamond cards are selected, the window shows only the plain
            // decompose check text.
            if (mGoldNum == 0 && mDiamondNum == 0)
            {
                askUI = Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.UI_Card_DecomposeCheck);
            }
            else
            {
                askUI = Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.UI_Card_YouSelect + str + ConstString.UI_Card_DecomposeCheck);
            }

            // Confirming runs OnSendRequest, and cancelling closes the window through
            // OnCloseAskUI.
            askUI.GetComponent<UIMessageBoxConfirm>().m_eventOnConfirm += OnSendRequest;
            askUI.GetComponent<UIMessageBoxConfirm>().m_eventOnCancel += OnCloseAskUI;
        }
        else
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.PleaseSelectCardFirst);
        }
    }

    void OnSendRequest()
    {
        List<int> selectList = UISelectItemCard.GetSelectedList();
        // Shows the wait screen before the decompose request for every selected guid is sent.
        Singleton<SYSMsgWaitSystem>.Instance().DisableScreenWaitForGameEvent(7, 0f, 5f, 0, 1);
        Singleton<SYSCardSystem>.Instance().Decompose(selectList);
        {
            AudioPlayer.Instance().Play(AUDIO_TYPE.AT_CARD,"CardAudio/CardDecompose",false,1.0f,null);
        }

        // The list is not rebuilt here; Update rebuilds it when SYSCardSystem's dirty flag
        // changes.
        UISelectItemCard.ClearSelected();

        mGoldNum = 0;
        mDiamondNum = 0;
    }

    void OnCloseAskUI()
    {
        Singleton<UIManager>.Instance().OnCloseConfirmAskUI();
    }

    void OnDecCancel(GameObject kGo)
    {
        // Leaving decompose mode resets the counts and the selection, then rebuilds the list
        // without the free-card filter and with the default sort.
        bDecomposeMode = false;

        mGoldNum = 0;
        mDiamondNum = 0;

        setBrowseState(EBrowseState.BS_Default);
        UISelectItemCard.ClearSelected();
        refBrowseUI();
        kTitle.GetComponent<UITitle>().SetTitleType(cs_confirm_window_type.CONFIRM_WINDOW_CARD_BROWSE);
    }

    void Update()
    {
        // Rebuilds once all four filter setters have run, then lowers their flags; the selection
        // is cleared because the filtered list may no longer hold the selected cards.
        if (bQualityFlag && bMilitypeFlag && bAdvanceFlag && bCommonFlag)
        {
            // 进入筛选模式后清除已选
            UISelectItemCard.ClearSelected();
            refBrowseUI();

            bQualityFlag = false;
            bMilitypeFlag = false;
            bAdvanceFlag = false;
            bCommonFlag = false;
        }

        // Re-evaluates which buttons are enabled whenever the player's limit data changes.
        if (m_nLimitDirtyflag != PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Limit))
        {
            updateBtnActive();
            m_nLimitDirtyflag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_Limit);
        }

        // A card change recomputes the reward labels and rebuilds the list; rebuilding already
        // loads the rows near the top, so the visible-row check waits for a frame with no change.
        if (m_nCardDirtyFlag != Singleton<SYSCardSystem>.Instance().GetDirtyFlag())
        {
            m_nCardDirtyFlag = Singleton<SYSCardSystem>.Instance().GetDirtyFlag();

            OnSelectChange();
            refBrowseUI();
        }
        else
        {
            ReCalcResouces();
        }
    }

    void ReCalcResouces()
    {
        // Rounds the grid's offset from the clip center to the nearest row; for example, an offset
        // of 630 divided by 315 gives row 2.
        m_nLoadedIndex = Mathf.RoundToInt((m_kGrid.transform.localPosition.y - m_kDragPanel.clipRange.y) / UICardBrowse.CellHeight);
        if (m_nLastLoadedIndex != m_nLoadedIndex)
        {
            ReLoadCard();
            m_nLastLoadedIndex = m_nLoadedIndex;
        }
    }

    void ReLoadCard()
    {
        List<int> loadedList = new List<int>();

        // Loads the centered row and one row on each side, within bounds; a centered index of 2
        // loads rows 1, 2 and 3.
        for (int i = m_nLoadedIndex - 1; i <= m_nLoadedIndex + 1; ++i)
        {
            if (i >= 0 && i < m_kGrid.transform.childCount)
            {
                loadedList.Add(i);

                Transform tempTransform = m_kGrid.transform.FindChild(strItem + i);

                if (tempTransform != null)
                {
                    tempTransform.gameObject.GetComponent<UIBrowseCardSeed>().Load();
                }
            }
        }

        // Releases rows from the previous window that are not in the new one; moving from 2 to 3
        // releases only row 1.
        for (int i = m_nLastLoadedIndex - 1; i <= m_nLastLoadedIndex + 1; ++i)
        {
            if (i >= 0 && i < m_kGrid.transform.childCount)
            {
                if (loadedList.Contains(i))
                    continue;

                Transform tempTransform = m_kGrid.transform.FindChild(strItem + i);

                if (tempTransform != null)
                {
                    tempTransform.gameObject.GetComponent<UIBrowseCardSeed>().Release();
                }
            }
        }
    }

    // 设置卡牌浏览状态
    void setBrowseState(EBrowseState eBrowseState)
    {
        m_eBrowseState = eBrowseState;
        // Only one of the two button groups is visible at a time, matching the state.
        m_kDefaultObj.SetActive(m_eBrowseState == EBrowseState.BS_Default);
        m_kDecomposeObj.SetActive(m_eBrowseState == EBrowseState.BS_Decompose);
    }

    // 刷新卡牌浏览信息
    void refBrowseUI()
    {
        // The filter is built fresh from the four stored lists on every rebuild.
        CardFilterController filterController = new CardFilterController();
        filterController.AddQualityFilter(m_nQualityFilterList);

        filterController.AddMiliTypeFilter(m_nMilitypeFilterList);

        filterController.AddAdvFilter(m_nAdvancedFilterList);

        filterController.AddCommonFilter(m_nCommonFilterList);

        // In decompose mode only free cards are kept, so cards in use can't be selected for
        // breakdown.
        if (m_eBrowseState == EBrowseState.BS_Decompose)
        {
            CardUsingFilter usingFilter = new CardUsingFilter(CardUsingFilter.USING_FILTER_TYPE.UFT_KEEP, false);
            usingFilter.AddUsingState(ECardUsingState.CUS_Free);
            filterController.AddFilter(usingFilter);
        }

        // add sorter
        CardSorter sorter = new CardSorter();
        // Default order adds the comparers as using state ascending, quality descending, zhanli
        // descending, then id ascending.
        if (m_eBrowseState == EBrowseState.BS_Default)
        {
            CardUsingStateComparer usingSorter = new CardUsingStateComparer(CardUsingStateComparer.USING_SORT_TYPE.UST_SML_IN_FRONT);
            CardQualityComparer qualitySorter = new CardQualityComparer(CardQualityComparer.QUALITY_SORT_TYPE.QST_BIG_IN_FRONT);
			CardAbilityComparer zhanliSorter = new CardAbilityComparer(ECardAbility.CA_Zhanli, CardAbilityComparer.ABILITY_SORT_TYPE.ZST_BIG_IN_FRONT, 0);
            CardIdComparer idSorter = new CardIdComparer(CardIdComparer.ID_SORT_TYPE.IST_SML_IN_FRONT);
            sorter.AddComparer(usingSorter);
            sorter.AddComparer(qualitySorter);
            sorter.AddComparer(zhanliSorter);
            sorter.AddComparer(idSorter);
        }
        else if (m_eBrowseState == EBrowseState.BS_Decompose)
        {
            sorter.AddDecomposeSorter();
        }

        m_kCardListGenerator = new CardListGenerator();
        m_kCardListGenerator.SetFitlerController(filterController);
        m_kCardListGenerator.SetSorter(sorter);
        // Gen fills the list by reference, so it is cleared first to avoid appending to the old
        // contents.
        m_CurCardList.Clear();
        m_kCardListGenerator.Gen(ref m_CurCardList);

        // Old rows are removed before the new ones are added under the same names.
        ClearItem();

        int rowCount = 0;

        // Rounds the row count up: 10 cards give (10-2)/4+1 = 3 rows, 8 cards give 2 rows, and 0
        // cards give no rows.
        if ((m_CurCardList.Count % CARD_COUNT_PER_ROW) == 0)
        {
            rowCount = m_CurCardList.Count / CARD_COUNT_PER_ROW;
        }
        else
        {
            rowCount = (m_CurCardList.Count - m_CurCardList.Count % CARD_COUNT_PER_ROW) / CARD_COUNT_PER_ROW + 1;
        }

        for (int i = 0; i < rowCount; i++)
        {
            // Each row is a clone of the seed, named Item plus its index so ReLoadCard can find
            // it.
            GameObject tempClone = NGUITools.AddChild(m_kGrid.gameObject, m_kItemSeed);


            tempClone.GetComponent<UIBrowseCardSeed>().SetParent(this);
            tempClone.name = strItem + i;
            if (tempClone.name == strItem0)
            {
                m_kItem0 = tempClone;
            }

            tempClone.transform.localPosition = new Vector3(0, -CellHeight * i, tempClone.transform.localPosition.z);

            // j runs over this row's slice of the list and stops at the end of the list, so the
            // last row may hold fewer slots.
            for (int j = i * CARD_COUNT_PER_ROW; j < i * CARD_COUNT_PER_ROW + CARD_COUNT_PER_ROW && j < m_CurCardList.Count; j++)
            {
                tempClone.GetComponent<UIBrowseCardSeed>().SetGuid(j - i * CARD_COUNT_PER_ROW, m_CurCardList[j]);
                // In decompose mode each card gets a check state; otherwise the check is turned
                // off.
                tempClone.GetComponent<UIBrowseCardSeed>().SetCheck(m_eBrowseState == EBrowseState.BS_Decompose);
            }
        }
        int curCardCount = m_CurCardList.Count;
        int allCardCount = Singleton<SYSCardSystem>.Instance().GetAllCardGuid().Count;

        // Shows how many cards pass the filters against how many cards are owned in total.
        m_kCorrect.text = curCardCount + "/" + allCardCount;

        // Scrolls back to the top, then loads rows 0 and 1 around the reset index.
        RePositionToTop();

        m_nLoadedIndex = 0;
        ReLoadCard();

        // Select-all appears only in decompose mode and only when there is at least one card to
        // select.
        if (bDecomposeMode && m_CurCardList.Count > 0)
        {
            m_kBtnSelectAll.SetActive(true);
            m_kBtnSelectCancel.SetActive(false);
        }
        else
        {
            m_kBtnSelectAll.SetActive(false);
            m_kBtnSelectCancel.SetActive(false);
        }

        // 红点检测
        int nRCardCount = Singleton<SYSCardSystem>.Instance().GetAllRichCardGuid().Count;
        UIPromptManager.BindPrompt(m_kDecomposeBtn, nRCardCount > 0);
    }

    void onCardSelectBtnClick(GameObject go)
    {
    }

    void RePositionToTop()
    {
        m_kSpringPanel.target.y = -61.33459f;
        m_kSpringPanel.enabled = true;
    }

    void onClose(GameObject kGo)
    {
        Singleton<UIManager>.Instance().CloseCardBrowseUI();
    }

    void onReturn(GameObject go)
    {
        Singleton<UIManager>.Instance().CloseCardBrowseUI();
    }

    void onCardCompose(GameObject go)
    {
        {
            Card card = Singleton<SYSCardSystem>.Instance().FindOneCard(m_curSelectCardGUID);
            // The quality text array is indexed by Quality()-1, so quality 1 reads the first
            // entry.
            UnityEngine.GameObject cardWin = Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.DecompositionOfTheCardIs + UTF8String.ms_arrCardQuality[card.Quality() - 1] + ConstString.AskConfirm);
            cardWin.GetComponent<UIMessageBoxConfirm>().m_eventOnConfirm += OnMessageConfirm;
            cardWin.GetComponent<UIMessageBoxConfirm>().m_eventOnCancel += OnMessageCancel;
        }
    }

    void OnMessageConfirm()
    {
        {
            // Sends a decompose request for the one recorded card directly over the network, then
            // rebuilds the list at once.
            CSCardDecompose kNetData = new CSCardDecompose();
            kNetData.cardguid = new List<int>();
            kNetData.cardguid.Add(m_curSelectCardGUID);
            Game.Instance().GetNetMsgSender().Send(kNetData, ProtocolType.CS_CARD_DECOMPOSE);
            refBrowseUI();
        }
    }

    void OnMessageCancel()
    {
    }

    // 清空所有Item
    void ClearItem()
    {
        // Destroy runs only at the end of the frame, so DetachChildren is needed to empty the grid
        // now; the new rows are then alone for childCount and FindChild.
        for (int i = 0; i < m_kGrid.gameObject.transform.childCount; i++)
        {
            Transform kTransform = m_kGrid.gameObject.transform.GetChild(i);
            Destroy(kTransform.gameObject);
        }
        m_kGrid.gameObject.transform.DetachChildren();
    }

    // 选卡回调函数
    public void onCardClick(int nGuid)
    {
        // Clicks are ignored in decompose mode, where a row toggles its own check state instead.
        if (m_eBrowseState == EBrowseState.BS_Decompose)
        {
            return;
        }

        Card oCard = Singleton<SYSCardSystem>.Instance().FindOneCard(nGuid);

        // Cards whose Common() value is non-zero do not open the operation screen.
        if (oCard.Common() != 0)
        {
            return;
        }

        GameObject uiGo = Singleton<UIManager>.Instance().ShowUI(FULLSCREENUI.UI_Card_Operation);

        if (uiGo == null)
        {
            return;
        }

        UICardOperation cardWin = uiGo.GetComponent<UICardOperation>();
        {
            if (cardWin == null)
            {
                return;
            }

            cardWin.SetData(nGuid);
            // The guid is recorded only after the operation window has been opened and given the
            // card.
            m_curSelectCardGUID = nGuid;
        }
    }

    void OnSelectChange()
    {
        // The description comes from the number of selected cards alone.
        m_kDecomposeDesc.text = UTF8String.GetDecomposeDesc(UISelectItemCard.GetSelectedList().Count);

        int soulNum = 0;
        int bloodNum = 0;
        foreach (var item in UISelectItemCard.GetSelectedList())
        {
            Card sCard = Singleton<SYSCardSystem>.Instance().FindOneCard(item);
            // Selected guids that no longer match a card are left out of both totals.
            if (sCard != null)
            {
                soulNum += Singleton<SYSCardSystem>.Instance().DecomposeCardSoul(item);
                bloodNum += Singleton<SYSCardSystem>.Instance().DecomposeBlood(item);
            }
        }

        // 计算公会科技对卡牌分解的附加数
        int addPercent = 0;
        SCGuildBaseInfo kInfo = Singleton<SYSGuild>.Instance().OnGetGuildBaseInfo();
        // Without a guild (id 0) there is no bonus and the tech label is blank.
        if (kInfo.guild_info.id == 0)
        {
            addPercent = 0;
            m_kLabTechDesc.text = string.Empty;
        }
        else
        {
            int nTechLevel = (int)kInfo.guild_info.level;

            CSVGuildTech.Item kItem = CSVGuildTech.Instance().GetItem(nTechLevel);
            addPercent = kItem.nCardDecPercentCount;
            m_kLabTechDesc.text = ConstString.UI_GuildTechName03 + " Lv " + nTechLevel + "( + " + addPercent + "%)";
            // Only soul gets the guild bonus, in integer math: 250 with 10% gives 275, and 255
            // with 10% gives 280 because 25.5 is truncated.
            soulNum = soulNum + (soulNum * addPercent) / 100;
        }

        m_kGetSoul.text = soulNum.ToString();
        m_kGetBlood.text = bloodNum.ToString();
    }

    /// <summary>
    /// The gold and diamond counters change only when the matching messages arrive.
    /// </summary>
    public void AddSelectedGoldCardNum()
    {
        mGoldNum++;
    }

    public void RemoveSelectedGoldCardNum()
    {
        mGoldNum--;
    }

    public void AddSelectedDiamondCardNum()
    {
        mDiamondNum++;
    }

    public void RemoveSelectedDiamondCardNum()
    {
        mDiamondNum--;
    }

    public void GuideAdvance(int step)
    {
        GameObject firstCard;

        switch (step)
        {
            case 1:
                // Only step 1 does anything: it finds the first row by path and logs an error if
                // the prefab lacks it.
                Transform firstTransform = gameObject.transform.Find(strItemPath);
                firstCard = firstTransform != null ? firstTransform.gameObject : null;
                if (firstCard == null)
                {
                    UnityEngine.Debug.LogError(gameObject.name + "/" + strItemPath + "is not found但   please check  construction of the prefab ");
                    return;
                }
                firstCard.GetComponent<UIBrowseCardSeed>().GuideAdvace();
                break;
            default:
                break;
        }
    }
}
