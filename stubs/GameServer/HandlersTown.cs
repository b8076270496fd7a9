// Stands in for the game's server: the town (the hero's position), story tasks, guide steps, the highest power, offline explorations, the rating reward and Facebook invites.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using sanguoprotocol;

public partial class GameServer
{
    /// <summary>One player's town state: where the hero is and goes, when the player left, adventures played, invited friends, reserved values.</summary>
    public class TownState
    {
        public CSMove m_kMove;
        public long m_nLeftAt;
        public int m_nAdventures;
        public List<string> m_kInvited = new List<string>();
        public ReservedDataAsset m_kReserved = new ReservedDataAsset();
    }

    // The rating event (PlayerData.EventType.ET_Evaluate) and its reserved slot, which holds 10000 once claimed (SYSInfoSystem.SetEvaluateFlag).
    const int EVT_EVALUATE = 30, ms_nReservedEvaluate = 2, ms_nEvaluateClaimed = 10000;
    // A player away this long or more finds an offline exploration at the return: small, from an hour medium, from 8 hours big.
    const int ms_nAwayMin = 60, ms_nAwayMedium = 3600, ms_nAwayBig = 8 * 3600;

    public readonly Dictionary<int, TownState> m_kTownStates = new Dictionary<int, TownState>();

    /// <summary>Called at the end of RegisterHandlers; the enter-game and game-event handlers already there still run.</summary>
    void RegisterTownHandlers()
    {
        RegisterAfter(ProtocolType.N_ENTER_GAME, (s, b) =>
        {
            if (s.m_kPlayer != null)
            {
                TownState k = Town(s.m_kPlayer);
                s.Send(ProtocolType.SC_RESERVED_ASSET, k.m_kReserved);
                if (k.m_nLeftAt > 0 && Now() - k.m_nLeftAt >= ms_nAwayMin)
                {
                    SendAdventure(s, s.m_kPlayer, Now() - k.m_nLeftAt);
                }
                k.m_nLeftAt = 0;
            }
        });
        Register(ProtocolType.CS_MOVE, (s, b) => Mine(s, p => Town(p).m_kMove = s.Read<CSMove>(b)));
        Register(ProtocolType.CS_TASK_FINISHED, OnTaskFinished);
        Register(ProtocolType.CS_FINISH_GUIDE, OnFinishGuide);
        Register(ProtocolType.CS_FACEBOOK_INVITED_IDS, OnInvited);
        Register(ProtocolType.CS_ZHANLI_CHANGE, OnZhanliChange);
        RegisterFirst<GameEvent>(ProtocolType.SC_GAME_EVENT, OnEvaluate);
    }

    public TownState Town(PlayerState p)
    {
        TownState k;
        if (!m_kTownStates.TryGetValue(p.m_nUid, out k))
        {
            k = m_kTownStates[p.m_nUid] = new TownState();
            k.m_kReserved.Int32Data.AddRange(new int[ms_nReservedEvaluate + 1]);
        }
        return k;
    }

    static void Mine(Session s, Action<PlayerState> kAct)
    {
        if (s.m_kPlayer != null)
        {
            kAct(s.m_kPlayer);
        }
    }

    /// <summary>A story step at or past the saved one becomes the saved one; the progress is sent back either way.</summary>
    void OnTaskFinished(Session s, MemoryStream b)
    {
        CSTaskFinished kReq = s.Read<CSTaskFinished>(b);
        Mine(s, p =>
        {
            p.m_kTasks.finishedtaskid = Math.Max(p.m_kTasks.finishedtaskid, kReq.storyid);
            s.Send(ProtocolType.SC_DATA_MYTASKS, p.m_kTasks);
        });
    }

    /// <summary>Sets the guide step's bit (EGuideType) and sends the guide data back.</summary>
    void OnFinishGuide(Session s, MemoryStream b)
    {
        CSFinishGuide kReq = s.Read<CSFinishGuide>(b);
        Mine(s, p =>
        {
            if (kReq.eGuideType >= 0 && kReq.eGuideType < 64)
            {
                p.m_kGuide.nGuideData |= 1L << kReq.eGuideType;
            }
            s.Send(ProtocolType.SC_DATA_GUIDE, p.m_kGuide);
        });
    }

    /// <summary>The player's session ended: the time is kept for the offline exploration at the return.</summary>
    public void OnLeft(PlayerState p)
    {
        lock (m_kLock)
        {
            Town(p).m_nLeftAt = Now();
        }
    }

    /// <summary>
    /// The offline exploration of a returning player: the next CSVAdventure row in turn of the size the time away gives (small 3, medium 2, big 1),
    /// and per step of that size (small: one, medium: two, big: three) a result 1-3 from the player's and the count's seed.
    /// </summary>
    void SendAdventure(Session s, PlayerState p, long nAway)
    {
        int nSize = nAway >= ms_nAwayBig ? 1 : nAway >= ms_nAwayMedium ? 2 : 3;
        List<string[]> kRows = Table("CSVAdventure").Where(x => N(x, 2) == nSize).ToList();
        kRows = kRows.Count > 0 ? kRows : Table("CSVAdventure");
        if (kRows.Count == 0)
        {
            return;
        }
        TownState k = Town(p);
        string[] r = kRows[k.m_nAdventures++ % kRows.Count];
        sanguoprotocol.SCAdventureResult kResult = new sanguoprotocol.SCAdventureResult { nAdventureID = N(r, 0) };
        Random kRand = new Random(p.m_nUid * 31 + k.m_nAdventures);
        for (int i = 0; i < 4 - Math.Max(1, Math.Min(3, N(r, 2))); ++i)
        {
            kResult.nAdventureResultList.Add(kRand.Next(1, 4));
        }
        s.Send(ProtocolType.SC_ADVENTURE_RESULT, kResult);
    }

    /// <summary>
    /// The client's power passed the stored highest: the player's power, counted here, becomes the highest (reserved value 0) when above
    /// it, a new power tier is told (event 42 [power, new tier, old tier]: the orders limit's notice and the title's effect), and the
    /// players in view see him again with his power tier and lead card.
    /// </summary>
    void OnZhanliChange(Session s, MemoryStream b)
    {
        Mine(s, p =>
        {
            ReservedDataAsset kReserved = Reserve(p);
            int nPower = Power(p), nTier = ZhanliLevel(p);
            if (nPower > kReserved.Int32Data[(int)EReservedData32Type.RDT32_Zhanli_Max])
            {
                kReserved.Int32Data[(int)EReservedData32Type.RDT32_Zhanli_Max] = nPower;
                s.Send(ProtocolType.SC_RESERVED_ASSET, kReserved);
                if (ZhanliLevel(p) != nTier)
                {
                    s.Send(ProtocolType.SC_GAME_EVENT, Event(GameEvent.EID_ZhanliLevelUp, nPower, ZhanliLevel(p), nTier));
                }
                ShowInView(s);
            }
        });
    }

    /// <summary>Keeps the friends invited (once each) and tells the client the whole list (EID_FacebookInviteEvent).</summary>
    void OnInvited(Session s, MemoryStream b)
    {
        GameEvent kReq = s.Read<GameEvent>(b);
        Mine(s, p =>
        {
            List<string> kInvited = Town(p).m_kInvited;
            kInvited.AddRange(kReq.strparam.Where(id => !string.IsNullOrEmpty(id) && !kInvited.Contains(id)).Distinct());
            GameEvent e = new GameEvent { eventtype = GameEvent.EID_FacebookInviteEvent };
            e.strparam.AddRange(kInvited);
            s.Send(ProtocolType.SC_GAME_EVENT, e);
        });
    }

    /// <summary>The rating reward (CSVEvaluateConfig row 0: "type count id|...") is given once; the reserved value marks it claimed.</summary>
    bool OnEvaluate(Session s, GameEvent e)
    {
        if (e.eventtype != EVT_EVALUATE || s.m_kPlayer == null)
        {
            return false;
        }
        PlayerState p = s.m_kPlayer;
        ReservedDataAsset kReserved = Town(p).m_kReserved;
        if (kReserved.Int32Data[ms_nReservedEvaluate] == ms_nEvaluateClaimed)
        {
            return true;
        }
        kReserved.Int32Data[ms_nReservedEvaluate] = ms_nEvaluateClaimed;
        string[] r = Table("CSVEvaluateConfig").FirstOrDefault(x => N(x, 0) == 0);
        foreach (string strReward in (r == null || r.Length < 3 ? "" : r[2]).Split('|'))
        {
            string[] kParts = strReward.Trim().Split(' ');
            int nCount = kParts.Length > 1 ? N(kParts, 1) : 0;
            switch ((ERewardType)N(kParts, 0))
            {
                case ERewardType.RT_Money: p.m_kAssets.money += nCount; break;
                case ERewardType.RT_CardSoul: p.m_kAssets.cardsoul += nCount; break;
                case ERewardType.RT_Junling: p.m_kAssets.nMilitaryOrder += nCount; break;
                case ERewardType.RT_TechPower: p.m_kAssets.nTechPower += nCount; break;
                case ERewardType.RT_GoldCoin: p.m_kAssets.nGoldCoin += nCount; break;
                case ERewardType.RT_SilverCoin: p.m_kAssets.nSilverCoin += nCount; break;
            }
        }
        s.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
        s.Send(ProtocolType.SC_RESERVED_ASSET, kReserved);
        return true;
    }
}
