// Stands in for the game's server: the troops (roles, plans, positions, tactics, skill order), the battle settings, the soldier tech and the functions opened by progress.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using sanguoprotocol;

public partial class GameServer
{
    /// <summary>One player's troop plans (the troops of the plans not in use), skill orders by battle type, the functions opened and not yet told.</summary>
    public class BuduiState
    {
        public int m_nUsingPlan;
        public Dictionary<int, List<SCDataTroops.OneTroop>> m_kPlans = new Dictionary<int, List<SCDataTroops.OneTroop>>();
        public Dictionary<int, List<int>> m_kSkillConfigs = new Dictionary<int, List<int>>();
        /// <summary>The bits (ELimitIndex) of the functions that levels cleared since the last main screen opened.</summary>
        public int m_nUntold;
    }

    public const int ms_nPlans = 3;
    public const int ms_nTechItems = 4;
    public const int ms_nTechItemMax = 4;

    public readonly Dictionary<int, BuduiState> m_kBuduiStates = new Dictionary<int, BuduiState>();

    /// <summary>Called at the end of RegisterHandlers; the enter-game handlers already there still run.</summary>
    void RegisterBuduiHandlers()
    {
        Handler kEnter;
        m_kHandlers.TryGetValue((int)ProtocolType.N_ENTER_GAME, out kEnter);
        Register(ProtocolType.N_ENTER_GAME, (s, b) =>
        {
            foreach (SCDataSoldiresTech.Soldire k in s.m_kPlayer == null ? new List<SCDataSoldiresTech.Soldire>() : s.m_kPlayer.m_kTech.soldires)
            {
                while (k.itemsLevel.Count < ms_nTechItems)
                {
                    k.itemsLevel.Add(0);
                }
            }
            kEnter?.Invoke(s, b);
            if (s.m_kPlayer != null)
            {
                SendLimits(s, s.m_kPlayer);
            }
        });
        Register(ProtocolType.CS_TROOPS_ROLE_CHANGED, OnRoleChanged);
        Register(ProtocolType.CS_PLAN_TROOPS, OnPlanTroops);
        Register(ProtocolType.CS_TROOPS_BUZHEN_INFO, OnBuzhenInfo);
        Register(ProtocolType.CS_SKILL_CONFIG, OnSkillConfig);
        Register(ProtocolType.CS_REQ_SET_SKILL_PRIORITY, OnSetSkillPriority);
        Register(ProtocolType.CS_REQBATTLE_SETTING, OnBattleSetting);
        Register(ProtocolType.CS_SOLDIRETECH_UPGRADE, OnTechUpgrade);
        RegisterAfter(ProtocolType.CS_REQ_GUILD_BASE_INIFO, OnMainScreen);
    }

    /// <summary>
    /// A main screen starts (UIMain.Start asks for the guild; the one before it went with the battle scene): each function opened
    /// since is told (event 40 [ELimitIndex]), so that it plays the unlock of their buttons.
    /// </summary>
    void OnMainScreen(Session s, MemoryStream b)
    {
        Mine(s, p =>
        {
            for (int i = 0; i < 32; ++i)
            {
                if ((Budui(p).m_nUntold & 1 << i) != 0)
                {
                    s.Send(ProtocolType.SC_GAME_EVENT, Event(GameEvent.EID_LimitOpenEvent, i));
                }
            }
            Budui(p).m_nUntold = 0;
        });
    }

    // The functions (ELimitIndex) a new player has, and those that open as levels are cleared: { function, levels cleared }.
    static readonly int[] ms_kOpenAtStart = { 1, 3, 4, 5, 6, 7, 8, 13, 14, 16, 19, 20, 22, 23 };
    static readonly int[,] ms_kOpenAtLevels = { { 2, 1 }, { 9, 2 }, { 12, 3 }, { 17, 3 }, { 21, 3 }, { 18, 4 } };

    /// <summary>The levels (story and hero) the player has won at least once.</summary>
    static int LevelsCleared(PlayerState p)
    {
        return p.m_kLevels.normalstars.Count(n => n > 0) + p.m_kLevels.hellstars.Count(n => n > 0);
    }

    /// <summary>The opened functions' bits: those of a new player, and those whose number of cleared levels the player has reached.</summary>
    static int LimitBits(PlayerState p)
    {
        int nBits = ms_kOpenAtStart.Sum(n => 1 << n), nCleared = LevelsCleared(p);
        for (int i = 0; i < ms_kOpenAtLevels.GetLength(0); ++i)
        {
            nBits |= nCleared >= ms_kOpenAtLevels[i, 1] ? 1 << ms_kOpenAtLevels[i, 0] : 0;
        }
        return nBits;
    }

    void SendLimits(Session s, PlayerState p)
    {
        LimitAsset kLimit = new LimitAsset { bitFlag = LimitBits(p) };
        kLimit.IntFlag.Add(PlayerState.ms_nTroops);
        s.Send(ProtocolType.SC_LIMIT_ASSET, kLimit);
    }

    public BuduiState Budui(PlayerState p)
    {
        return StateOf(m_kBuduiStates, p);
    }

    /// <summary>Sends a message to the player's sessions, as a push does.</summary>
    public void SendTo(PlayerState p, ProtocolType eType, object kBody)
    {
        lock (m_kSessions)
        {
            m_kSessions.Where(s => s.m_kPlayer == p).ToList().ForEach(s => s.Send(eType, kBody));
        }
    }

    static List<int> Params(Session kSession, MemoryStream kBody)
    {
        return kSession.m_kPlayer == null ? new List<int>() : kSession.Read<GameEvent>(kBody).intparam;
    }

    /// <summary>[troop, role, guid]: a card the player has and no troop uses (or 0: none) takes the role; no commander, no retinue.</summary>
    void OnRoleChanged(Session kSession, MemoryStream kBody)
    {
        List<int> e = Params(kSession, kBody);
        PlayerState p = kSession.m_kPlayer;
        if (e.Count < 3 || e[0] < 0 || e[0] >= p.m_kTroops.troops.Count)
        {
            return;
        }
        SCDataTroops.OneTroop t = p.m_kTroops.troops[e[0]];
        int nGuid = e[2];
        bool bUsed = p.m_kTroops.troops.Any(o => new[] { o.commandercardguid, o.xianfengcardguid, o.junshicardguid, o.fujiangcardguid, o.shinvcardguid }.Contains(nGuid));
        if (nGuid != 0 && (bUsed || !p.m_kCards.cards.Any(c => c.guid == nGuid)) || (e[1] != (int)ETroopRoles.TR_Chief && t.commandercardguid == 0))
        {
            kSession.Send(ProtocolType.SC_TROOPS, p.m_kTroops);
            return;
        }
        switch ((ETroopRoles)e[1])
        {
            case ETroopRoles.TR_Chief:
                t.commandercardguid = nGuid;
                if (nGuid == 0)
                {
                    t.xianfengcardguid = t.junshicardguid = t.fujiangcardguid = t.shinvcardguid = t.magicweaponguid = 0;
                }
                break;
            case ETroopRoles.TR_Forward:
                t.xianfengcardguid = nGuid;
                break;
            case ETroopRoles.TR_Counsellor:
                t.junshicardguid = nGuid;
                break;
            case ETroopRoles.TR_Assistant:
                t.fujiangcardguid = nGuid;
                break;
            case ETroopRoles.TR_Maid:
                t.shinvcardguid = nGuid;
                break;
        }
        kSession.Send(ProtocolType.SC_TROOPS, p.m_kTroops);
    }

    /// <summary>[plan]: the troops in use are kept as their plan's and the plan asked for (empty troops if never used) comes in use.</summary>
    void OnPlanTroops(Session kSession, MemoryStream kBody)
    {
        List<int> e = Params(kSession, kBody);
        PlayerState p = kSession.m_kPlayer;
        if (e.Count < 1 || e[0] < 0 || e[0] >= ms_nPlans)
        {
            return;
        }
        BuduiState k = Budui(p);
        if (e[0] != k.m_nUsingPlan)
        {
            k.m_kPlans[k.m_nUsingPlan] = p.m_kTroops.troops;
            List<SCDataTroops.OneTroop> kNext;
            if (!k.m_kPlans.TryGetValue(e[0], out kNext))
            {
                kNext = Enumerable.Range(0, PlayerState.ms_nTroops).Select(i => new SCDataTroops.OneTroop()).ToList();
            }
            k.m_kPlans.Remove(e[0]);
            p.m_kTroops.troops = kNext;
            k.m_nUsingPlan = e[0];
        }
        kSession.Send(ProtocolType.SC_PLAN_TROOPS, p.m_kTroops);
        kSession.Send(ProtocolType.SC_TROOPS, p.m_kTroops);
    }

    /// <summary>The formation: each led troop's grid position (fractions of the grid, kept within it) and a tactic of its type.</summary>
    void OnBuzhenInfo(Session kSession, MemoryStream kBody)
    {
        PlayerState p = kSession.m_kPlayer;
        if (p == null)
        {
            return;
        }
        SCDataTroops kReq = kSession.Read<SCDataTroops>(kBody);
        for (int i = 0; i < kReq.troops.Count && i < p.m_kTroops.troops.Count; i++)
        {
            SCDataTroops.OneTroop t = p.m_kTroops.troops[i];
            if (t.commandercardguid != 0)
            {
                t.fx = Math.Clamp(kReq.troops[i].fx, 0f, 1f);
                t.fy = Math.Clamp(kReq.troops[i].fy, 0f, 1f);
                t.zhanfa = Math.Clamp(kReq.troops[i].zhanfa, (int)EZhanfa.ZF_Qiang_Min, (int)EZhanfa.ZF_Qi_Max);
            }
        }
        kSession.Send(ProtocolType.SC_TROOPS, p.m_kTroops);
    }

    /// <summary>[battle type, mask per troop]: the skill order (bit j: the troop casts in slot j of 15) kept for the battle type and set on the troops.</summary>
    void OnSkillConfig(Session kSession, MemoryStream kBody)
    {
        List<int> e = Params(kSession, kBody);
        PlayerState p = kSession.m_kPlayer;
        if (e.Count < 1)
        {
            return;
        }
        List<int> kMasks = e.Skip(1).Select(n => n & 0x7fff).ToList();
        Budui(p).m_kSkillConfigs[e[0]] = kMasks;
        for (int i = 0; i < kMasks.Count && i < p.m_kTroops.troops.Count; i++)
        {
            p.m_kTroops.troops[i].SkillPriority = kMasks[i];
        }
        kSession.Send(ProtocolType.SC_TROOPS, p.m_kTroops);
    }

    void OnSetSkillPriority(Session kSession, MemoryStream kBody)
    {
        PlayerState p = kSession.m_kPlayer;
        CSTroopsSetSkillPriority kReq = p == null ? null : kSession.Read<CSTroopsSetSkillPriority>(kBody);
        if (kReq == null || kReq.troopindex < 0 || kReq.troopindex >= p.m_kTroops.troops.Count)
        {
            return;
        }
        p.m_kTroops.troops[kReq.troopindex].SkillPriority = kReq.Priority;
        kSession.Send(ProtocolType.SC_TROOPS, p.m_kTroops);
    }

    /// <summary>Auto battle and speed (0 to 2), kept with the troops that the battles read.</summary>
    void OnBattleSetting(Session kSession, MemoryStream kBody)
    {
        PlayerState p = kSession.m_kPlayer;
        if (p == null)
        {
            return;
        }
        CSReqBattleSetting kReq = kSession.Read<CSReqBattleSetting>(kBody);
        p.m_kTroops.autoBattle = kReq.autoBattle;
        p.m_kTroops.battleSpeed = Math.Clamp(kReq.battleSpeed, 0, 2);
        SCAckBattleSetting kReply = new SCAckBattleSetting();
        kReply.autoBattle = p.m_kTroops.autoBattle;
        kReply.battleSpeed = p.m_kTroops.battleSpeed;
        kSession.Send(ProtocolType.SC_ACKBATTLE_SETTING, kReply);
    }

    /// <summary>
    /// [type, item]: a tech item one level up (its CSVTechLevel row's cost in tech power, refused unpaid), or with item -1
    /// the next soldier level (CSVSoldier), once every item is at its top; its items then start again from 0.
    /// </summary>
    void OnTechUpgrade(Session kSession, MemoryStream kBody)
    {
        List<int> e = Params(kSession, kBody);
        PlayerState p = kSession.m_kPlayer;
        if (e.Count < 2 || e[0] < 0 || e[0] >= p.m_kTech.soldires.Count || e[1] >= ms_nTechItems)
        {
            return;
        }
        SCDataSoldiresTech.Soldire k = p.m_kTech.soldires[e[0]];
        while (k.itemsLevel.Count < ms_nTechItems)
        {
            k.itemsLevel.Add(0);
        }
        if (e[1] < 0)
        {
            int nNext = (e[0] + 1) * 100 + k.level + 1;
            if (!Table("CSVSoldier").Any(r => N(r, 0) == nNext) || k.itemsLevel.Any(n => n < ms_nTechItemMax))
            {
                return;
            }
            k.level++;
            k.itemsLevel = new List<int>(new int[ms_nTechItems]);
        }
        else
        {
            int nID = (e[0] + 1) * 1000 + k.level * 100 + e[1] * 10 + k.itemsLevel[e[1]] + 1;
            string[] kRow = Table("CSVTechLevel").FirstOrDefault(r => N(r, 0) == nID);
            if (kRow == null || p.m_kAssets.nTechPower < N(kRow, 8))
            {
                return;
            }
            p.m_kAssets.nTechPower -= N(kRow, 8);
            k.itemsLevel[e[1]]++;
            kSession.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
        }
        kSession.Send(ProtocolType.SC_SOLDIRES, p.m_kTech);
    }
}
