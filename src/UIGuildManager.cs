/*
 * Guild management panel with a description editor, an application audit panel and a dissolve
 * action. Start caches the current description and sets the application prompt. OnEnable shows or
 * hides the dissolve button from the member's title. Update polls two PlayerData dirty flags:
 * dissolve success closes the guild UI, and an application list change refreshes the prompt.
 * Dissolving needs two confirm dialogs, with the second opened half a second after the first is
 * accepted.
 */
using UnityEngine;

/********
	
	公会管理

********/

public class UIGuildManager : MonoBehaviour
{
    /************************************************************************/

    public GameObject m_kPanelAudit;
    public GameObject m_kPanelDesc;

    public GameObject m_kBtnDesc;
    public GameObject m_kBtnAudit;
    public GameObject m_kBtnDissolve;
    public GameObject m_kClose;

    public GameObject m_kDescConfirm;
    public GameObject m_kDescCancel;
    public UILabel m_kLabDesc;
    /// <summary>
    /// Holds the description last loaded or saved. Opening the editor resets the label to this
    /// value, so cancelled edits are dropped.
    /// </summary>
    public string m_kCurLabDesc;

    /// <summary>
    /// Read at creation, so only changes after this point trigger a response in Update.
    /// </summary>
    private int m_nSGuildDissFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildDissolve);
    private int m_nSApplyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildApplyList);

    /************************************************************************/

    void Start()
    {
        UIEventListener.Get(m_kBtnDesc).onClick += OpenUI;
        UIEventListener.Get(m_kBtnAudit).onClick += OpenUI;
        UIEventListener.Get(m_kBtnDissolve).onClick += OpenUI;
        UIEventListener.Get(m_kClose).onClick += OnClose;

        UIEventListener.Get(m_kDescConfirm).onClick += OnFinishDesc;
        UIEventListener.Get(m_kDescCancel).onClick += OnFinishDesc;
        // Caches the description from the guild base info as it is when the panel starts.
        m_kCurLabDesc = Singleton<SYSGuild>.Instance().OnGetGuildBaseInfo().guild_info.desc;

        RefreshApplyPrompt();
    }

    void OnEnable()
    {
        //! 权限控制
        SetUIByPower();
    }

    void Update()
    {
        int nGuildDissFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildDissolve);
        if (nGuildDissFlag != m_nSGuildDissFlag)
        {            
            DissolveGuildSuccess();
            m_nSGuildDissFlag = nGuildDissFlag;
        }

        int nApplyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildApplyList);
        if (nApplyFlag != m_nSApplyFlag)
        {
            // The stored flag is updated before the refresh, so one change leads to one refresh.
            m_nSApplyFlag = nApplyFlag;
            RefreshApplyPrompt();
        }
    }

    void OpenUI(GameObject kGo)
    {
        if (kGo == m_kBtnDesc)
        {
            // Resets the editor to the cached text before showing it.
            m_kLabDesc.text = m_kCurLabDesc;
            m_kPanelDesc.SetActive(true);
        }
        else if (kGo == m_kBtnAudit)
        {
            m_kPanelAudit.SetActive(true);
        }
        else if (kGo == m_kBtnDissolve)
        {
            GameObject kItem = Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.UI_Guild_DisConfirm01);
		    kItem.transform.localPosition += new Vector3(0, 0, -1f);
		    // Accepting the first dialog only schedules the second. Nothing is sent to the server
		    // yet.
		    kItem.GetComponent<UIMessageBoxConfirm>().m_eventOnConfirm += OnDisGuildConfirm;
		    kItem.GetComponent<UIMessageBoxConfirm>().m_eventOnCancel += OnCloseAskUI;
        }
    }

    //权限检测
    void SetUIByPower()
    {
        sanguoprotocol.SCGuildMemberInfo kMemberInfo = Singleton<SYSGuild>.Instance().GetMemberInfo();
        // Missing member info leaves the dissolve button as it is.
        if (kMemberInfo == null || kMemberInfo.member_self == null)
        {
            return;
        }
        // The dissolve button shows only when the member's title equals 2.
        if (kMemberInfo.member_self.title != 2u)
        {
            m_kBtnDissolve.SetActive(false);
        }
        else
        {
            m_kBtnDissolve.SetActive(true);
        }
    }

    //解散公会确认
    void OnDisGuildConfirm()
    {
        // Waits half a second, then calls DoubleCheckDisGuild by name. Renaming that method would
        // stop this call with no compile error.
        Invoke("DoubleCheckDisGuild", 0.5f);
    }

    //再次确认解散公会
    void DoubleCheckDisGuild()
    {
        // Closes the first dialog before opening the second.
        Singleton<UIManager>.Instance().OnCloseConfirmAskUI();
        GameObject kItem = Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.UI_Guild_DisConfirm02);
        kItem.transform.localPosition += new Vector3(0, 0, -1f);
        
        kItem.GetComponent<UIMessageBoxConfirm>().m_eventOnConfirm += OnDissolveGuild;
        kItem.GetComponent<UIMessageBoxConfirm>().m_eventOnCancel += OnCloseAskUI;
    }

    /// <summary>
    /// 发起解散公会请求
    /// </summary>
    void OnDissolveGuild()
    {        
        // Sends the dissolve request, then stops guild audio and loads the last scene without
        // waiting for the reply.
        Singleton<SYSGuild>.Instance().OnReqDissolveGuild();
        AudioPlayer.Instance().Stop(AUDIO_TYPE.AT_Guild);
        ELevel nLastScene = SYSInfoSystem.Instance().GetLastScene();
        Game.Instance().LoadScene(nLastScene, false, false, 0);
    }

    void OnCloseAskUI()
    {
        Singleton<UIManager>.Instance().OnCloseConfirmAskUI();
    }

    void OnClose(GameObject kGo)
    {
        Singleton<UIManager>.Instance().CloseGuildInfo();
    }

    //解散公会成功
    void DissolveGuildSuccess()
    {
        //提示解散公会成功，清除公会聊天消息，关闭公会界面
        SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_Guild_DissolveSuccess);
        // Clears guild chat messages so none of the dissolved guild's chat remains, then closes
        // the guild info UI.
        Singleton<SYSChat>.Instance().ClearGuildChat();
        Singleton<UIManager>.Instance().CloseGuildInfo();
    }

    //完成公告
    void OnFinishDesc(GameObject kGo)
    {
        if (kGo == m_kDescConfirm)
        {
            // The content check returns an empty string on success. The text is then sent, cached
            // and the panel closed. On failure the error is shown and the panel stays open for
            // editing.
            string strNotice = Singleton<SYSGuild>.Instance().OnCheckContent(m_kLabDesc.text, 1);
            if (strNotice == string.Empty)
            {
                Singleton<SYSGuild>.Instance().OnReqModifDesc(m_kLabDesc.text);
                m_kCurLabDesc = m_kLabDesc.text;
                m_kPanelDesc.SetActive(false);
                return;
            }
            SYSInfoSystem.Instance().AddUIMessageNotice(strNotice);
        }
        else if (kGo == m_kDescCancel)
        {
            // Cancel hides the panel without changing the cached description.
            m_kPanelDesc.SetActive(false);
        }
    }

    //刷新申请提示
    void RefreshApplyPrompt()
    {
        // With no pending applications the prompt marker is unbound from the audit button.
        if (!Singleton<SYSGuild>.Instance().HaveApplication())
        {
            UIPromptManager.BindPrompt(m_kBtnAudit, false);
            return;
        }
        UIPromptManager.BindPrompt(m_kBtnAudit, true);
        // Finds the prompt instance that BindPrompt added under the audit button and moves it to
        // the button's corner.
        GameObject kTip = m_kBtnAudit.transform.Find("UI_Prompt_Prefab(Clone)").gameObject;
        if (kTip != null)
        {
            kTip.transform.localPosition = new Vector3(79f, 25f, -5f);
        }
    }
}
