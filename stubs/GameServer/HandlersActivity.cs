// Stands in for the game's server: the activities (list, joins, claims) from the CSVActivity rows shipped in Bundles/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using sanguoprotocol;

public partial class GameServer
{
    /// <summary>One player's activity state: per-activity data, counts, monthly cards, invite steps (and whether its own invite code has counted), the gold card picked (card, mode) and in battle (its level).</summary>
    public class ActivityState
    {
        public ActivityAsset m_kAsset = new ActivityAsset();
        public AccumulationActivityAsset m_kCounts = new AccumulationActivityAsset();
        public SCLunaCardAsset m_kLunaCards = new SCLunaCardAsset();
        public InviteAesst m_kInvite = new InviteAesst();
        public bool m_bInvited;
        public int m_nGoldCard, m_nGoldMode = -1, m_nGoldFight;
    }

    // An invite step at or above this has been claimed (UIActivityInviteFriend.MAX_INVITE_COUNT).
    const int ms_nInviteClaimed = 10000;

    public readonly Dictionary<int, ActivityState> m_kActivityStates = new Dictionary<int, ActivityState>();

    /// <summary>Called at the end of RegisterHandlers; the enter-game and game-event handlers already there still run.</summary>
    void RegisterActivityHandlers()
    {
        RegisterAfter(ProtocolType.N_ENTER_GAME, (s, b) =>
        {
            if (s.m_kPlayer != null)
            {
                SendActivities(s);
            }
        });
        Register(ProtocolType.CS_ACTIVITY_EVENT, OnActivityEvent);
        RegisterFirst<GameEvent>(ProtocolType.SC_GAME_EVENT, OnInviteReward);
        RegisterFirst<GameEvent>(ProtocolType.SC_GAME_EVENT, OnInviteCode);
    }

    /// <summary>The player's activity state, made on first use with an entry per CSVActivity row and invite step.</summary>
    public ActivityState Activities(PlayerState p)
    {
        ActivityState k;
        if (!m_kActivityStates.TryGetValue(p.m_nUid, out k))
        {
            k = m_kActivityStates[p.m_nUid] = new ActivityState();
            foreach (string[] r in Table("CSVActivity"))
            {
                int nID = N(r, 0);
                switch ((EActivityType)N(r, 1))
                {
                    case EActivityType.EAT_GoldCard:
                        Data(k, nID).iParam.AddRange(new int[4]);
                        break;
                    case EActivityType.EAT_Accumulation:
                    case EActivityType.EAT_NormalRechargeBack:
                        k.m_kCounts.kAccumulationActivityAsset.Add(new AccumulationActivityPlayerData { iActivityId = nID });
                        break;
                    case EActivityType.EAT_LunaCard:
                        k.m_kLunaCards.kLunaCardDatas.Add(new SCLunaCardData { iActivityID = nID });
                        break;
                }
            }
            k.m_kInvite.iInviteState.AddRange(new int[Table("CSVInviteConfig").Count]);
        }
        return k;
    }

    /// <summary>
    /// The rows not yet closed, with their next opening (a start still to come) or closing time
    /// (strOpenTime, strCloseTime: local dates), listed with the game activities when nShowType is set.
    /// </summary>
    void SendActivities(Session s)
    {
        ActivityInfo kInfo = new ActivityInfo();
        long nNow = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        foreach (string[] r in Table("CSVActivity"))
        {
            long nOpen = Time(r[3]);
            long nClose = Time(r[5]);
            if (nClose == 0 || nClose > nNow)
            {
                kInfo.kActivityInfo.Add(new ActivityInfo.OneActivity { iID = N(r, 0), bNeccessary = N(r, 35) != 0,
                    inextopentime = nOpen > nNow ? nOpen : 0, inextclosetime = nOpen > nNow ? 0 : nClose });
            }
        }
        s.Send(ProtocolType.SC_ACTIVITY_INFO, kInfo);
        SendActivityAssets(s, Activities(s.m_kPlayer));
    }

    void SendActivityAssets(Session s, ActivityState k)
    {
        s.Send(ProtocolType.SC_PLAYER_ACTIVITY_ASSET, k.m_kAsset);
        s.Send(ProtocolType.SC_PLAYER_ACCUMULATION_ACTIVITY_ASSET, k.m_kCounts);
        s.Send(ProtocolType.SC_LUNACARD_ASSET, k.m_kLunaCards);
        s.Send(ProtocolType.SC_INVITE_ASSET_INFO, k.m_kInvite);
    }

    /// <summary>
    /// An activity event [id, ...]. Claims answer [id, 0] (granted) or [id, 1] (refused): the login reward once a
    /// day (money, gold, silver: nParam1..3); the accumulation and recharge-back reward (nParam2 money) once the
    /// count reaches nParam1; the paid monthly card's nParam2 money once a day. A gold-card pick [id, GMT_Select,
    /// card, mode] answers [id, GMT_Buzhen, level] with the level nParam5 + mode; its fight [id, GMT_Fight] starts
    /// that level's battle (EBT_Activity).
    /// </summary>
    void OnActivityEvent(Session s, MemoryStream b)
    {
        GameEvent e = s.Read<GameEvent>(b);
        PlayerState p = s.m_kPlayer;
        string[] r = p == null || e.intparam.Count == 0 ? null : Table("CSVActivity").FirstOrDefault(x => N(x, 0) == e.intparam[0]);
        if (r == null)
        {
            return;
        }
        ActivityState k = Activities(p);
        int nID = N(r, 0);
        int nToday = (int)(DateTime.Now.Date - new DateTime(1970, 1, 1)).TotalDays;
        ActivityPlayerData d = Data(k, nID);
        bool bOk = false;
        switch ((EActivityType)N(r, 1))
        {
            case EActivityType.EAT_LoginReward:
                bOk = d.iParam.Count == 0 || d.iParam[0] != nToday;
                if (bOk)
                {
                    d.iParam.Clear();
                    d.iParam.Add(nToday);
                    p.m_kAssets.money += N(r, 17);
                    p.m_kAssets.nGoldCoin += N(r, 18);
                    p.m_kAssets.nSilverCoin += N(r, 19);
                }
                break;
            case EActivityType.EAT_Accumulation:
            case EActivityType.EAT_NormalRechargeBack:
                AccumulationActivityPlayerData a = k.m_kCounts.kAccumulationActivityAsset.First(x => x.iActivityId == nID);
                bOk = a.iRewardedStep == 0 && a.iCount >= N(r, 17);
                if (bOk)
                {
                    a.iRewardedStep = 1;
                    p.m_kAssets.money += N(r, 18);
                }
                break;
            case EActivityType.EAT_LunaCard:
                SCLunaCardData c = k.m_kLunaCards.kLunaCardDatas.First(x => x.iActivityID == nID);
                bOk = c.bPaid && c.iCDEndTime > (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds() && (d.iParam.Count == 0 || d.iParam[0] != nToday);
                if (bOk)
                {
                    d.iParam.Clear();
                    d.iParam.Add(nToday);
                    p.m_kAssets.money += N(r, 18);
                }
                break;
            case EActivityType.EAT_GoldCard:
                if (e.intparam.Count > 3 && e.intparam[1] == (int)EActivityGoldCardMsgType.GMT_Select && e.intparam[2] >= 0 && e.intparam[2] < d.iParam.Count
                    && e.intparam[3] >= (int)EActivityGoldCardBattleMode.BM_Easy && e.intparam[3] <= (int)EActivityGoldCardBattleMode.BM_Hard)
                {
                    k.m_nGoldCard = e.intparam[2];
                    k.m_nGoldMode = e.intparam[3];
                    s.Send(ProtocolType.SC_GAME_EVENT, ActivityEvent(nID, (int)EActivityGoldCardMsgType.GMT_Buzhen, N(r, 21) + k.m_nGoldMode));
                }
                else if (e.intparam.Count > 1 && e.intparam[1] == (int)EActivityGoldCardMsgType.GMT_Fight && k.m_nGoldMode >= 0)
                {
                    k.m_nGoldFight = N(r, 21) + k.m_nGoldMode;
                    ActivityBattle(s, nID, k.m_nGoldFight);
                }
                return;
            default:
                return;
        }
        if (bOk)
        {
            SendActivityAssets(s, k);
            s.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
        }
        s.Send(ProtocolType.SC_GAME_EVENT, ActivityEvent(nID, bOk ? 0 : 1));
    }

    /// <summary>
    /// The report of a gold-card battle (called at the end of RegisterHandlers, before the other reports' handlers): a win adds the
    /// mode's percent (nParam6..8 for easy..hard) to the card's progress, up to 100, and answers [id, GMT_Result, card, before, after].
    /// </summary>
    void RegisterGoldCardHandlers()
    {
        RegisterFirst<BattleInfo>(ProtocolType.CS_REAL_BATTLE_INFO, (s, kReport) =>
        {
            string[] r = Table("CSVActivity").FirstOrDefault(x => N(x, 1) == (int)EActivityType.EAT_GoldCard);
            ActivityState k = s.m_kPlayer == null || r == null ? null : Activities(s.m_kPlayer);
            if (k != null && k.m_nGoldFight != 0 && kReport.iparam.Count > 0 && kReport.iparam[0] == k.m_nGoldFight)
            {
                k.m_nGoldFight = 0;
                List<int> kPercents = Data(k, N(r, 0)).iParam;
                int nBefore = kPercents[k.m_nGoldCard];
                if (kReport.bWin)
                {
                    kPercents[k.m_nGoldCard] = Math.Min(100, nBefore + N(r, 22 + k.m_nGoldMode));
                    s.Send(ProtocolType.SC_PLAYER_ACTIVITY_ASSET, k.m_kAsset);
                    s.Send(ProtocolType.SC_GAME_EVENT, ActivityEvent(N(r, 0), (int)EActivityGoldCardMsgType.GMT_Result, k.m_nGoldCard, nBefore, kPercents[k.m_nGoldCard]));
                }
            }
            return false;
        });
    }

    /// <summary>A paid monthly card (the payment of its goods, or a test): nParam3 days from now, sent to the player.</summary>
    public void GrantLunaCard(PlayerState p, int nActivityID)
    {
        string[] r = Table("CSVActivity").FirstOrDefault(x => N(x, 0) == nActivityID);
        SCLunaCardData c = Activities(p).m_kLunaCards.kLunaCardDatas.FirstOrDefault(x => x.iActivityID == nActivityID);
        if (r != null && c != null)
        {
            c.bPaid = true;
            c.iCDEndTime = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + (ulong)N(r, 19) * 86400;
            lock (m_kSessions)
            {
                foreach (Session s in m_kSessions.Where(x => x.m_kPlayer == p))
                {
                    s.Send(ProtocolType.SC_LUNACARD_ASSET, Activities(p).m_kLunaCards);
                }
            }
        }
    }

    /// <summary>
    /// A new character's invite code [code] (GMET_INVITECODE_VALID): the inviter's player id plus its avatar times 100000000, as the
    /// invite page shows it. It counts once, for another player, in each invite step not yet claimed, sent to the inviter.
    /// </summary>
    bool OnInviteCode(Session s, GameEvent e)
    {
        PlayerState p = s.m_kPlayer;
        if (p == null || e.eventtype != GameEventType.GMET_INVITECODE_VALID || e.intparam.Count == 0)
        {
            return false;
        }
        PlayerState o = m_kPlayers.Values.FirstOrDefault(x => x != p && (int)((uint)x.m_nUid + (uint)(x.m_kUser.avatarmodel * 100000000)) == e.intparam[0]);
        if (o != null && !string.IsNullOrEmpty(p.m_kUser.playername) && !Activities(p).m_bInvited)
        {
            Activities(p).m_bInvited = true;
            List<int> kState = Activities(o).m_kInvite.iInviteState;
            for (int i = 0; i < kState.Count; ++i)
            {
                kState[i] += kState[i] < ms_nInviteClaimed ? 1 : 0;
            }
            SendTo(o, ProtocolType.SC_INVITE_ASSET_INFO, Activities(o).m_kInvite);
        }
        return true;
    }

    /// <summary>The invite reward event [step]: claimed once the step's count reaches its CSVInviteConfig nNeedCount, giving its reward (type count card).</summary>
    bool OnInviteReward(Session s, GameEvent e)
    {
        if (s.m_kPlayer == null || e.eventtype != (int)EGameEvent.EGE_InviteClickReward || e.intparam.Count == 0)
        {
            return false;
        }
        List<int> kState = Activities(s.m_kPlayer).m_kInvite.iInviteState;
        List<string[]> kSteps = Table("CSVInviteConfig");
        int i = e.intparam[0];
        if (i >= 0 && i < kState.Count && i < kSteps.Count && kState[i] < ms_nInviteClaimed && kState[i] >= N(kSteps[i], 1))
        {
            kState[i] += ms_nInviteClaimed;
            string[] kReward = kSteps[i].Length > 2 ? kSteps[i][2].Trim().Split(' ') : new string[0];
            Give(s.m_kPlayer, N(kReward, 0), N(kReward, 1), N(kReward, 2));
            s.Send(ProtocolType.SC_INVITE_ASSET_INFO, Activities(s.m_kPlayer).m_kInvite);
            s.Send(ProtocolType.SC_DATA_MYASSETS, s.m_kPlayer.m_kAssets);
            s.Send(ProtocolType.SC_MYCARDS, s.m_kPlayer.m_kCards);
        }
        return true;
    }

    static ActivityPlayerData Data(ActivityState k, int nID)
    {
        ActivityPlayerData d = k.m_kAsset.kActivityAsset.FirstOrDefault(x => x.iID == nID);
        if (d == null)
        {
            d = new ActivityPlayerData { iID = nID };
            k.m_kAsset.kActivityAsset.Add(d);
        }
        return d;
    }

    static GameEvent ActivityEvent(params int[] kParams)
    {
        GameEvent e = new GameEvent { eventtype = (int)EGameEvent.GE_Activity };
        e.intparam.AddRange(kParams);
        return e;
    }

    /// <summary>The data rows of a table shipped in Bundles/ (scrambled CSV: 2 lines, header, then rows).</summary>
    static List<string[]> Table(string strName)
    {
        string strFile = BundlesDir == null ? null : Directory.GetFiles(BundlesDir, strName + ".*", SearchOption.AllDirectories).FirstOrDefault();
        if (strFile == null)
        {
            return new List<string[]>();
        }
        char[] kChars = Encoding.UTF8.GetChars(File.ReadAllBytes(strFile));
        for (int i = 0; i < kChars.Length; ++i)
        {
            if (kChars[i] != 0 && kChars[i] != 0xff)
            {
                kChars[i] = (char)(kChars[i] ^ 0xff);
            }
        }
        return new string(kChars).Split('\n').Skip(3).Select(l => CSVReader.SplitCsvLine(l.TrimEnd('\r'))).Where(x => x.Length > 1).ToList();
    }

    static int N(string[] r, int i)
    {
        int n;
        return i < r.Length && int.TryParse(r[i].Trim(), out n) ? n : 0;
    }

    // A local date as server seconds; 0 for none.
    static long Time(string s)
    {
        DateTime t;
        return DateTime.TryParse(s.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out t) ? new DateTimeOffset(t).ToUnixTimeSeconds() : 0;
    }
}
