// Stands in for the game's server: arena, competitor matching, cup team, manor (plots, harvest, plunder) and casual fights, against the other players and a few kept opponents.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using sanguoprotocol;

public partial class GameServer
{
    /// <summary>One player's arena, competitor and manor-fight state.</summary>
    public class ArenaState
    {
        public ArenaAesst m_kAesst = new ArenaAesst { iBattleCount = 10, iArenaLevel = 1 };
        public ArenaBattleInfo m_kTarget;
        public int m_nTargetUid;
        public CompetitorInfo m_kComp = new CompetitorInfo { bOpen = true, iSeasonID = 1 };
        public int m_nCompStreak;
        public int m_nFindTries;
        public SCPvPInfo m_kPlunder;
        public EnemyAsset m_kEnemies = new EnemyAsset();
        public int m_nBattleType, m_nBattleTarget, m_nBattleID;
        public long m_nBattleStart;
    }

    /// <summary>A kept opponent: a name, its cards (CSVCard ids), arena and competitor points, the card soul its manor holds.</summary>
    public class Opponent
    {
        public int m_nUid;
        public string m_strName;
        public int[] m_kCards;
        public int m_nPoint;
        public int m_nLevel = 1;
        public int m_nCardSoul;
    }

    const int BATTLE_SECONDS = 600, PROTECT_SECONDS = 8 * 3600, MANOR_UNITS = 6, MANOR_MAX_LEVEL = 10, STORE_HOURS = 8, WIN_POINT = 10, BET_TEAMS = 4;
    public readonly Dictionary<int, ArenaState> m_kArenaStates = new Dictionary<int, ArenaState>();
    public readonly List<Opponent> m_kOpponents = new List<Opponent>();
    readonly List<string> m_kCupMessages = new List<string>();
    readonly List<string> m_kCupRecords = new List<string>();
    readonly List<List<int>> m_kCupAlive = new List<List<int>>();
    int m_nCupRound, m_nNextBattleID = 1;

    static long Now()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    /// <summary>Called at the end of RegisterHandlers: wraps the enter-game, game-event and battle-report handlers already there.</summary>
    void RegisterArenaHandlers()
    {
        int[] kCards = Table("CSVCard").Select(r => N(r, 0)).ToArray();
        for (int i = 0; i < BET_TEAMS * 3; ++i)
        {
            m_kOpponents.Add(new Opponent { m_nUid = 900 + i, m_strName = "Opponent" + (i + 1), m_nPoint = 10 * i, m_nLevel = 1 + i % 2, m_nCardSoul = 1000 * (1 + i % 2),
                m_kCards = kCards.Length == 0 ? new int[0] : Enumerable.Range(i, 3).Select(n => kCards[n % kCards.Length]).ToArray() });
        }
        m_kCupAlive.Add(Enumerable.Range(0, BET_TEAMS).ToList());
        Handler kEnter;
        m_kHandlers.TryGetValue((int)ProtocolType.N_ENTER_GAME, out kEnter);
        Register(ProtocolType.N_ENTER_GAME, (s, b) =>
        {
            if (s.m_kPlayer != null)
            {
                Manor(s.m_kPlayer);
            }
            kEnter?.Invoke(s, b);
            if (s.m_kPlayer != null)
            {
                s.Send(ProtocolType.SC_ARENA_ASSET, Arena(s.m_kPlayer).m_kAesst);
                s.Send(ProtocolType.SC_ENEMY_ASSET, Arena(s.m_kPlayer).m_kEnemies);
            }
        });
        RegisterFirst<GameEvent>(ProtocolType.SC_GAME_EVENT, (s, e) =>
        {
            bool bBegin = s.m_kPlayer != null && e.eventtype == EventID.EID_ARENA_BATTLE_BEGIN;
            if (bBegin)
            {
                OnArenaBattle(s);
            }
            return bBegin;
        });
        RegisterFirst<BattleInfo>(ProtocolType.CS_REAL_BATTLE_INFO, (s, r) =>
        {
            ArenaState k = s.m_kPlayer == null ? null : Arena(s.m_kPlayer);
            bool bMine = k != null && k.m_nBattleType != 0 && r.iparam.Count > 0 && r.iparam[0] == k.m_nBattleID;
            if (bMine)
            {
                OnFightReport(s, k, r.bWin);
            }
            return bMine;
        });
        Register(ProtocolType.CS_ARENA_GET_TOTAL_RANK, (s, b) => SendArenaRank(s));
        Register(ProtocolType.CS_ARENA_FIND_TARGET, OnArenaFind);
        Register(ProtocolType.CS_ARENA_CANCEL, (s, b) => Arena(s.m_kPlayer).m_kTarget = null);
        Register(ProtocolType.CS_COMPETITOR_REQ_RANK_INFO, (s, b) => s.Send(ProtocolType.SC_COMPETITOR_TOTAL_RANK, Ranking(p => Arena(p).m_kComp.iPoint, o => o.m_nPoint)));
        Register(ProtocolType.CS_COMPETITOR_REQ_BATTLE_INFO, (s, b) => s.Send(ProtocolType.SC_COMPETITOR_BATTLE_INFO, Arena(s.m_kPlayer).m_kComp));
        Register(ProtocolType.CS_COMPETITOR_FIND_TARGET, OnCompetitorFind);
        Register(ProtocolType.CS_COMPETITOR_CANCEL_FIND_TARGET, (s, b) => Arena(s.m_kPlayer).m_nFindTries = 0);
        Register(ProtocolType.CS_COMPETITOR_DO_BATTLE_TARGET, (s, b) => StartFight(s, EBattleType.EBT_Competitor, Arena(s.m_kPlayer).m_nTargetUid));
        Register(ProtocolType.CS_CUP_TEAM_CHALL, OnCupChallenge);
        Register(ProtocolType.CS_CUP_TEAM_GUESS, OnCupGuess);
        Register(ProtocolType.CS_CASUAL_FIGHT, (s, b) =>
        {
            GameEvent e = s.Read<GameEvent>(b);
            StartFight(s, EBattleType.EBT_Casual_Fight, e.intparam.Count > 0 ? e.intparam[0] : 0);
        });
        Register(ProtocolType.CS_RES_PRODUCE_OPEN_UNIT, OnOpenUnit);
        Register(ProtocolType.CS_RES_PRODUCE_SET_ATTR_INDEX, OnSetGuard);
        Register(ProtocolType.CS_RES_PRODUCE_GET_RES, OnHarvest);
        Register(ProtocolType.CS_PVP_FIND_RES_TARGET, (s, b) =>
        {
            int nPrice = PlunderPrice(s.m_kPlayer);
            if (s.m_kPlayer.m_kAssets.cardsoul >= nPrice)
            {
                s.m_kPlayer.m_kAssets.cardsoul -= nPrice;
                s.Send(ProtocolType.SC_DATA_MYASSETS, s.m_kPlayer.m_kAssets);
                OnPlunderFind(s, s.Read<CSPvPFindTarget>(b).targetid);
            }
        });
        Register(ProtocolType.CS_PVP_FIND_BATTLE_TARGET, OnRevengeFind);
        Register(ProtocolType.CS_RES_PRODUCE_DO_PLUNDER, (s, b) =>
        {
            CSStartPvP r = s.Read<CSStartPvP>(b);
            SCPvPInfo t = Arena(s.m_kPlayer).m_kPlunder;
            if (t != null && t.nid == r.nid)
            {
                StartFight(s, EBattleType.EBT_PVP, t.ntargetplayerid);
            }
        });
    }

    public ArenaState Arena(PlayerState p)
    {
        return StateOf(m_kArenaStates, p);
    }

    /// <summary>All players and kept opponents, by the given points, best first.</summary>
    ArenaTotalRank Ranking(Func<PlayerState, int> kPlayerPoint, Func<Opponent, int> kOppPoint)
    {
        ArenaTotalRank k = new ArenaTotalRank();
        k.kTotalRank.AddRange(m_kPlayers.Values.Select(p => new ArenaTotalRankData { uiPlayerID = (uint)p.m_nUid, strName = p.m_kUser.playername ?? "", iTotalValue = kPlayerPoint(p), iZhanli = Power(p), iArenaLevel = Arena(p).m_kAesst.iArenaLevel })
            .Concat(m_kOpponents.Select(o => new ArenaTotalRankData { uiPlayerID = (uint)o.m_nUid, strName = o.m_strName, iTotalValue = kOppPoint(o), iZhanli = OppTroop(o).zhanli, iArenaLevel = o.m_nLevel }))
            .OrderByDescending(d => d.iTotalValue));
        return k;
    }

    void SendArenaRank(Session s)
    {
        ArenaTotalRank k = Ranking(p => Arena(p).m_kAesst.iPoint, o => o.m_nPoint);
        ArenaState a = Arena(s.m_kPlayer);
        a.m_kAesst.iRank = k.kTotalRank.FindIndex(d => d.uiPlayerID == (uint)s.m_kPlayer.m_nUid) + 1;
        s.Send(ProtocolType.SC_ARENA_TOTAL_RANK, k);
        s.Send(ProtocolType.SC_ARENA_ASSET, a.m_kAesst);
    }

    /// <summary>Another player when there is one, fought as type 4; else a kept opponent, fought as type 5 on the first level. No battles left: no answer; a battle still running: the in-battle event, or past its time the over-time event ending it.</summary>
    void OnArenaFind(Session s, MemoryStream b)
    {
        ArenaState k = Arena(s.m_kPlayer);
        if (k.m_kAesst.iBattleCount <= 0)
        {
            return;
        }
        if (k.m_nBattleType != 0)
        {
            bool bOver = Now() - k.m_nBattleStart > BATTLE_SECONDS;
            GameEvent e = new GameEvent { eventtype = (int)(bOver ? EGameEvent.GE_ArenaInBattleOverTime : EGameEvent.GE_ArenaInBattle) };
            e.strparam.Add(Target(k.m_nBattleTarget).strName);
            k.m_nBattleType = bOver ? 0 : k.m_nBattleType;
            s.Send(ProtocolType.SC_GAME_EVENT, e);
            return;
        }
        PlayerState o = m_kPlayers.Values.FirstOrDefault(p => p != s.m_kPlayer && p.m_kCards.cards.Count > 0);
        k.m_nTargetUid = o != null ? o.m_nUid : m_kOpponents[k.m_kAesst.iBattleCount % m_kOpponents.Count].m_nUid;
        k.m_kTarget = Target(k.m_nTargetUid);
        k.m_kTarget.iParam = o != null ? 0 : N(Table("CSVLevel").FirstOrDefault() ?? new string[0], 0);
        s.Send(ProtocolType.SC_ARENA_BATTLE_INFO, k.m_kTarget);
    }

    void OnArenaBattle(Session s)
    {
        ArenaState k = Arena(s.m_kPlayer);
        if (k.m_kTarget != null)
        {
            StartFight(s, k.m_kTarget.iParam > 0 ? EBattleType.EBT_Arena_PVE : EBattleType.EBT_Arena_PVP, k.m_nTargetUid);
        }
    }

    /// <summary>The first search only queues the player; a later one finds an opponent (sent as the competitor target).</summary>
    void OnCompetitorFind(Session s, MemoryStream b)
    {
        ArenaState k = Arena(s.m_kPlayer);
        if (k.m_nFindTries++ == 0)
        {
            return;
        }
        k.m_nFindTries = 0;
        PlayerState o = m_kPlayers.Values.FirstOrDefault(p => p != s.m_kPlayer && p.m_kCards.cards.Count > 0);
        k.m_nTargetUid = o != null ? o.m_nUid : m_kOpponents[k.m_kComp.kRecords.Count % m_kOpponents.Count].m_nUid;
        s.Send(ProtocolType.SC_GetFriendArenaTargets, Target(k.m_nTargetUid));
    }

    ArenaBattleInfo Target(int nUid)
    {
        PlayerState p;
        m_kPlayers.TryGetValue(nUid, out p);
        Opponent o = m_kOpponents.FirstOrDefault(x => x.m_nUid == nUid);
        BattleTroop t = p != null ? PlayerTroop(p) : OppTroop(o);
        ArenaBattleInfo k = new ArenaBattleInfo { strName = p != null ? p.m_kUser.playername ?? "" : o.m_strName, iArenaLevel = p != null ? Arena(p).m_kAesst.iArenaLevel : o.m_nLevel };
        k.iZhanli = p != null ? Power(p) : t.zhanli;
        foreach (sanguoprotocol.WarriorDesc w in t.warriors)
        {
            k.iCardID.Add(w.csvid);
            k.iCardAdvLevel.Add(0);
        }
        return k;
    }

    /// <summary>A player's troop leaders as battle warriors, as the level battle places them.</summary>
    BattleTroop PlayerTroop(PlayerState p)
    {
        return CardTroop((uint)p.m_nUid, p.m_kTroops.troops.Select(t => p.m_kCards.cards.FirstOrDefault(c => t.commandercardguid != 0 && c.guid == t.commandercardguid))
            .Where(c => c != null).Select(c => Tuple.Create(c.cardID, c.cardLevel)));
    }

    BattleTroop OppTroop(Opponent o)
    {
        return CardTroop((uint)o.m_nUid, o.m_kCards.Select(c => Tuple.Create(c, 1)));
    }

    BattleTroop CardTroop(uint nPid, IEnumerable<Tuple<int, int>> kCards)
    {
        BattleTroop d = Troop(nPid);
        foreach (Tuple<int, int> c in kCards)
        {
            string[] r = Row("CSVCard", c.Item1);
            int i = d.warriors.Count;
            if (r != null && i < ms_nPosX.Length)
            {
                d.warriors.Add(Warrior(c.Item1, N(r, 9), N(r, 10), N(r, 11), N(r, 12), N(r, 5), N(r, 3), N(r, 4), c.Item2, 0, -ms_nPosX[i], -ms_nPosY[i], N(r, 13), N(r, 14), N(r, 15)));
            }
        }
        d.zhanli = d.warriors.Sum(w => 2 * (w.nForce + w.nIntelligence + w.nTroops));
        return d;
    }

    /// <summary>Hands out a battle of the given type: the player's troops against the target's (a player or kept opponent; a level for type 5), facing each other.</summary>
    void StartFight(Session s, EBattleType eType, int nTarget)
    {
        PlayerState p = s.m_kPlayer, o;
        ArenaState k = Arena(p);
        m_kPlayers.TryGetValue(nTarget, out o);
        Opponent kOpp = m_kOpponents.FirstOrDefault(x => x.m_nUid == nTarget);
        if (o == null && kOpp == null)
        {
            return;
        }
        BattleData d = new BattleData();
        d.type = (int)eType;
        d.randnum = (p.m_nUid * 7919 + nTarget * 104729 + m_nNextBattleID * 31) & 0x7fffffff;
        d.runmode = (int)(EDllRunMode.RM_DETERMINISTIC | EDllRunMode.RM_MANUAL) | (p.m_kTroops.autoBattle ? (int)EDllRunMode.RM_AUTO : 0);
        d.attack = PlayerTroop(p);
        d.defence = o != null ? PlayerTroop(o) : OppTroop(kOpp);
        foreach (sanguoprotocol.WarriorDesc w in d.defence.warriors)
        {
            w.fStartPosX = -w.fStartPosX;
            w.fStartPosY = -w.fStartPosY;
        }
        k.m_nBattleType = (int)eType;
        k.m_nBattleTarget = nTarget;
        k.m_nBattleID = m_nNextBattleID++;
        k.m_nBattleStart = Now();
        BattleInfo kInfo = new BattleInfo { battledata = d };
        kInfo.iparam.Add(k.m_nBattleID);
        s.Send(ProtocolType.SC_PRO_BATTLE_INFO, kInfo);
    }

    /// <summary>The client's report of a battle handed out here: points, ranks, records, plunder and cup results.</summary>
    void OnFightReport(Session s, ArenaState k, bool bWin)
    {
        PlayerState p = s.m_kPlayer, o;
        EBattleType eType = (EBattleType)k.m_nBattleType;
        int nTarget = k.m_nBattleTarget;
        k.m_nBattleType = 0;
        m_kPlayers.TryGetValue(nTarget, out o);
        Opponent kOpp = m_kOpponents.FirstOrDefault(x => x.m_nUid == nTarget);
        string strTarget = o != null ? o.m_kUser.playername ?? "" : kOpp != null ? kOpp.m_strName : "";
        if (eType == EBattleType.EBT_Arena_PVP || eType == EBattleType.EBT_Arena_PVE)
        {
            ArenaAesst a = k.m_kAesst;
            string[] r = Table("CSVArenaLevel").FirstOrDefault(x => N(x, 0) == a.iArenaLevel);
            int nAdd = bWin ? (r != null ? N(r, 9) : WIN_POINT) : -Math.Min(a.iPoint, r != null ? N(r, 11) : 0);
            a.iPoint += nAdd;
            a.iStreak = bWin ? a.iStreak + 1 : 0;
            a.iBattleCount = Math.Max(0, a.iBattleCount - 1);
            if (r != null && N(r, 8) > 0 && a.iPoint >= N(r, 8) && Table("CSVArenaLevel").Any(x => N(x, 0) == a.iArenaLevel + 1))
            {
                a.iArenaLevel++;
            }
            k.m_kTarget = null;
            s.Send(ProtocolType.SC_ARENA_BATTLE_INFO, new ArenaBattleInfo { iType = 1, bWin = bWin, iAddPoint = nAdd });
            SendArenaRank(s);
        }
        else if (eType == EBattleType.EBT_Competitor)
        {
            CompetitorInfo c = k.m_kComp;
            k.m_nCompStreak = bWin ? k.m_nCompStreak + 1 : 0;
            int nAdd = bWin ? WIN_POINT * k.m_nCompStreak : 0;
            c.iPoint += nAdd;
            string strSelf = p.m_kUser.playername ?? "";
            c.kRecords.Add(new CompetitorData { type = o != null ? 0 : 1, strWinName = bWin ? strSelf : strTarget, strLoseName = bWin ? strTarget : strSelf, iStreakWinCount = Math.Max(1, k.m_nCompStreak), iPoint = nAdd });
            s.Send(ProtocolType.SC_COMPETITOR_BATTLE_INFO, c);
            s.Send(ProtocolType.SC_COMPETITOR_TOTAL_RANK, Ranking(x => Arena(x).m_kComp.iPoint, x => x.m_nPoint));
        }
        else if (eType == EBattleType.EBT_CupTeam)
        {
            m_kCupRecords.Add(Json(p.m_kUser.playername ?? "") + "," + p.m_kUser.avatarmodel + "," + Json(strTarget) + ",0," + (bWin ? "true" : "false"));
            List<int> kAlive = m_kCupAlive[m_nCupRound], kNext = new List<int>();
            int nSelf = CupTeamOf(p.m_nUid);
            for (int i = 0; i + 1 < kAlive.Count; i += 2)
            {
                int a = kAlive[i], c = kAlive[i + 1];
                kNext.Add(a == nSelf || c == nSelf ? (bWin ? nSelf : a == nSelf ? c : a) : CupZhanli(a) >= CupZhanli(c) ? a : c);
            }
            if (kNext.Count > 0)
            {
                m_kCupAlive.Add(kNext);
                m_nCupRound++;
            }
        }
        else if (eType == EBattleType.EBT_PVP && bWin && k.m_kPlunder != null)
        {
            SCResourceProduceAsset m = p.m_kRes;
            m.successcount++;
            m.lastplundertime = Now();
            int nTaken = Math.Min(k.m_kPlunder.resourcevalue, o != null ? o.m_kAssets.cardsoul : kOpp != null ? kOpp.m_nCardSoul : 0);
            p.m_kAssets.cardsoul += nTaken;
            if (o != null)
            {
                o.m_kAssets.cardsoul -= nTaken;
                Arena(o).m_kEnemies.kEnemies.Add(new EnemyAsset.Enemy { iPlayerID = p.m_nUid, strName = p.m_kUser.playername ?? "", iZhanli = Power(p), iLostRes = nTaken });
                o.m_kRes.lastlosttime = Now();
                SendTo(o, ProtocolType.SC_DATA_MYASSETS, o.m_kAssets);
                SendTo(o, ProtocolType.SC_RES_PRODUCE_SYNC_STAT, o.m_kRes);
                SendTo(o, ProtocolType.SC_ENEMY_ASSET, Arena(o).m_kEnemies);
            }
            else if (kOpp != null)
            {
                kOpp.m_nCardSoul -= nTaken;
            }
            k.m_kPlunder = null;
            s.Send(ProtocolType.SC_RES_PRODUCE_SYNC_STAT, m);
            s.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
        }
    }

    /// <summary>The player's team: players take the teams in turn, by uid.</summary>
    int CupTeamOf(int nUid)
    {
        return m_kPlayers.Keys.OrderBy(n => n).ToList().IndexOf(nUid) % BET_TEAMS;
    }

    /// <summary>The player's team fights a member of the team it meets this round (battle type 9).</summary>
    void OnCupChallenge(Session s, MemoryStream b)
    {
        List<int> kAlive = m_kCupAlive[m_nCupRound];
        int nIndex = kAlive.IndexOf(CupTeamOf(s.m_kPlayer.m_nUid));
        if (nIndex < 0 || (nIndex ^ 1) >= kAlive.Count)
        {
            return;
        }
        StartFight(s, EBattleType.EBT_CupTeam, m_kOpponents[kAlive[nIndex ^ 1] * 3].m_nUid);
    }

    /// <summary>A bet (round, team, value) costs the value in money; refused without it or for a team out of the round.</summary>
    void OnCupGuess(Session s, MemoryStream b)
    {
        GameEvent e = s.Read<GameEvent>(b);
        PlayerState p = s.m_kPlayer;
        if (e.intparam.Count < 3 || e.intparam[0] != m_nCupRound || !m_kCupAlive[m_nCupRound].Contains(e.intparam[1]) || p.m_kAssets.money < e.intparam[2])
        {
            return;
        }
        p.m_kAssets.money -= e.intparam[2];
        m_kCupMessages.Add((p.m_kUser.playername ?? "") + " " + e.intparam[2]);
        s.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
    }

    static string Json(string s)
    {
        return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    }

    /// <summary>The cup-team state as SYSTeamBattleSystem.Parse reads it; team t is kept opponents 3t to 3t+2, its price the bets' worth.</summary>
    public string CupTeamJson()
    {
        lock (m_kLock)
        {
            StringBuilder j = new StringBuilder("{\"round\":" + m_nCupRound + ",\"guess\":true,\"teams\":[");
            for (int t = 0; t < BET_TEAMS; ++t)
            {
                IEnumerable<Opponent> kMembers = m_kOpponents.Skip(3 * t).Take(3);
                j.Append((t > 0 ? "," : "") + "{\"id\":" + t + ",\"teamname\":" + Json("Team" + (t + 1)) + ",\"servername\":" + Json("Local") + ",\"zhanli\":" + kMembers.Sum(o => OppTroop(o).zhanli) + ",\"members\":["
                    + string.Join(",", kMembers.Select(o => "{\"id\":" + o.m_nUid + ",\"name\":" + Json(o.m_strName) + ",\"avatar\":1,\"zhanli\":" + OppTroop(o).zhanli + ",\"level\":" + o.m_nLevel + "}")) + "]}");
            }
            j.Append("],\"alive\":[" + string.Join(",", m_kCupAlive.Select(l => "[" + string.Join(",", l) + "]")) + "],\"price\":["
                + string.Join(",", m_kCupAlive.Select(l => "[" + string.Join(",", Enumerable.Range(0, BET_TEAMS).Select(t => l.Contains(t) ? BET_TEAMS / l.Count : 0)) + "]")) + "],\"messages\":[");
            {
                j.Append(string.Join(",", m_kCupMessages.Select(Json)) + "],\"records\":[" + string.Join(",", m_kCupRecords.Select(r =>
                {
                    string[] f = r.Split(',');
                    return "{\"attackname\":" + f[0] + ",\"attackavatar\":" + f[1] + ",\"defencename\":" + f[2] + ",\"defenceavatar\":" + f[3] + ",\"win\":" + f[4] + "}";
                })) + "]}");
            }
            return j.ToString();
        }
    }

    int CupZhanli(int nTeam)
    {
        return m_kOpponents.Skip(3 * nTeam).Take(3).Sum(o => OppTroop(o).zhanli);
    }

    static string[] UnitRow(int nIndex)
    {
        return Row("CSVResProductUnit", nIndex + 1);
    }

    /// <summary>Opens a plot at its CSVResProductUnit price, or raises an open one (price times the next level, up to level 10); pay 0 money, 1 card soul. Refused without the price.</summary>
    void OnOpenUnit(Session s, MemoryStream b)
    {
        CSOpenResUnit r = s.Read<CSOpenResUnit>(b);
        PlayerState p = s.m_kPlayer;
        SCResourceProduceAsset m = Manor(p);
        string[] kRow = UnitRow(r.unitindex);
        if (kRow == null || r.unitindex < 0 || r.unitindex >= MANOR_UNITS)
        {
            return;
        }
        SCResourceProduceAsset.Unit u = m.arrUnit[r.unitindex];
        if (u.bValid != 0 && u.iLevel >= MANOR_MAX_LEVEL)
        {
            return;
        }
        int nTimes = u.bValid == 0 ? 1 : u.iLevel + 1;
        int nMoney = N(kRow, 3) * nTimes, nSoul = N(kRow, 4) * nTimes;
        if (r.ipaytype == 0 ? p.m_kAssets.money < nMoney : p.m_kAssets.cardsoul < nSoul)
        {
            return;
        }
        if (r.ipaytype == 0)
        {
            p.m_kAssets.money -= nMoney;
        }
        else
        {
            p.m_kAssets.cardsoul -= nSoul;
        }
        if (u.bValid == 0)
        {
            u.bValid = 1;
            u.iLevel = 1;
            u.lastgettime = Now();
        }
        else
        {
            u.iLevel++;
        }
        s.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
        s.Send(ProtocolType.SC_RES_PRODUCE_SYNC_STAT, m);
    }

    SCResourceProduceAsset Manor(PlayerState p)
    {
        while (p.m_kRes.arrUnit.Count < MANOR_UNITS)
        {
            p.m_kRes.arrUnit.Add(new SCResourceProduceAsset.Unit());
        }
        return p.m_kRes;
    }

    /// <summary>Guard slot 1 or 2 takes one of the player's cards.</summary>
    void OnSetGuard(Session s, MemoryStream b)
    {
        CSSetResUnitAttribute r = s.Read<CSSetResUnitAttribute>(b);
        PlayerState p = s.m_kPlayer;
        SCResourceProduceAsset m = Manor(p);
        if (!p.m_kCards.cards.Any(c => c.guid == r.cardguid) || (r.attrtindex != 1 && r.attrtindex != 2))
        {
            return;
        }
        if (r.attrtindex == 1)
        {
            m.giud2 = r.cardguid;
        }
        else
        {
            m.giud3 = r.cardguid;
        }
        s.Send(ProtocolType.SC_RES_PRODUCE_SYNC_STAT, m);
    }

    /// <summary>A plot gives its level times the config rate per minute since its last harvest, up to 8 hours of it, as card soul (the manor's resource).</summary>
    void OnHarvest(Session s, MemoryStream b)
    {
        GameEvent e = s.Read<GameEvent>(b);
        PlayerState p = s.m_kPlayer;
        SCResourceProduceAsset m = Manor(p);
        int i = e.intparam.Count > 0 ? e.intparam[0] : -1;
        if (i < 0 || i >= MANOR_UNITS || m.arrUnit[i].bValid == 0)
        {
            return;
        }
        string[] kConfig = Row("CSVResProductConfig", 0);
        int nRate = (kConfig != null ? N(kConfig, 3) : 0) * m.arrUnit[i].iLevel;
        long nNow = Now();
        int nGot = (int)Math.Min(nRate * ((nNow - m.arrUnit[i].lastgettime) / 60), nRate * 60 * STORE_HOURS);
        if (nGot <= 0)
        {
            return;
        }
        m.arrUnit[i].lastgettime = nNow;
        p.m_kAssets.cardsoul += nGot;
        GameEvent kDone = new GameEvent { eventtype = (int)ProtocolType.CS_RES_PRODUCE_GET_RES };
        kDone.intparam.AddRange(new[] { i, nGot, 0, 0 });
        s.Send(ProtocolType.SC_RES_PRODUCE_SYNC_STAT, m);
        s.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
        s.Send(ProtocolType.SC_GAME_EVENT, kDone);
    }

    /// <summary>The player's reserved values (value 0 the highest power), kept with the town state.</summary>
    ReservedDataAsset Reserve(PlayerState p)
    {
        ReservedDataAsset k = Town(p).m_kReserved;
        if (k.Int32Data.Count == 0)
        {
            k.Int32Data.Add(0);
        }
        return k;
    }

    /// <summary>
    /// A raid's price in card soul, as the manor screen shows it: the highest power (reserved value 0) times CSVResProductConfig's cost
    /// factor and its streak factor once per raid won in a row, less the plunder percent of the player's guild's tech.
    /// </summary>
    int PlunderPrice(PlayerState p)
    {
        string[] c = Row("CSVResProductConfig", 0);
        int nPrice = (int)(Reserve(p).Int32Data[(int)EReservedData32Type.RDT32_Zhanli_Max] * F(c, 1) * Math.Pow(F(c, 2), p.m_kRes.successcount));
        Guild g = GuildOf(p.m_nUid);
        return nPrice - (g == null ? 0 : nPrice * Col("CSVGuildTech", (int)g.m_kInfo.level, 2) / 100);
    }

    /// <summary>Protected from plunder: lost within the last 8 hours and has not plundered since (as the manor screen's protection time shows).</summary>
    static bool IsProtected(PlayerState o)
    {
        return o.m_kRes.lastlosttime > 0 && Now() - o.m_kRes.lastlosttime <= PROTECT_SECONDS && o.m_kRes.lastplundertime < o.m_kRes.lastlosttime;
    }

    /// <summary>Revenge on an enemy: answered with whether the enemy is protected (1) or not (0); an unprotected one is the plunder target.</summary>
    void OnRevengeFind(Session s, MemoryStream b)
    {
        PlayerState o;
        m_kPlayers.TryGetValue(s.Read<CSPvPFindTarget>(b).targetid, out o);
        bool bProtected = o != null && IsProtected(o);
        GameEvent e = new GameEvent { eventtype = GameEventType.ServerToClient_ProtectedRevengePlunder };
        e.intparam.Add(bProtected ? 1 : 0);
        s.Send(ProtocolType.SC_GAME_EVENT, e);
        if (!bProtected)
        {
            OnPlunderFind(s, o != null ? o.m_nUid : 0);
        }
    }

    /// <summary>A plunder target (the given player, else another unprotected player with card soul, else a kept opponent) with a tenth of its card soul to take.</summary>
    void OnPlunderFind(Session s, int nTarget)
    {
        PlayerState p = s.m_kPlayer, o;
        if (!m_kPlayers.TryGetValue(nTarget, out o) || o == p)
        {
            o = m_kPlayers.Values.FirstOrDefault(x => x != p && x.m_kCards.cards.Count > 0 && x.m_kAssets.cardsoul > 0 && !IsProtected(x));
        }
        Opponent kOpp = o == null ? m_kOpponents[m_nNextBattleID % m_kOpponents.Count] : null;
        BattleTroop t = o != null ? PlayerTroop(o) : OppTroop(kOpp);
        SCPvPInfo k = new SCPvPInfo { pvptype = (int)EPVPType.EPVPT_RES_PLUNDER, nid = m_nNextBattleID++, ntargetplayerid = o != null ? o.m_nUid : kOpp.m_nUid,
            resourcevalue = (o != null ? o.m_kAssets.cardsoul : kOpp.m_nCardSoul) / 10, strName = o != null ? o.m_kUser.playername ?? "" : kOpp.m_strName };
        foreach (sanguoprotocol.WarriorDesc w in t.warriors)
        {
            k.force += w.nForce;
            k.intelligence += w.nIntelligence;
            k.troops += w.nTroops;
            k.kWarriorInfo.Add(new SCPvPInfo.WarriorInfo { csvcardid = w.csvid });
        }
        Arena(p).m_kPlunder = k;
        s.Send(ProtocolType.SC_PVP_INFO, k);
    }
}
