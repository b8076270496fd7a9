/*
 * Runs the guild hub scene. Six buttons share one click handler that opens the matching guild
 * dialog, or a confirm dialog that leaves the scene. On start it requests the application list and
 * sets the guild war effect from server time. Each frame it watches the application-list dirty
 * flag to toggle a prompt on the info button.
 */
using UnityEngine;
using System;
using ProtoBuf;

public class UIGuildScene : MonoBehaviour
{
    public GameObject   m_kBtnInfo = null;
    public GameObject   m_kBtnMember = null;
    public GameObject   m_kBtnActivity = null;
    public GameObject   m_kBtnTech = null;
    public GameObject   m_kBtnShop = null;
    public GameObject   m_kBtnQuit = null;
    public GameObject   m_kBtnGuildFX = null;

    private int         m_nSApplyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildApplyList);

    private void Awake()
    {
        // A missing camera is only logged; the scene carries on without the toggle.
        GameObject camera_prefabs = GameObject.Find("UI_CAMERA_Prefab");
        if (camera_prefabs==null)
        {
            Debug.LogError("fatal issue: UI_CAMERA_Prefab isn't found!");
        }
        else
        {
            //resolve issue #530,
            //when go into the Guild page, the UI Camera rotated the zhangjiao who drew the 3D UI
            camera_prefabs.SetActive(false);
            camera_prefabs.SetActive(true);
        }
    }
    private void Start()
    {
        UIEventListener kElInfo = UIEventListener.Get(m_kBtnInfo);
        // All six buttons share OnOpenUI, which tells them apart by the sender.
        kElInfo.onClick += OnOpenUI;

        UIEventListener kElMember = UIEventListener.Get(m_kBtnMember);
        kElMember.onClick += OnOpenUI;

        UIEventListener kElActivity = UIEventListener.Get(m_kBtnActivity);
        kElActivity.onClick += OnOpenUI;

        UIEventListener kElTech = UIEventListener.Get(m_kBtnTech);
        kElTech.onClick += OnOpenUI;

        UIEventListener kElShop = UIEventListener.Get(m_kBtnShop);
        kElShop.onClick += OnOpenUI;

        UIEventListener kElQuit = UIEventListener.Get(m_kBtnQuit);
        kElQuit.onClick += OnOpenUI;

        SetGuildWarFx();

        SYSGuild kGuild = Singleton<SYSGuild>.Instance();
        // The reply arrives through the DTI_GuildApplyList flag watched in Update.
        kGuild.OnReqApplyList();
    }

    private void Update()
    {
        Int32 nValue = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildApplyList);
        if (nValue != m_nSApplyFlag)
        {
            m_nSApplyFlag = nValue;
            RefreshApplyPrompt();
        }
    }

    private void RefreshApplyPrompt()
    {
        // The info button's prompt is on while HaveApplication reports pending applications, and
        // off otherwise.
        if (!Singleton<SYSGuild>.Instance().HaveApplication())
        {
            UIPromptManager.BindPrompt(m_kBtnInfo, false);
        }
        else
        {
            UIPromptManager.BindPrompt(m_kBtnInfo, true);
        }
    }

    private void OnOpenUI(GameObject kGo)
    {
        GameObject kDlg = null;
        if (kGo == m_kBtnInfo)
        {
            kDlg = Singleton<UIManager>.Instance().ShowGuildInfo();
            // Each dialog opened here is placed at z -0.5, which also resets its x and y to 0.
            kDlg.transform.localPosition = new Vector3(0f, 0f, -0.5f);
        }
        else if(kGo == m_kBtnMember)
        {
            kDlg = Singleton<UIManager>.Instance().ShowGuildMember();
            kDlg.transform.localPosition = new Vector3(0f, 0f, -0.5f);
        }
        else if (kGo == m_kBtnActivity)
        {
            kDlg = Singleton<UIManager>.Instance().ShowGuildActivity();
            kDlg.transform.localPosition = new Vector3(0f, 0f, -0.5f);
            // Finds the war button by child name, so the prefab child must keep that name. Plain
            // assignment replaces any earlier handler instead of stacking one per open.
            UIEventListener.Get(kDlg.transform.Find("m_kBtnGuildWar").gameObject).onClick = OnGuildWar;
        }
        else if (kGo == m_kBtnTech)
        {
            kDlg = Singleton<UIManager>.Instance().ShowGuildTech();
            kDlg.transform.localPosition = new Vector3(0f, 0f, -0.5f);
        }
        else if (kGo == m_kBtnShop)
        {
            kDlg = Singleton<UIManager>.Instance().ShowSMarketUI(2);
            kDlg.transform.localPosition = new Vector3(0f, 0f, -0.5f);
        }
        else if (kGo == m_kBtnQuit)
        {
            GameObject kConfirmDlg = Singleton<UIManager>.Instance().ShowConfirmAskUI(ConstString.UI_Guild_LeaveScene);
            // Pushed -1 on z from where ShowConfirmAskUI placed it.
            kConfirmDlg.transform.localPosition = kConfirmDlg.transform.localPosition + new Vector3(0f, 0f, -1f);
            kConfirmDlg.GetComponent<UIMessageBoxConfirm>().m_eventOnConfirm += OnQuit;
            kConfirmDlg.GetComponent<UIMessageBoxConfirm>().m_eventOnCancel += OnCloseAskUI;
        }
    }
    private void OnQuit()
    {
        // <!---- 军团战因音乐加载问题，声音会比较异常，各种绞尽脑汁解决基本不能解决问题 ---> 2013-8-9
        AudioPlayer.Instance().Resume(AUDIO_TYPE.AT_SCENE_BGM);
        AudioPlayer.Instance().Stop(AUDIO_TYPE.AT_Guild);

        // Returns to the scene SYSInfoSystem recorded as the last one, after switching back to the
        // scene music.
        ELevel eLevel = SYSInfoSystem.Instance().GetLastScene();
        Game.Instance().LoadScene(eLevel, false, false, 0);
    }
    private void OnCloseAskUI()
    {
        Singleton<UIManager>.Instance().OnCloseConfirmAskUI();
    }
    private void OnGuildWar(GameObject kGo)
    {
        Singleton<SYSGuildBattleSystem>.Instance().EnterGuildWar();
    }
    private void SetGuildWarFx()
    {
        string text = string.Empty;
        // Uses server time, so the effect follows the server clock rather than the device clock.
        DateTime time = UT_TimeSystem.CTimeToDate(Singleton<UT_TimeSystem>.Instance().GetServerTime());
        bool show = Singleton<SYSGuildBattleSystem>.Instance().GetTextInfo(
            EGWTextType.EGWTT_FX, time, 0, out text);
        // Toggles only when the state differs, and does nothing if no effect object is assigned.
        if (m_kBtnGuildFX != null && m_kBtnGuildFX.activeSelf != show) m_kBtnGuildFX.SetActive(show);
    }
}
