/*
 * Drives the friends screen. Start builds a pool of 100 friend rows and the request panel. Each
 * frame, Update polls the player data store and rebuilds the friend list or the pending request
 * list whenever their dirty counters change. Rows report clicks through SetSelectFriend, which
 * records the player ID that the delete and gift buttons act on. OnReturn and OnTitleReturn share
 * the m_bClose flag, so backing out closes an open add or request panel before the whole screen.
 */
using UnityEngine;

public class UIFriend : MonoBehaviour {
    public GameObject m_kPanelMain;
    public GameObject m_kPanelAddFriend;
    public GameObject m_kPanelReqFriend;

    public GameObject m_kGirdBase;
    public GameObject m_kBtnFriendItem;

    public GameObject m_kBtnAddFriend;
    public GameObject m_kBtnGift;
    public GameObject m_kBtnDeleteFriend;
    public GameObject m_kBtnViewFriend;
    public GameObject m_kBtnReqFriend;
    public GameObject m_kBtnHelp;

    public GameObject m_kBtnAddFriendConfirm;
    public GameObject m_kBtnAddFriendInput;
    public UILabel m_kLabAddFriendInput;

    public UILabel m_kLabFriendValueText;
    public UILabel m_kLabSendJunLinText;

    public UILabel m_kLabMyFriendNum;
    public UILabel m_kLabMyFriendTroopName;
    public UILabel m_kLabFriendID;

    private UIPlayerCard m_kUIPlayerCard = null;

    public UIFriendSelectPanel m_kSelectPanel;
    public UIAddFriend_PlayerDetail m_kAddFriend_Detail;

    sanguoprotocol.FriendAesst kFriendAesst = null;
    /// <summary>
    /// Last seen dirty counters for the friend asset and the request list; Update refreshes a list
    /// only when the store's counter differs from these.
    /// </summary>
    int m_nDataDirtyflag = 0;
    int m_nReqDataDirtyflag = 0;
    /// <summary>
    /// Player ID picked by clicking a row; zero or less means nothing is picked, which delete and
    /// gift reject.
    /// </summary>
    int m_iSelectPlayerID = 0;
    /// <summary>
    /// Cleared by OnReturn when it only hides a sub-panel, so the next OnTitleReturn leaves the
    /// screen open once.
    /// </summary>
    bool m_bClose = true;
    readonly System.Collections.Generic.List<UIFriendBaseItem> m_kBaseList = new System.Collections.Generic.List<UIFriendBaseItem>();
    /// <summary>
    /// Size of the row pool built in Start; friends past this count get no row.
    /// </summary>
    readonly int Max_Friend_Count = 100;

    // Use this for initialization
    void Start() {
        m_kAddFriend_Detail.Init(false, true);
        UIEventListener.Get(this.m_kBtnAddFriend).onClick += OnBtnAddFriend;
        UIEventListener.Get(this.m_kBtnGift).onClick += OnBtnGift;
        UIEventListener.Get(this.m_kBtnDeleteFriend).onClick += OnBtnDelete;
        UIEventListener.Get(this.m_kBtnViewFriend).onClick += OnBtnViewTroops;
        UIEventListener.Get(this.m_kBtnReqFriend).onClick += OnBtnReqFriend;
        UIEventListener.Get(this.m_kBtnHelp).onClick += OnBtnHelp;
        UIEventListener.Get(this.m_kBtnAddFriendConfirm).onClick += OnBtnAddFriendConfirm;
        // The template is hidden so only the pooled clones appear in the grid.
        this.m_kBtnFriendItem.SetActive(false);
        
        // Rows are created once here and reused by refreshUI, which hides them all and refills the
        // first N.
        for(int i = 0; i < this.Max_Friend_Count; ++i)
        {
            var kTempObj = NGUITools.AddChild(m_kGirdBase.gameObject, m_kBtnFriendItem);
            this.m_kBaseList.Add(kTempObj.GetComponent<UIFriendBaseItem>());
        }

        Singleton<UIManager>.Instance().AddTitleToPanel(this.m_kPanelMain.transform.parent.gameObject, 0, false);
        this.m_kSelectPanel.Init();

        // Card for the player's own strongest troop card, placed and scaled inside the main panel.
        this.m_kUIPlayerCard = UICardFactory.GetUIPlayerCard();
        UIManager.AddChild(this.m_kPanelMain, this.m_kUIPlayerCard.gameObject);
        this.m_kUIPlayerCard.gameObject.transform.localPosition = new UnityEngine.Vector3(-277.29f, 37f, -2f);
        this.m_kUIPlayerCard.gameObject.transform.localScale = new UnityEngine.Vector3(0.58f, 0.58f, 1f);

        // The screen is drawn once from cached data, then fresh friend info for this player is
        // requested.
        this.refreshUI();
        Singleton<SYSFriendSystem>.Instance().ReqFriendInfo((int)PlayerData.Instance().GetPlayerID());
    }

    void Update()
    {
        int iDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_FriendAsset);
        if (m_nDataDirtyflag != iDirtyFlag)
        {
            m_nDataDirtyflag = iDirtyFlag;
            this.refreshUI();
        }

        iDirtyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_FriendReqList);
        if (m_nReqDataDirtyflag != iDirtyFlag)
        {
            m_nReqDataDirtyflag = iDirtyFlag;
            this.refreshReqUI();
        }
    }

    void refreshUI()
    {
        // A negative GUID hides the card and clears its caption.
        int iMaxZhanliGuiID = SYSBuduiSystem.GetMaxZhanliGuiIDInTroops();
        if (iMaxZhanliGuiID >= 0)
        {
            this.m_kUIPlayerCard.gameObject.SetActive(true);
            this.m_kUIPlayerCard.SetCardGuid(iMaxZhanliGuiID, true);
            Card kCard = Singleton<SYSCardSystem>.Instance().FindOneCard(iMaxZhanliGuiID);
            if (kCard != null)
            {
                // For CAH_America the card name goes on a new line after the caption; other
                // languages keep it on the same line.
                this.m_kLabMyFriendTroopName.text = Singleton<SdkInterface>.Instance().Data.Language != RegionLanguage.CAH_America ? "[fedc6f]" + ConstString.UI_FRIEND_MyFriendCard + "[-]" + kCard.Name() : "[fedc6f]" + ConstString.UI_FRIEND_MyFriendCard + "[-]\n" + kCard.Name();
            }
            // Skill lines are appended only when both the card and its skill row are found;
            // CAH_America shows just the skill name, others add its brief.
            var kSkillItem = kCard != null ? Singleton<SYSBattleSystem>.Instance().GetCSVSkill(kCard.FriendSkillId()) : null;
            if (kSkillItem != null)
            {
                this.m_kLabMyFriendTroopName.text += Singleton<SdkInterface>.Instance().Data.Language != RegionLanguage.CAH_America ? "\n[fedc6f]" + ConstString.FriendSkill + "[-]" + kSkillItem.strName + '\n' + kSkillItem.strBrife : "\n\n[fedc6f]" + ConstString.FriendSkill + ":[-]" + "\n" + kSkillItem.strName;
            }
        } else {
            this.m_kUIPlayerCard.gameObject.SetActive(false);
            this.m_kLabMyFriendTroopName.text = string.Empty;
        }
        // Hiding every row first keeps rows from a longer previous list from staying visible.
        for (int i = 0; i < this.m_kBaseList.Count; ++i)
        {
            this.m_kBaseList[i].gameObject.SetActive(false);
        }
        m_kLabMyFriendNum.text = string.Empty;
        var friendasset = PlayerData.Instance().GetDataObject<sanguoprotocol.FriendAesst>(DataTypeIndex.DTI_FriendAsset);
        if (friendasset == null)
        {
            return;
        }
        var count = 0;
        if (friendasset.kFriendAesst != null)
        {
            count = friendasset.kFriendAesst.Count;
        }
        // Shows the friend count against the limit; a null friend list counts as zero.
        var tempString = string.Format(ConstString.FriendCount, count, friendasset.iFriendLimit);
        m_kLabMyFriendNum.text = tempString;
        m_kLabFriendValueText.text = friendasset.iFriendValue.ToString();
        // Integer division: a friend value of 157 shows 15.
        m_kLabSendJunLinText.text = (friendasset.iFriendValue / 10).ToString();
        m_kLabFriendID.text = ConstString.UI_FRIEND_YouFriendID +" "+ GetMyFriendID().ToString();
        if (friendasset == null || friendasset.kFriendAesst == null)
        {
            return;
        }
        System.Collections.Generic.List<sanguoprotocol.FriendData> kFriendList = new System.Collections.Generic.List<sanguoprotocol.FriendData>();
        // Online friends (bOnLine 1) come before offline ones (bOnLine 0), each group in stored
        // order; any other bOnLine value is left out. A offline, B online, C offline gives B, A,
        // C.
        foreach (sanguoprotocol.FriendData kData in friendasset.kFriendAesst)
        {
            if (kData.bOnLine == 1)
            {
                kFriendList.Add(kData);
            }
        }
        foreach (sanguoprotocol.FriendData kData in friendasset.kFriendAesst)
        {
            if (kData.bOnLine == 0)
            {
                kFriendList.Add(kData);
            }
        }

        // Each row is told its index so SetSelectFriend can match it when highlighting.
        for (int i = 0; i < kFriendList.Count && i < Max_Friend_Count; ++i)
        {
            if (kFriendList[i] == null)
            {
                break;
            }
            this.m_kBaseList[i].Init(this, i);
            this.m_kBaseList[i].SetData(kFriendList[i]);
        }

        UIGrid grid = m_kGirdBase.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.repositionNow = true;
        }
    }

    void refreshReqUI()
    {
        // Reset hides every request row and clears the panel's selection before refilling.
        this.m_kSelectPanel.Reset();
        var tempReqList = PlayerData.Instance().GetDataObject<sanguoprotocol.FriendReqList>(DataTypeIndex.DTI_FriendReqList);
        // With no request list, the prompt on the request button is turned off; otherwise it is
        // turned on, even for an empty list.
        if (tempReqList == null || tempReqList.kFriendReqList == null)
        {
            UIPromptManager.BindPrompt(this.m_kBtnReqFriend, false);
            return;
        }
        UIPromptManager.BindPrompt(this.m_kBtnReqFriend, true);
        int iCount = tempReqList.kFriendReqList.Count;
        for (int i = 0; i < iCount; ++i)
        {
            if (tempReqList.kFriendReqList[i] == null)
            {
                continue;
            }
            this.m_kSelectPanel.AddItem(tempReqList.kFriendReqList[i]);
        }

        if (this.m_kSelectPanel.m_kGirdBase == null)
        {
            return;
        }
        UIGrid grid = this.m_kSelectPanel.m_kGirdBase.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.repositionNow = true;
        }
    }

    /// <summary>
    /// Closes the screen unless OnReturn just hid a sub-panel, and re-arms m_bClose either way.
    /// </summary>
    void OnTitleReturn()
    {
        if (m_bClose)
        {
            Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_FRIEND);
        }
        this.m_bClose = true;
    }

    /// <summary>
    /// Adds the avatar ID times 100000000 to the player ID: player 12345 with avatar 3 gives
    /// 300012345.
    /// </summary>
    uint GetMyFriendID()
    {
        uint iConfuseValue = PlayerData.Instance().GetPlayerID();
        uint iAvatarFactor = (uint)(PlayerData.Instance().GetCharAvatarID() * 100000000);
        return iConfuseValue + iAvatarFactor;
    }

    void OnBtnAddFriend(GameObject go)
    {
        this.m_kPanelAddFriend.SetActive(!this.m_kPanelAddFriend.activeSelf);
    }

    void OnBtnDelete(GameObject go)
    {
        if (this.m_iSelectPlayerID <= 0)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Friend_SelectOneFriend);
            return;
        }

        string strInfo = string.Format(ConstString.UI_Friend_DelFriend);
        // The delete request is sent only when the confirm box fires OnSendDelFriendReq; cancel
        // just closes the box.
        GameObject go1 = Singleton<UIManager>.Instance().ShowConfirmAskUI(strInfo);
        go1.GetComponent<UIMessageBoxConfirm>().m_eventOnConfirm += this.OnSendDelFriendReq;
        go1.GetComponent<UIMessageBoxConfirm>().m_eventOnCancel += this.OnCloseAskUI;
    }

    void OnSendDelFriendReq()
    {
        // Uses whichever player ID is selected at the moment the confirm fires.
        Singleton<SYSFriendSystem>.Instance().ReqDeleteFriend(this.m_iSelectPlayerID);
    }

    void OnCloseAskUI()
    {
        Singleton<UIManager>.Instance().OnCloseConfirmAskUI();
    }

    void OnBtnGift(GameObject go)
    {
        if (this.m_iSelectPlayerID <= 0)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Friend_SelectOneFriend);
            return;
        }

        var friendasset = PlayerData.Instance().GetDataObject<sanguoprotocol.FriendAesst>(DataTypeIndex.DTI_FriendAsset);
        if (friendasset == null)
        {
            return;
        }
        // Gifting needs a friend value of at least 150; below that a notice is shown and no
        // request is sent.
        if (friendasset.iFriendValue < 150)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Friend_NoFriendValue);
            return;
        }

        if (this.m_iSelectPlayerID > 0)
        {
            Singleton<SYSFriendSystem>.Instance().ReqGiveJunLin(this.m_iSelectPlayerID);
        }
    }

    void OnBtnViewTroops(GameObject go)
    {
    }

    void OnBtnReqFriend(GameObject go)
    {
        this.m_kLabAddFriendInput.text = string.Empty;
        this.m_kPanelReqFriend.SetActive(!this.m_kPanelReqFriend.activeSelf);
    }

    void OnBtnAddFriendConfirm(GameObject go)
    {
        // Only a non-empty input that parses to a positive int sends an add request; the add panel
        // is toggled in every case.
        if (this.m_kLabAddFriendInput != null && this.m_kLabAddFriendInput.text != string.Empty)
        {
            int iFriendID;
            if (int.TryParse(this.m_kLabAddFriendInput.text, out iFriendID) && iFriendID > 0)
            {
                Singleton<SYSFriendSystem>.Instance().ReqAddByFriendID(iFriendID);
            }
        }

        this.m_kPanelAddFriend.SetActive(!this.m_kPanelAddFriend.activeSelf);
    }

    void OnBtnHelp(GameObject go)
    {
        Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_Friend);
    }

    /// <summary>
    /// Highlights only the row whose index matches, then stores the player ID and shows that
    /// player's details.
    /// </summary>
    public void SetSelectFriend(int iPlayerID, int iIndex)
    {
        for (int i = 0; i < this.Max_Friend_Count; ++i)
        {
            if (this.m_kBaseList[i] != null)
            {
                this.m_kBaseList[i].SetSelectData(iIndex == i);
            }
        }
        this.m_iSelectPlayerID = iPlayerID;
        this.m_kAddFriend_Detail.Setdata(this.m_iSelectPlayerID, true);
    }

    /// <summary>
    /// Back hides the add panel first, then the request panel, clearing m_bClose each time; only
    /// when both are hidden does it close the screen and restart the city music.
    /// </summary>
    void OnReturn()
    {
        if (this.m_kPanelAddFriend.activeSelf)
        {
            this.m_kPanelAddFriend.SetActive(false);
            this.m_bClose = false;
            return;
        }
        if (this.m_kPanelReqFriend.activeSelf)
        {
            this.m_kPanelReqFriend.SetActive(false);
            this.m_bClose = false;
            return;
        }

        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_FRIEND);

        AudioPlayer.Instance().Play(AUDIO_TYPE.AT_SCENE_BGM, "cityBG/city01", true, 1f, null);
    }
}
