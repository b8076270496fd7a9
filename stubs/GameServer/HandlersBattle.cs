// Stands in for the game's server: battles (a level's BattleInfo with the skill a player lends, the client's report, stars, progress and first-win rewards), repeat battles and the boss challenge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using sanguoprotocol;

public partial class GameServer
{
    /// <summary>One player's battle state: the battle handed out, the player picked to lend a skill to the next one, repeat-battle counts and the boss challenge.</summary>
    public class BattleState
    {
        public BattleInfo m_kLast;
        public int m_nFriend;
        public int m_nBattles;
        public int m_nRepeatCount = 10;
        public int m_nRepeatBuy;
        public ChallengeDataAsset m_kChallenge = new ChallengeDataAsset();
    }

    const int EVT_REPEAT_BATTLE = 104, EVT_REPEAT_COUNT = 105, EVT_REPEAT_BUY = 106;
    // A battle handed out and never reported, offered again at log-in (SYSBattleSystem.OnRestartBattle), and its activity (OnRestartBattleExtraInfo).
    const int EVT_RESTART_BATTLE = 26, EVT_RESTART_ACTIVITY = 27;
    // Start columns (x, then y by slot) of each side, as SYSBattleSystem's local battle places them.
    static readonly int[] ms_nPosX = { 56, 56, 56, 46, 46 }, ms_nPosY = { 0, -16, 16, -16, 16 };

    public readonly Dictionary<int, BattleState> m_kBattleStates = new Dictionary<int, BattleState>();

    /// <summary>Called at the end of RegisterHandlers; the enter-game and game-event handlers already there still run.</summary>
    void RegisterBattleHandlers()
    {
        RegisterAfter(ProtocolType.N_ENTER_GAME, (s, b) =>
        {
            if (s.m_kPlayer != null)
            {
                s.Send(ProtocolType.SC_CHALLENGE_ASSET, Battles(s.m_kPlayer).m_kChallenge);
                SendRepeatCount(s);
                if (Battles(s.m_kPlayer).m_kLast != null)
                {
                    s.Send(ProtocolType.SC_GAME_EVENT, Event(EVT_RESTART_BATTLE));
                }
            }
        });
        Register(ProtocolType.CS_BATTLE, (s, b) => LevelBattle(s, s.Read<CSBattle>(b)));
        Register(ProtocolType.CS_RESTARTBATTLECONFIRM, OnRestartConfirm);
        Register(ProtocolType.CS_REAL_BATTLE_INFO, OnBattleReport);
        Register(ProtocolType.CS_Challenge_Index, (s, b) => { });
        RegisterFirst<GameEvent>(ProtocolType.SC_GAME_EVENT, OnRepeatEvent);
    }

    /// <summary>The player's battle state; the challenge starts at the first CSVChallenge row, level 1, 5 tries.</summary>
    public BattleState Battles(PlayerState p)
    {
        BattleState k;
        if (!m_kBattleStates.TryGetValue(p.m_nUid, out k))
        {
            k = m_kBattleStates[p.m_nUid] = new BattleState();
            List<string[]> kRows = Table("CSVChallenge");
            k.m_kChallenge.iCount = 5;
            k.m_kChallenge.iChallengeID = kRows.Count > 0 ? N(kRows[0], 0) : 0;
            k.m_kChallenge.iLevelIndex = 1;
            k.m_kChallenge.iItems.AddRange(new int[kRows.Count == 0 ? 0 : kRows.Max(r => N(r, 0)) + 1]);
        }
        return k;
    }

    static string[] Row(string strTable, int nID)
    {
        return Table(strTable).FirstOrDefault(r => N(r, 0) == nID);
    }

    /// <summary>
    /// A level battle (types 2 and 7): the player's troops against the level's warriors, seeded per battle, with the lead card of the player
    /// picked to lend a skill (CS_FRIEND_REQ_SKILL) as the neutral side, once; refused (no reply) for an unknown level. Its iparam are the
    /// level and then kParams (an activity's battle: the activity, as SYSBattleSystem.GetActivityID reads it).
    /// </summary>
    void LevelBattle(Session kSession, CSBattle kReq, params int[] kParams)
    {
        PlayerState p = kSession.m_kPlayer;
        string[] kLevel = Row("CSVLevel", kReq.battleValue);
        if (p == null || kLevel == null)
        {
            Console.WriteLine("GameServer: no level " + kReq.battleValue);
            return;
        }
        BattleState k = Battles(p);
        BattleData d = new BattleData();
        d.type = kReq.battleType;
        d.randnum = (p.m_nUid * 7919 + kReq.battleValue * 104729 + ++k.m_nBattles * 31) & 0x7fffffff;
        d.runmode = (int)(EDllRunMode.RM_DETERMINISTIC | EDllRunMode.RM_MANUAL) | (p.m_kTroops.autoBattle ? (int)EDllRunMode.RM_AUTO : 0);
        d.attack = Troop((uint)p.m_nUid);
        d.defence = Troop(0);
        foreach (SCDataTroops.OneTroop t in p.m_kTroops.troops)
        {
            SCDataCards.OneCard kCard = p.m_kCards.cards.FirstOrDefault(c => t.commandercardguid != 0 && c.guid == t.commandercardguid);
            int i = d.attack.warriors.Count;
            bool bSaved = t.fx != 0 || t.fy != 0;
            sanguoprotocol.WarriorDesc w = kCard == null ? null : CardWarrior(kCard, t.zhanfa, bSaved ? GridX(t.fx) : -ms_nPosX[i], bSaved ? GridY(t.fy) : -ms_nPosY[i]);
            if (w == null)
            {
                continue;
            }
            w.nSkillPriority = t.SkillPriority;
            d.attack.warriors.Add(w);
        }
        PlayerState kFriend = k.m_nFriend != p.m_nUid ? Player(k.m_nFriend) : null;
        SCDataCards.OneCard kLent = kFriend != null ? LeadCard(kFriend) : null;
        // At the back of the player's side, which the neutral side belongs to.
        sanguoprotocol.WarriorDesc kNpc = kLent != null ? CardWarrior(kLent, 0, GridX(0f), 0) : null;
        k.m_nFriend = 0;
        if (kNpc != null)
        {
            d.npc = Troop((uint)kFriend.m_nUid);
            d.npc.warriors.Add(kNpc);
        }
        for (int i = 0; i < 5; ++i)
        {
            string[] r = Row("CSVLevelWarriors", N(kLevel, 7 + i));
            if (r != null)
            {
                d.defence.warriors.Add(Warrior(N(r, 0), (int)F(r, 8), (int)F(r, 9), (int)F(r, 10), N(r, 12), N(r, 1), N(r, 4), N(r, 16), N(r, 7), 0,
                    ms_nPosX[i] + 10 * (i / 3), ms_nPosY[i], N(r, 13), N(r, 14), N(r, 15)));
                d.defence.warriors[d.defence.warriors.Count - 1].fMorale = F(r, 11);
            }
        }
        d.attack.zhanli = d.attack.warriors.Sum(w => 2 * (w.nForce + w.nIntelligence + w.nTroops));
        d.defence.zhanli = d.defence.warriors.Sum(w => 2 * (w.nForce + w.nIntelligence + w.nTroops));
        BattleInfo kInfo = new BattleInfo();
        kInfo.battledata = d;
        kInfo.iparam.Add(kReq.battleValue);
        kInfo.iparam.AddRange(kParams);
        k.m_kLast = kInfo;
        kSession.Send(ProtocolType.SC_PRO_BATTLE_INFO, kInfo);
    }

    /// <summary>An activity's battle (EBT_Activity) of this level, handed out as the level battle's request is.</summary>
    void ActivityBattle(Session s, int nActivity, int nLevel)
    {
        LevelBattle(s, new CSBattle { battleType = (int)EBattleType.EBT_Activity, battleValue = nLevel }, nActivity);
    }

    /// <summary>
    /// The answer to the log-in's offer of the battle left unfinished [1 continue, 2 drop]: it is handed out again (an activity's
    /// battle after event 27 [activity], so that its screen follows), or dropped.
    /// </summary>
    void OnRestartConfirm(Session s, MemoryStream b)
    {
        List<int> e = s.Read<GameEvent>(b).intparam;
        BattleState k = s.m_kPlayer == null ? null : Battles(s.m_kPlayer);
        if (k == null || k.m_kLast == null || e.Count == 0)
        {
            return;
        }
        if (e[0] != 1)
        {
            k.m_kLast = null;
            return;
        }
        if (k.m_kLast.iparam.Count > 1)
        {
            s.Send(ProtocolType.SC_GAME_EVENT, Event(EVT_RESTART_ACTIVITY, k.m_kLast.iparam[1]));
        }
        s.Send(ProtocolType.SC_PRO_BATTLE_INFO, k.m_kLast);
    }

    /// <summary>A saved grid fraction (0..1, the formation's 11 columns and 7 rows) as the attacker's start column, from the back (-76) to the front (-36).</summary>
    static int GridX(float fx)
    {
        return (int)Math.Round(-76 + 40 * fx);
    }

    /// <summary>A saved grid fraction as the start row, -24 to 24 across the grid.</summary>
    static int GridY(float fy)
    {
        return (int)Math.Round(-24 + 48 * fy);
    }

    static BattleTroop Troop(uint nPid)
    {
        BattleTroop t = new BattleTroop();
        t.pid = nPid;
        t.tech = new TechRestraint { fQiangToQi = 1f, fQiToGong = 1f, fGongToQiang = 1f };
        t.skillQueue = new SkillCastQueue();
        return t;
    }

    /// <summary>A card's warrior from its CSVCard row, at its level; null for a card the table lacks.</summary>
    static sanguoprotocol.WarriorDesc CardWarrior(SCDataCards.OneCard c, int nZhanfa, int nX, int nY)
    {
        string[] r = Row("CSVCard", c.cardID);
        return r == null ? null : Warrior(c.cardID, N(r, 9), N(r, 10), N(r, 11), N(r, 12), N(r, 5), N(r, 3), N(r, 4), c.cardLevel, nZhanfa, nX, nY, N(r, 13), N(r, 14), N(r, 15));
    }

    static sanguoprotocol.WarriorDesc Warrior(int nCsvid, int nForce, int nIntel, int nTroops, int nSkill, int nMili, int nNation, int nGender, int nLevel, int nZhanfa, int nX, int nY, params int[] kPassives)
    {
        sanguoprotocol.WarriorDesc w = new sanguoprotocol.WarriorDesc { csvid = nCsvid, nForce = nForce, nIntelligence = nIntel, nTroops = nTroops, nSkillID = nSkill, nMiliType = nMili, nNation = nNation, gender = nGender, nLevel = nLevel, nZhanfa = nZhanfa, fStartPosX = nX, fStartPosY = nY };
        w.passiveskills.AddRange(kPassives.Where(n => n > 0));
        return w;
    }

    static float F(string[] r, int i)
    {
        float f;
        return i < r.Length && float.TryParse(r[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f : 0f;
    }

    /// <summary>
    /// The client's report of the battle handed out (804): a won story level stores its stars (the best so far), opens the next
    /// level (a normal one also its hero version) and costs its military orders (the functions it opens are kept to tell the next main
    /// screen); a won challenge moves to the boss's next level and uses a try.
    /// </summary>
    void OnBattleReport(Session kSession, MemoryStream kBody)
    {
        BattleInfo kReport = kSession.Read<BattleInfo>(kBody);
        PlayerState p = kSession.m_kPlayer;
        BattleState k = p == null ? null : Battles(p);
        if (k == null || k.m_kLast == null || kReport.iparam.Count == 0 || kReport.iparam[0] != k.m_kLast.iparam[0])
        {
            return;
        }
        int nType = k.m_kLast.battledata.type;
        k.m_kLast = null;
        string[] kLevel = Row("CSVLevel", kReport.iparam[0]);
        if (!kReport.bWin || kLevel == null)
        {
            return;
        }
        if (nType == (int)EBattleType.EBT_PVE)
        {
            int nSection = N(kLevel, 2), nGroup = N(kLevel, 5), nLimits = LimitBits(p);
            List<int> kStars = nGroup == 0 ? p.m_kLevels.normalstars : p.m_kLevels.hellstars;
            if (nSection < kStars.Count && kStars[nSection] == 0 && kReport.iGetStar > 0)
            {
                FirstClearReward(kSession, p, nSection);
            }
            if (nSection < kStars.Count)
            {
                kStars[nSection] = Math.Max(kStars[nSection], Math.Min(5, kReport.iGetStar));
            }
            if (nSection + 1 < p.m_kLevels.normalopen.Count)
            {
                p.m_kLevels.normalopen[nSection + 1] |= 1 << nGroup;
                p.m_kLevels.normalopen[nSection] |= nGroup == 0 ? 2 : 0;
            }
            p.m_kAssets.nMilitaryOrder = Math.Max(0, p.m_kAssets.nMilitaryOrder - N(kLevel, 13));
            kSession.Send(ProtocolType.SC_DATALEVELS, p.m_kLevels);
            kSession.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
            if (LimitBits(p) != nLimits)
            {
                SendLimits(kSession, p);
                Budui(p).m_nUntold |= LimitBits(p) & ~nLimits;
            }
        }
        else if (nType == (int)EBattleType.EBT_Challenge)
        {
            ChallengeDataAsset c = k.m_kChallenge;
            c.iCount = Math.Max(0, c.iCount - 1);
            if (++c.iLevelIndex > 15)
            {
                string[] kNext = Table("CSVChallenge").FirstOrDefault(r => N(r, 0) > c.iChallengeID);
                c.iChallengeID = kNext != null ? N(kNext, 0) : c.iChallengeID;
                c.iLevelIndex = 1;
            }
            kSession.Send(ProtocolType.SC_CHALLENGE_ASSET, c);
        }
    }

    /// <summary>
    /// A level's first win gives, per section, 10 jade, 1000 tech power (a tech item from level 0 to its top) and a smriti scroll, and one
    /// stone of the four kinds (EGemType) in turn by section (section 3 a red one), each told as an added asset (EID_AddAsset, a bonus
    /// reward) that the main screen shows.
    /// </summary>
    void FirstClearReward(Session kSession, PlayerState p, int nSection)
    {
        int nGem = nSection % 4;
        while (p.m_kCards.stones.Count <= nGem)
        {
            p.m_kCards.stones.Add(0);
        }
        p.m_kCards.stones[nGem]++;
        p.m_kAssets.nJade += 10 * nSection;
        p.m_kAssets.nTechPower += 1000 * nSection;
        p.m_kAssets.nSmritiReel += nSection;
        kSession.Send(ProtocolType.SC_MYCARDS, p.m_kCards);
        foreach (int[] r in new[] { new[] { (int)ERewardType.RT_Jade, 10 * nSection }, new[] { (int)ERewardType.RT_TechPower, 1000 * nSection },
            new[] { (int)ERewardType.RT_SmritiReel, nSection }, new[] { (int)ERewardType.RT_DragonStone + nGem, 1 } })
        {
            GameEvent e = new GameEvent { eventtype = GameEvent.EID_AddAsset };
            e.intparam.AddRange(new[] { r[0], r[1], (int)ERewardSrcType.RST_Reward });
            kSession.Send(ProtocolType.SC_GAME_EVENT, e);
        }
    }

    void SendRepeatCount(Session kSession)
    {
        BattleState k = Battles(kSession.m_kPlayer);
        GameEvent e = new GameEvent { eventtype = EVT_REPEAT_COUNT };
        e.intparam.Add(k.m_nRepeatCount);
        e.intparam.Add(k.m_nRepeatBuy);
        kSession.Send(ProtocolType.SC_GAME_EVENT, e);
    }

    /// <summary>
    /// Event 104 (a cleared level): five battles at once, each giving a card (the CSVCard rows in turn from the level), for
    /// five counts and five times the orders; 106 buys counts at the CSVRepeatBattleBusiness price of this purchase. False for other events.
    /// </summary>
    bool OnRepeatEvent(Session kSession, GameEvent e)
    {
        PlayerState p = kSession.m_kPlayer;
        if (p == null || (e.eventtype != EVT_REPEAT_BATTLE && e.eventtype != EVT_REPEAT_BUY))
        {
            return false;
        }
        BattleState k = Battles(p);
        if (e.eventtype == EVT_REPEAT_BUY)
        {
            string[] r = Row("CSVRepeatBattleBusiness", k.m_nRepeatBuy) ?? Table("CSVRepeatBattleBusiness").OrderBy(x => N(x, 1)).LastOrDefault();
            if (r == null || p.m_kAssets.money < N(r, 1))
            {
                return true;
            }
            p.m_kAssets.money -= N(r, 1);
            k.m_nRepeatCount += N(r, 2);
            k.m_nRepeatBuy++;
            kSession.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
            SendRepeatCount(kSession);
            return true;
        }
        int nLevel = e.intparam.Count > 0 ? e.intparam[0] : 0;
        string[] kLevel = Row("CSVLevel", nLevel);
        List<string[]> kCards = Table("CSVCard");
        int nOrders = kLevel == null ? 0 : N(kLevel, 13) * 5;
        if (kLevel == null || kCards.Count == 0 || k.m_nRepeatCount < 5 || p.m_kAssets.nMilitaryOrder < nOrders)
        {
            return true;
        }
        k.m_nRepeatCount -= 5;
        p.m_kAssets.nMilitaryOrder -= nOrders;
        RepeatBattleResultList kList = new RepeatBattleResultList();
        for (int i = 0; i < 5; ++i)
        {
            int nCard = N(kCards[(nLevel + i) % kCards.Count], 0);
            p.AddCard(nCard);
            kList.kResult.Add(new RepeatBattleResult { index = i, iCardID = nCard });
        }
        kSession.Send(ProtocolType.SC_MYCARDS, p.m_kCards);
        kSession.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
        SendRepeatCount(kSession);
        kSession.Send(ProtocolType.SC_RLT_REPEAT_BATTLE, kList);
        return true;
    }
}
