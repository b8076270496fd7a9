/*
 * Drives the guild member list panel. It requests the member list on start, then polls PlayerData
 * dirty flags each frame to rebuild rows, show a visit result, or reapply the list when the
 * matching flag moves. Rows are UIGuildMemberItem clones of a template under a grid. Clicking a
 * row calls back SetPlayerID and SetPlayerName, which hold the single current selection. The local
 * player's own title decides which of the five action buttons are shown and where they sit. Each
 * action button checks the selection and opens a confirm dialog, whose confirm handler sends the
 * request to SYSGuild using the stored selection and title change type.
 */
using UnityEngine;
using System;
using ProtoBuf;

public class UIGuildMember : MonoBehaviour
{
    // 2013/4/30 美术要求初始6个界面的初始成员数为1
    private const int DefaultMemberCount = 1;

    public GameObject m_kGrid = null;
    public GameObject m_kItem = null;

    /// <summary>
    /// Indexed by EButtonType values, so the inspector order must be Visit, Exile, Promote,
    /// Demotion, Abdicate.
    /// </summary>
    public GameObject[] m_kBtn = null;
    public GameObject m_kClose = null;

    public GameObject m_kPanelVisit = null;
    public UILabel m_kLabVisitDesc = null;

    public GameObject m_kHelp = null;
    public UIAddFriend_PlayerDetail m_kAddFriend_Detail = null;
    private enum EButtonType
    {
        EBT_Visit           =   0,
        EBT_Exile           =   1,
        EBT_Promote         =   2,
        EBT_Demotion        =   3,
        EBT_Abdicate        =   4,
    }
    /// <summary>
    /// Left-to-right x slots for the visible buttons; SetUIByPower hands them out in order, one
    /// slot per button.
    /// </summary>
    private float[] fPos_X = {-60f,44f,149f,255f,362f};
    /// <summary>
    /// Uid of the selected row; 0 means nothing is selected, which OnClickBtn rejects.
    /// </summary>
    private int m_nPlayerId = 0;
    private string strPlayerName = string.Empty;
    

    /// <summary>
    /// Flag values are captured when the component is created. Update reacts only when the live
    /// flag differs, so data already cached shows only after a later response bumps the flag.
    /// </summary>
    Int32 m_nSGuildMemberFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildMember);
    Int32 m_nSMemberInfoFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildMemberInfo);
    Int32 m_nSVisitFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildVisit);

    Int32 m_nSMasterFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildMemberChange);

    /// <summary>
    /// Title change type set by the promote, demote and abdicate buttons and read by their confirm
    /// handlers; it stays MAX until one of them is clicked.
    /// </summary>
    private EGuildChangeViceMasterTitleType m_eType = EGuildChangeViceMasterTitleType.MAX;
    private void Start()
    {
        // Prepares the player detail view that SetPlayerID later fills.
        m_kAddFriend_Detail.Init(true, true);
        
        SYSGuild kGuild = Singleton<SYSGuild>.Instance();
        // Sends the member request; the reply is picked up in Update through the DTI_GuildMember
        // flag, not here.
        kGuild.OnReqGuildMember();

        for (int i = 0; i < m_kBtn.Length; ++i)
        {
            UIEventListener kELBt = UIEventListener.Get(m_kBtn[i]);
            kELBt.onClick += OnClickBtn;
        }

        UIEventListener kElClose = UIEventListener.Get(m_kClose);
        kElClose.onClick += OnClose;

        UIEventListener kElHelp = UIEventListener.Get(m_kHelp);
        kElHelp.onClick += OnHelp;
    }

    private void Update()
    {
        Int32 sFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildMember);
        if (m_nSGuildMemberFlag != sFlag)
        {
            InitUI();
            m_nSGuildMemberFlag = sFlag;
            // Returning here defers the visit and member-change checks to the next frame;
            // RefreshUI has already run inside InitUI.
            return;
        }

        Int32 sVisitFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildVisit);
        if (m_nSVisitFlag != sVisitFlag)
        {
            ShowVisitTex();
            m_nSVisitFlag = sVisitFlag;
        }

        Int32 mFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildMemberChange);
        if (m_nSMasterFlag != mFlag)
        {
            // Redraws rows from the existing list without adding the clones InitUI creates.
            RefreshUI();
            m_nSMasterFlag = mFlag;
        }
    }

    private void InitUI()
    {
        // Each call appends DefaultMemberCount hidden clones of the template before binding;
        // RefreshUI adds any further rows the list needs.
        for (Int32 i = 0;i < DefaultMemberCount;i++)
        {
            GameObject kItem = NGUITools.AddChild(m_kGrid, m_kItem);
            kItem.SetActive(false);
        }
        // Hides the template itself so it never shows as an extra row.
        m_kItem.SetActive(false);
        RefreshUI();
    }

    private void RefreshUI()
    {
        // Hiding every row first means rows beyond the member count stay hidden, because only
        // SetParam reactivates a row.
        HideAllItem();
        SCReqGuildMemberList kMemberList = Singleton<SYSGuild>.Instance().GetGuildMember();
        // With no list yet, rows stay hidden and the current selection is kept.
        if (kMemberList == null || kMemberList.members == null)
            return;

        // If enough rows exist, only the first Count rows are bound. Otherwise the else branch
        // clones the shortfall and then binds all rows; for example, 3 rows and 5 members adds 2
        // and binds 5.
        if (m_kGrid.transform.childCount >= kMemberList.members.Count)
        {
            for (Int32 i = 0;i < kMemberList.members.Count;i++)
            {
                UIGuildMemberItem kItem =
                    m_kGrid.transform.GetChild(i).GetComponent<UIGuildMemberItem>();
                // A child without UIGuildMemberItem stops the refresh here, skipping the grid
                // reposition and selection reset below.
                if (kItem == null)
                    return;

                kItem.SetParam(kMemberList.members[i]);

                // The local player's own row decides which action buttons this panel offers.
                if (kMemberList.members[i].uid == PlayerData.Instance().GetPlayerID())
                    SetUIByPower((Int32)kMemberList.members[i].title);
            }
        }
        else
        {
            Int32 itemNum = m_kGrid.transform.childCount;
            for (Int32 i = 0;i < kMemberList.members.Count - itemNum;i++)
            {
                GameObject kItem = NGUITools.AddChild(m_kGrid, m_kItem);
                kItem.SetActive(false);
            }

            // After cloning, the child count equals the member count, so indexing members by child
            // index stays in range.
            for (Int32 i = 0;i < m_kGrid.transform.childCount;i++)
            {
                UIGuildMemberItem kItem =
                    m_kGrid.transform.GetChild(i).GetComponent<UIGuildMemberItem>();
                if (kItem == null)
                    return;

                kItem.SetParam(kMemberList.members[i]);

                if (kMemberList.members[i].uid == PlayerData.Instance().GetPlayerID())
                    SetUIByPower((Int32)kMemberList.members[i].title);
            }
        }

        m_kItem.SetActive(false);
        // Asks UIGrid to lay out the now-active rows again.
        m_kGrid.GetComponent<UIGrid>().repositionNow = true;

        // Clears the selection after each refresh, so the next action needs a row to be picked
        // again.
        m_nPlayerId = 0;
        strPlayerName = string.Empty;
    }
    
    /// <summary>
    /// Maps the local player's title, 0 to 2, to a button set; any other value leaves the buttons
    /// as they were.
    /// </summary>
    private void SetUIByPower(Int32 nType)
    {
        switch (nType)
        {
            case 0://0 普通成员 ： 查看，驱逐
                m_kBtn[(Int32)EButtonType.EBT_Visit].SetActive(true);
                m_kBtn[(Int32)EButtonType.EBT_Exile].SetActive(false);
                m_kBtn[(Int32)EButtonType.EBT_Promote].SetActive(false);
                m_kBtn[(Int32)EButtonType.EBT_Demotion].SetActive(false);
                m_kBtn[(Int32)EButtonType.EBT_Abdicate].SetActive(false);

                break;
            case 1://1 副军团长 ： 查看，驱逐，晋升
                m_kBtn[(Int32)EButtonType.EBT_Visit].SetActive(true);
                m_kBtn[(Int32)EButtonType.EBT_Exile].SetActive(true);
                m_kBtn[(Int32)EButtonType.EBT_Promote].SetActive(false);
                m_kBtn[(Int32)EButtonType.EBT_Demotion].SetActive(false);
                m_kBtn[(Int32)EButtonType.EBT_Abdicate].SetActive(false);

                break;
            case 2://2 军团长 ： 查看，驱逐，晋升，降级，禅让
                m_kBtn[(Int32)EButtonType.EBT_Visit].SetActive(true);
                m_kBtn[(Int32)EButtonType.EBT_Exile].SetActive(true);
                m_kBtn[(Int32)EButtonType.EBT_Promote].SetActive(true);
                m_kBtn[(Int32)EButtonType.EBT_Demotion].SetActive(true);
                m_kBtn[(Int32)EButtonType.EBT_Abdicate].SetActive(true);

                break;
        }

        // Packs the active buttons into the leftmost slots in index order; for example, title 1
        // leaves Visit at x -60 and Exile at x 44, both at y -195.
        Int32 nPosL = 0;
        for (Int32 i = 0; i < m_kBtn.Length; ++i)
        {
            if (m_kBtn[i].activeSelf == false)
                continue;

            m_kBtn[i].transform.localPosition = new Vector3(fPos_X[nPosL], -195f, -1f);
            nPosL += 1;
        }
    }

    private void OnClickBtn(GameObject kGo)
    {
        // Every action needs a picked row first.
        if (m_nPlayerId == 0)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Guild_PickFirst);
            return;
        }

        if (kGo == m_kBtn[(Int32)EButtonType.EBT_Visit])
        {
            // Self is detected by comparing both ids widened to Int64.
            if (m_nPlayerId == (Int64)PlayerData.Instance().GetPlayerID())
            {
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Guild_DontVisitYourSelf);
                return;
            }

            //给赠送军贡的人确认
            GameObject kMessageBox = Singleton<UIManager>.Instance().ShowConfirmAskUI(String.Format(ConstString.UI_Guild_MemberNotice01, strPlayerName));
            // Moves the dialog -1 on z from where ShowConfirmAskUI placed it, the same nudge every
            // popup in this panel gets.
            kMessageBox.gameObject.transform.localPosition = 
                kMessageBox.gameObject.transform.localPosition + new Vector3(0f, 0f, -1f);
            // Confirm handlers read m_nPlayerId when they run, not when the dialog opened, so a
            // RefreshUI in between changes the id they send.
            kMessageBox.GetComponent<UIMessageBoxConfirm>().m_eventOnConfirm += OnConfirmVisit;
            kMessageBox.GetComponent<UIMessageBoxConfirm>().m_eventOnCancel += OnCloseAskUI;
        }
        else if (kGo == m_kBtn[(Int32)EButtonType.EBT_Exile])
        {
            if (m_nPlayerId == (Int64)PlayerData.Instance().GetPlayerID())
            {
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Guild_CannotBeSelf);
                return;
            }

            //T除成T确认 [2013.4.2 晚]
            GameObject kMessageBox = Singleton<UIManager>.Instance().ShowConfirmAskUI(String.Format(ConstString.UI_Guild_MemberNotice02, strPlayerName));
            kMessageBox.gameObject.transform.localPosition =
                kMessageBox.gameObject.transform.localPosition + new Vector3(0f, 0f, -1f);
            kMessageBox.GetComponent<UIMessageBoxConfirm>().m_eventOnConfirm += OnConfirmExile;
            kMessageBox.GetComponent<UIMessageBoxConfirm>().m_eventOnCancel += OnCloseAskUI;
        }
        else if (kGo == m_kBtn[(Int32)EButtonType.EBT_Promote])
        {
            if (m_nPlayerId == (Int64)PlayerData.Instance().GetPlayerID())
            {
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Guild_CannotBeSelf);
                return;
            }

            // m_eType must be set before the dialog opens, because OnConfirmPromoteUp reads it
            // rather than naming the change itself.
            m_eType = EGuildChangeViceMasterTitleType.CHANGE_UP_TO_VICE_MASTER;
            //晋升副军团长确认 [2013.4.2 晚]
            GameObject kMessageBox = Singleton<UIManager>.Instance().ShowConfirmAskUI(String.Format(ConstString.UI_Guild_MemberNotice03, strPlayerName));
            kMessageBox.gameObject.transform.localPosition =
                kMessageBox.gameObject.transform.localPosition + new Vector3(0f, 0f, -1f);
            kMessageBox.GetComponent<UIMessageBoxConfirm>().m_eventOnConfirm += OnConfirmPromoteUp;
            kMessageBox.GetComponent<UIMessageBoxConfirm>().m_eventOnCancel += OnCloseAskUI;
        }
        else if (kGo == m_kBtn[(Int32)EButtonType.EBT_Demotion])
        {
            if (m_nPlayerId == (Int64)PlayerData.Instance().GetPlayerID())
            {
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Guild_CannotBeSelf);
                return;
            }
            //降为普通成员确认 [2013.4.2 晚]
            m_eType = EGuildChangeViceMasterTitleType.CHANGE_DOWN_FROM_VICE_MASTER;
            GameObject kMessageBox = Singleton<UIManager>.Instance().ShowConfirmAskUI(String.Format(ConstString.UI_Guild_MemberNotice04, strPlayerName));
            kMessageBox.gameObject.transform.localPosition =
                kMessageBox.gameObject.transform.localPosition + new Vector3(0f, 0f, -1f);
            kMessageBox.GetComponent<UIMessageBoxConfirm>().m_eventOnConfirm += OnConfirmPromoteDown;
            kMessageBox.GetComponent<UIMessageBoxConfirm>().m_eventOnCancel += OnCloseAskUI;
        }
        else if (kGo == m_kBtn[(Int32)EButtonType.EBT_Abdicate])
        {
            if (m_nPlayerId == (Int64)PlayerData.Instance().GetPlayerID())
            {
                SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Guild_CannotBeSelf);
                return;
            }
            //职位交换确认 [2013.4.2 晚]
            m_eType = EGuildChangeViceMasterTitleType.CHANGE_UP_FROM_VICE_MASTER;
            GameObject kMessageBox = Singleton<UIManager>.Instance().ShowConfirmAskUI(String.Format(ConstString.UI_Guild_MemberNotice05, strPlayerName));
            kMessageBox.gameObject.transform.localPosition =
                kMessageBox.gameObject.transform.localPosition + new Vector3(0f, 0f, -1f);
            kMessageBox.GetComponent<UIMessageBoxConfirm>().m_eventOnConfirm += OnConfirmPromoteChange;
            kMessageBox.GetComponent<UIMessageBoxConfirm>().m_eventOnCancel += OnCloseAskUI;
        }
    }

    private void OnConfirmVisit()
    {
        SYSGuild kGuild = Singleton<SYSGuild>.Instance();
        kGuild.OnReqVisit(m_nPlayerId);
    }
    private void OnConfirmExile()
    {
        SYSGuild kGuild = Singleton<SYSGuild>.Instance();
        kGuild.OnReqExile(m_nPlayerId);
    }
    private void OnConfirmPromoteUp()
    {
        SYSGuild kGuild = Singleton<SYSGuild>.Instance();
        // The three promote handlers make the same call; only the m_eType chosen by the clicked
        // button differs.
        kGuild.OnReqPromote((Int32)m_eType, m_nPlayerId);
    }

    private void OnConfirmPromoteDown()
    {
        SYSGuild kGuild = Singleton<SYSGuild>.Instance();
        kGuild.OnReqPromote((Int32)m_eType, m_nPlayerId);
    }

    private void OnConfirmPromoteChange()
    {
        SYSGuild kGuild = Singleton<SYSGuild>.Instance();
        kGuild.OnReqPromote((Int32)m_eType, m_nPlayerId);
    }

    private void OnCloseAskUI()
    {
        Singleton<UIManager>.Instance().OnCloseConfirmAskUI();
    }

    private void ShowVisitTex()
    {
        SCVisitGuildMember kMember = Singleton<SYSGuild>.Instance().GetVisit();
        // With no visit result yet, the panel is left unchanged.
        if (kMember == null)
            return;

        m_kLabVisitDesc.text = String.Format(ConstString.UI_GuildVisitDesc, kMember.visited_name, (Int32)kMember.obtained_junling);

        m_kPanelVisit.SetActive(true);
        // Hides the panel 3 seconds later by method name, so this string must match HideVisitTex.
        Invoke("HideVisitTex",3f);
    }
    private void HideVisitTex()
    {
        m_kPanelVisit.SetActive(false);
    }
    
    /// <summary>
    /// Called from a row's OnClick; stores the selection and loads that player into the detail
    /// view.
    /// </summary>
    public void SetPlayerID(Int32 nId)
    {
        m_nPlayerId = nId;
        m_kAddFriend_Detail.Setdata(m_nPlayerId, true);
    }
    public void SetPlayerName(string strName)
    {
        strPlayerName = strName;
    }

    /// <summary>
    /// Unchecks every row but leaves visibility alone; a row calls this before checking itself, so
    /// only one checkmark remains.
    /// </summary>
    public void DisableAllItem()
    {
        for (Int32 i = 0;i < m_kGrid.transform.childCount;i++)
        {
            UIGuildMemberItem kItem =
                m_kGrid.transform.GetChild(i).GetComponent<UIGuildMemberItem>();
            
            kItem.SetState(false);
        }
    }

    /// <summary>
    /// Hides and unchecks every row; each grid child is expected to carry UIGuildMemberItem.
    /// </summary>
    public void HideAllItem()
    {
        for (Int32 i = 0; i < m_kGrid.transform.childCount; i++)
        {
            m_kGrid.transform.GetChild(i).gameObject.SetActive(false);
            UIGuildMemberItem kItem =
                m_kGrid.transform.GetChild(i).GetComponent<UIGuildMemberItem>();

            kItem.SetState(false);
        }
    }

    private void OnClose(GameObject kGo)
    {
        Singleton<UIManager>.Instance().CloseGuildMember();
    }
    private void OnHelp(GameObject kGo)
    {
        var helpDlg = Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_GuildMember);
        // The help dialog is only nudged when ShowHelpUI returns one.
        if(helpDlg != null)
            helpDlg.transform.localPosition += new Vector3(0f, 0f, -1f);
    }
}
