/*
 * Draws the bracket and the records from SYSTeamBattleSystem. Update polls the system every frame
 * but draws only when the Team data version changes. The alive teams of the current round are
 * paired in order into the group widgets. Clicking either team, or a group's guess button, opens
 * that team's detail and remembers the team for the bet. Bets and fights go to the server as
 * GameEvents that carry integer parameters.
 */
using System.Collections.Generic;
using UnityEngine;
using sanguoprotocol;

/// <summary>
/// The cup-team screen (FULLSCREENUI.UI_CupTeam): the current round's bracket (the teams still alive, paired in
/// order), a team's detail with its members and messages, a bet on the team shown, the player's team fight
/// (battle type 9) and the battle records.
/// </summary>
public class UICupTeam : MonoBehaviour
{
    public GameObject m_kPanelRoot;
    public UITeamFightGroup[] m_kGroups;
    public UITeamDetail m_kDetail;
    public UIRecordAbstract[] m_kRecords;
    public UILabel m_kLabRound;
    public GameObject m_kBtnFight;
    public GameObject m_kBtnBet;

    private int m_nVersion = -1;
    private int m_nSelectTeam = -1;

    void Start()
    {
        Singleton<UIManager>.Instance().AddTitleToPanel(m_kPanelRoot, 0, false);
        m_kDetail.gameObject.SetActive(false);
        for (int i = 0; i < m_kGroups.Length; ++i)
        {
            m_kGroups[i].SetIndex(i);
            // A new local on each pass, so each click handler keeps its own group. The handler
            // reads the team id when the click happens, which picks up teams set by a later Fill.
            UITeamFightGroup kGroup = m_kGroups[i];
            UIEventListener.Get(kGroup.m_kTeam1.gameObject).onClick += go => Select(kGroup.m_kTeam1.m_nTeamid);
            UIEventListener.Get(kGroup.m_kTeam2.gameObject).onClick += go => Select(kGroup.m_kTeam2.m_nTeamid);
            // The guess button opens the first team of its pair.
            UIEventListener.Get(kGroup.m_kGuess).onClick += go => Select(kGroup.m_kTeam1.m_nTeamid);
        }
        UIEventListener.Get(m_kBtnFight).onClick += OnFight;
        UIEventListener.Get(m_kBtnBet).onClick += OnBet;
        Singleton<SYSTeamBattleSystem>.Instance().UpdateSelfInfo();
    }

    void Update()
    {
        SYSTeamBattleSystem kSys = Singleton<SYSTeamBattleSystem>.Instance();
        // Nothing is drawn again until the Team data version differs from the one drawn last.
        if (m_nVersion == kSys.GetDataVersion(SYSTeamBattleSystem.DataVersion.Team))
        {
            return;
        }
        m_nVersion = kSys.GetDataVersion(SYSTeamBattleSystem.DataVersion.Team);
        int nRound = kSys.GetRound();
        // Rounds count from 0 in the system and are shown counting from 1.
        m_kLabRound.text = (nRound + 1).ToString();
        List<int> kAlive = new List<int>();
        // Team ids run from 0 until TeamValid first fails, so a gap in the ids ends the scan.
        for (int nTeam = 0; kSys.TeamValid(nTeam); ++nTeam)
        {
            if (kSys.GetTeamAlive(nRound, nTeam))
            {
                kAlive.Add(nTeam);
            }
        }
        for (int i = 0; i < m_kGroups.Length; ++i)
        {
            // Group i takes alive teams 2i and 2i+1 and shows only when both exist. With 5 alive
            // teams, groups 0 and 1 show and team 4 appears in no group.
            m_kGroups[i].gameObject.SetActive(2 * i + 1 < kAlive.Count);
            if (2 * i + 1 < kAlive.Count)
            {
                m_kGroups[i].Fill(kAlive[2 * i], kAlive[2 * i + 1], nRound);
            }
        }
        List<SYSTeamBattleSystem.RecordAbstract> kRecords = kSys.GetRecords();
        for (int i = 0; i < m_kRecords.Length; ++i)
        {
            // Records fill the slots in order, and slots past the record count are hidden.
            m_kRecords[i].SetIndex(i);
            m_kRecords[i].gameObject.SetActive(i < kRecords.Count);
            if (i < kRecords.Count)
            {
                m_kRecords[i].Fill(kRecords[i]);
            }
        }
    }

    void Select(int nTeamID)
    {
        m_nSelectTeam = nTeamID;
        m_kDetail.gameObject.SetActive(true);
        m_kDetail.Fill(Singleton<SYSTeamBattleSystem>.Instance().GetRound(), nTeamID);
    }

    /// <summary>Bets the first CSVCupTeamBet value on the team shown, while guessing is open.</summary>
    void OnBet(GameObject go)
    {
        SYSTeamBattleSystem kSys = Singleton<SYSTeamBattleSystem>.Instance();
        CSVCupTeamBet.Item kBet = CSVCupTeamBet.Instance().GetItem(1);
        // Nothing is sent before a team is chosen, while guessing is closed, or when CSV row 1 is
        // missing.
        if (m_nSelectTeam < 0 || !kSys.CanGuess() || kBet == null)
        {
            return;
        }
        // The parameters go out as round, then team id, then bet value.
        Send(ProtocolType.CS_CUP_TEAM_GUESS, kSys.GetRound(), m_nSelectTeam, kBet.nBetValue);
    }

    void OnFight(GameObject go)
    {
        Send(ProtocolType.CS_CUP_TEAM_CHALL, Singleton<SYSTeamBattleSystem>.Instance().GetRound());
    }

    static void Send(ProtocolType eType, params int[] kParams)
    {
        GameEvent kEvent = new GameEvent();
        kEvent.eventtype = (int)eType;
        // The integer parameters keep the order in which they were given.
        kEvent.intparam.AddRange(kParams);
        Game.Instance().GetNetMsgSender().Send(kEvent, eType);
    }

    void OnTitleReturn()
    {
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_CupTeam);
    }
}
