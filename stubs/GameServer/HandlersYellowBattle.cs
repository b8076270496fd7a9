// Stands in for the game's server: the yellow battle (areas, level battles against the rebels, fatigue and its purchase, kill rankings, notices).
using System.Collections.Generic;
using System.Linq;
using sanguoprotocol;

public partial class GameServer
{
    /// <summary>One player's yellow battle: fatigue, warriors killed, the level handed out for the next fight.</summary>
    public class YellowState
    {
        public int m_nFatigue, m_nKills, m_nLevel, m_nFight;
    }

    public readonly Dictionary<int, YellowState> m_kYellowStates = new Dictionary<int, YellowState>();
    public long m_nYellowZhanli = 1000000;
    readonly SCYellowBattleNotices m_kYellowNotices = new SCYellowBattleNotices();

    /// <summary>Called at the end of RegisterHandlers: sends the yellow battle's state on entering; takes its activity events (CSVActivity nType 5) and its battle reports.</summary>
    void RegisterYellowBattleHandlers()
    {
        Handler kReport;
        RegisterAfter(ProtocolType.N_ENTER_GAME, (s, b) =>
        {
            string[] r = Table("CSVActivity").FirstOrDefault(x => N(x, 1) == (int)EActivityType.EAT_YellowBattle);
            if (s.m_kPlayer != null && r != null)
            {
                OnYellowEvent(s, r, EActivityYellowBattleMsgType.YBMT_Baseinfo, 0);
                OnYellowEvent(s, r, EActivityYellowBattleMsgType.YBMT_Playerinfo, 0);
            }
        });
        m_kHandlers.TryGetValue((int)ProtocolType.CS_REAL_BATTLE_INFO, out kReport);
        RegisterFirst<GameEvent>(ProtocolType.CS_ACTIVITY_EVENT, (s, e) =>
        {
            string[] r = s.m_kPlayer == null || e.intparam.Count < 3 ? null : Table("CSVActivity").FirstOrDefault(x => N(x, 0) == e.intparam[0] && N(x, 1) == (int)EActivityType.EAT_YellowBattle);
            if (r != null)
            {
                OnYellowEvent(s, r, (EActivityYellowBattleMsgType)e.intparam[1], e.intparam[2]);
            }
            return r != null;
        });
        Register(ProtocolType.CS_REAL_BATTLE_INFO, (s, b) =>
        {
            BattleInfo kInfo = s.Read<BattleInfo>(b);
            YellowState y = s.m_kPlayer == null ? null : Yellow(s.m_kPlayer);
            if (y != null && y.m_nFight != 0 && kInfo.iparam.Count > 0 && kInfo.iparam[0] == y.m_nFight && kInfo.bWin)
            {
                string[] kLevel = Table("CSVLevel").FirstOrDefault(x => N(x, 0) == y.m_nFight);
                int nKilled = Enumerable.Range(0, 5).Count(i => Table("CSVLevelWarriors").Any(x => N(x, 0) == N(kLevel, 7 + i)));
                y.m_nKills += nKilled;
                m_nYellowZhanli = System.Math.Max(0, m_nYellowZhanli - nKilled * 1000);
                m_kYellowNotices.nVersion++;
                m_kYellowNotices.kNotice.Add(new SCYellowBattleNotices.Notice { nZhanli = 1, sName = s.m_kPlayer.m_kUser.playername ?? "" });
            }
            if (y != null)
            {
                y.m_nFight = 0;
            }
            b.Position = 0;
            kReport?.Invoke(s, b);
        });
        Register(ProtocolType.CS_REQ_GUILD_HUANGJIN_RANKING, (s, b) => Mine(s, p => s.Send(ProtocolType.SC_GUILD_HUANGJIN_RANKING, GuildYellowRanking(p))));
    }

    /// <summary>The guilds by their members' yellow-battle kills, most first (the members who fought counted), and the player's guild among them.</summary>
    SCGuildHuangjinRankingInfo GuildYellowRanking(PlayerState p)
    {
        SCGuildHuangjinRankingInfo k = new SCGuildHuangjinRankingInfo { self_guild_info = new SCGuildHuangjinRankingInfo.Guild() };
        Guild kOwn = GuildOf(p.m_nUid);
        foreach (Guild g in m_kGuilds.OrderByDescending(g => g.m_kMembers.Sum(m => YellowKills((int)m.uid))))
        {
            List<int> kKills = g.m_kMembers.Select(m => YellowKills((int)m.uid)).Where(n => n > 0).ToList();
            SCGuildHuangjinRankingInfo.Guild r = new SCGuildHuangjinRankingInfo.Guild { ranking = (uint)k.rankings.Count + 1, name = g.m_kInfo.name ?? "",
                huangjin_total_killed = (uint)kKills.Sum(), huangjin_member_count = (uint)kKills.Count };
            k.rankings.Add(r);
            if (g == kOwn)
            {
                k.self_guild_info = r;
            }
        }
        return k;
    }

    int YellowKills(int nUid)
    {
        YellowState y;
        return m_kYellowStates.TryGetValue(nUid, out y) ? y.m_nKills : 0;
    }

    public YellowState Yellow(PlayerState p)
    {
        YellowState y;
        if (!m_kYellowStates.TryGetValue(p.m_nUid, out y))
        {
            string[] r = Table("CSVActivity").FirstOrDefault(x => N(x, 1) == (int)EActivityType.EAT_YellowBattle);
            y = m_kYellowStates[p.m_nUid] = new YellowState { m_nFatigue = r == null ? 0 : N(r, 17) };
        }
        return y;
    }

    /// <summary>
    /// [id, type, param]: an area (1..3) hands out its level (CSVLevel id = area), or -1 without fatigue; a fight of
    /// that level costs 1 fatigue; a purchase adds nParam2 fatigue for nParam3 diamonds ([id, buy, 0] or 1 refused).
    /// </summary>
    void OnYellowEvent(Session s, string[] r, EActivityYellowBattleMsgType eType, int nParam)
    {
        PlayerState p = s.m_kPlayer;
        YellowState y = Yellow(p);
        int nID = N(r, 0);
        switch (eType)
        {
            case EActivityYellowBattleMsgType.YBMT_Baseinfo:
                SCYellowBattleActivityInfo kInfo = new SCYellowBattleActivityInfo { nZhanli = m_nYellowZhanli, nVersion = m_kYellowNotices.nVersion };
                int nRank = 1;
                foreach (KeyValuePair<int, YellowState> k in m_kYellowStates.OrderByDescending(x => x.Value.m_nKills))
                {
                    PlayerState o;
                    m_kPlayers.TryGetValue(k.Key, out o);
                    kInfo.playerRecord.Add(new SCYellowBattleActivityInfo.PlayerRecord { nRank = nRank++, sName = o?.m_kUser.playername ?? "", nKilledWarriors = k.Value.m_nKills });
                }
                s.Send(ProtocolType.SC_YELLOWBATTLE_ACTIVITYINFO, kInfo);
                break;
            case EActivityYellowBattleMsgType.YBMT_Playerinfo:
                SendYellowPlayer(s, y);
                break;
            case EActivityYellowBattleMsgType.YBMT_Notice:
                s.Send(ProtocolType.SC_YELLOWBATTLE_NOTICE, m_kYellowNotices);
                break;
            case EActivityYellowBattleMsgType.YBMT_Level:
                y.m_nLevel = y.m_nFatigue < 1 ? 0 : nParam;
                s.Send(ProtocolType.SC_GAME_EVENT, ActivityEvent(nID, (int)eType, y.m_nFatigue < 1 ? -1 : nParam, nParam));
                break;
            case EActivityYellowBattleMsgType.YBMT_Fight:
                if (y.m_nLevel == 0 || y.m_nLevel != nParam)
                {
                    return;
                }
                y.m_nFatigue--;
                y.m_nFight = y.m_nLevel;
                y.m_nLevel = 0;
                ActivityBattle(s, nID, y.m_nFight);
                SendYellowPlayer(s, y);
                break;
            case EActivityYellowBattleMsgType.YBMT_Buy:
                bool bOk = p.m_kAssets.money >= N(r, 19);
                if (bOk)
                {
                    p.m_kAssets.money -= N(r, 19);
                    y.m_nFatigue += N(r, 18);
                    s.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
                    SendYellowPlayer(s, y);
                }
                s.Send(ProtocolType.SC_GAME_EVENT, ActivityEvent(nID, (int)eType, bOk ? 0 : 1));
                break;
        }
    }

    void SendYellowPlayer(Session s, YellowState y)
    {
        s.Send(ProtocolType.SC_YELLOWBATTLE_PLAYERINFO, new SCYellowBattlePlayerInfo { nFatigue = y.m_nFatigue, nKilledWarriors = y.m_nKills });
    }
}
