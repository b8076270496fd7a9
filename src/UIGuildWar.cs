using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The guild war screen. Its normal or global view follows SYSGuildBattleSystem.m_eCurrentView; the info
/// and rank views open over it; a building of the map offers the normal view's acts; the battle stage
/// starts with the countdown; once a guild has won, the finish button leads back to the guild scene.
/// </summary>
public class UIGuildWar : MonoBehaviour
{
    public UIGuildWarNormal m_kNormal;
    public UIGuildWarGlobal m_kGlobal;
    public UIGuildWarInfo m_kInfo;
    public GameObject m_kRank;
    public GameObject m_kBtnFinish;
    public GameObject[] m_kBuildings;

    private bool m_bGlobal = true;
    private uint m_iStage;
    private List<uint> m_kPath = new List<uint>();

    void Start()
    {
        UIEventListener.Get(m_kBtnFinish).onClick += OnBtnFinish;
        foreach (GameObject go in m_kBuildings)
        {
            UIEventListener.Get(go).onClick += OnBuilding;
        }
        m_kInfo.gameObject.SetActive(false);
        m_kRank.SetActive(false);
        m_kBtnFinish.SetActive(false);
        m_iStage = Singleton<SYSGuildBattleSystem>.Instance().m_iStage;
    }

    void Update()
    {
        SYSGuildBattleSystem k = Singleton<SYSGuildBattleSystem>.Instance();
        if (m_kBtnFinish.activeSelf != (k.m_iGuildIDWin != 0))
        {
            m_kBtnFinish.SetActive(k.m_iGuildIDWin != 0);
        }
        if (m_iStage != k.m_iStage)
        {
            m_iStage = k.m_iStage;
            if (m_iStage == (uint)EGuildWarStage.EGWS_BATTLE && k.GetJoin())
            {
                m_kNormal.SendMessage("ShowCoolDown");
            }
        }
        bool bGlobal = k.m_eCurrentView == EViewType.EVT_Global;
        if (bGlobal != m_bGlobal)
        {
            m_bGlobal = bGlobal;
            m_kGlobal.gameObject.SetActive(bGlobal);
            m_kNormal.gameObject.SetActive(!bGlobal);
            (bGlobal ? m_kGlobal.gameObject : m_kNormal.gameObject).SendMessage("OnOpen");
        }
    }

    public void ShowInfoView(bool bShow = true)
    {
        m_kInfo.gameObject.SetActive(bShow);
        if (bShow)
        {
            m_kInfo.SendMessage("OnOpen");
        }
    }

    public void ShowRankView()
    {
        m_kRank.SetActive(!m_kRank.activeSelf);
    }

    void OnBuilding(GameObject go)
    {
        m_kPath.Clear();
        m_kNormal.ShowActionButton(true, Array.IndexOf(m_kBuildings, go) + 1, m_kPath);
    }

    void OnBtnFinish(GameObject go)
    {
        Singleton<UIManager>.Instance().CloseGuildWarBattle();
        Singleton<SYSGuild>.Instance().EnterGuildScene(true);
        Singleton<SYSGuildBattleSystem>.Instance().m_eCurrentView = EViewType.EVT_None;
    }
}
