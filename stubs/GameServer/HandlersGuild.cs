// Stands in for the game's server: guilds (list, create, apply, accept, roster, titles, greetings, tech, dissolve) and the guild war map.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using sanguoprotocol;

public partial class GameServer
{
    /// <summary>A guild: its details, members, applicants and war.</summary>
    public class Guild
    {
        public GuildDetailInfo m_kInfo = new GuildDetailInfo();
        public List<GuildMemberInfo> m_kMembers = new List<GuildMemberInfo>();
        public List<GuildMemberInfo> m_kApplicants = new List<GuildMemberInfo>();
        public GuildWar m_kWar;
    }

    /// <summary>A war of two guilds over 12 buildings (red's home 1, blue's 12): stage, owners, warriors, feed.</summary>
    public class GuildWar
    {
        public Guild m_kRed;
        public Guild m_kBlue;
        public SCNotifyGuildWarStage m_kStage = new SCNotifyGuildWarStage();
        public int[] m_kOwner = new int[ms_nBuildings + 1];
        public Dictionary<int, SCNotifyGuildWarPlayerState> m_kWarriors = new Dictionary<int, SCNotifyGuildWarPlayerState>();
        public Dictionary<int, int> m_kBought = new Dictionary<int, int>();
        public Dictionary<int, int> m_kBattles = new Dictionary<int, int>();
        public List<GuildWarBattleFeed> m_kFeeds = new List<GuildWarBattleFeed>();
    }

    public const int ms_nBuildings = 12;
    public const int ms_nWarBattles = 5;
    public const int ms_nMoveSeconds = 600;
    public const int ms_nBattleSeconds = 1800;
    public readonly List<Guild> m_kGuilds = new List<Guild>();
    uint m_nNextGuild = 1;
    System.Threading.Timer m_kWarClock;

    /// <summary>Called at the end of RegisterHandlers; the game-event and battle-report handlers already there still run. Starts the wars' clock.</summary>
    void RegisterGuildHandlers()
    {
        Register(ProtocolType.CS_REQ_GUILD_BASE_INIFO, (s, b) => Mine(s, (p, g) => SendBase(s, g)));
        Register(ProtocolType.CS_REQ_GUILD_MEMBER_INFO, (s, b) => Mine(s, (p, g) => s.Send(ProtocolType.SC_GUILD_MEMBER_INFO, Self(p, g))));
        Register(ProtocolType.CS_REQ_GUILD_APPLICANTS, (s, b) => Mine(s, (p, g) => SendApplicants(s, p, g)));
        Register(ProtocolType.CS_REQ_GUILD_LIST, (s, b) => Mine(s, (p, g) => s.Send(ProtocolType.SC_GUILD_LIST, List(p))));
        Register(ProtocolType.CS_REQ_GUILD_MEMBER_LIST, (s, b) => Mine(s, (p, g) => s.Send(ProtocolType.SC_GUILD_MEMBER_LIST, Roster(g))));
        Register(ProtocolType.CS_REQ_GET_GUILD_TECH, (s, b) => Mine(s, (p, g) => s.Send(ProtocolType.SC_GET_GUILD_TECH, new SCGetGuildTech { guild_tech_level = g == null ? 0 : g.m_kInfo.level })));
        Register(ProtocolType.CS_REQ_CREATE_GUILD, OnCreateGuild);
        Register(ProtocolType.CS_REQ_APPLY_GUILD, OnApplyGuild);
        Register(ProtocolType.CS_REQ_PASS_GUILD_APPLICANT, OnPassApplicant);
        Register(ProtocolType.CS_REQ_MODIFY_GUILD_DESC, OnModifyDesc);
        Register(ProtocolType.CS_REQ_DISMISS_GUILD, OnDismissGuild);
        Register(ProtocolType.CS_REQ_VISIT_GUILD_MEMBER, OnVisitMember);
        Register(ProtocolType.CS_REQ_KICKOFF_GUILD_MEMBER, OnKickMember);
        Register(ProtocolType.CS_REQ_VICE_MASTER_TITLE_CHANGE, OnTitleChange);
        Register(ProtocolType.CS_REQ_GUILD_WAR_INFO, (s, b) => Mine(s, (p, g) => SendWarInfo(s, p, g == null ? null : g.m_kWar ?? StartGuildWar(g, m_kGuilds.FirstOrDefault(o => o != g && o.m_kWar == null)))));
        Register(ProtocolType.CS_REQ_GUILD_WAR_ACT, OnWarAct);
        Register(ProtocolType.CS_REQ_GUILD_WAR_MASTER_CMD, OnWarCmd);
        Register(ProtocolType.CS_REQ_GUILD_WAR_ROUND_BATTLE_FEED, (s, b) => Mine(s, (p, g) =>
            s.Send(ProtocolType.SC_GUILD_WAR_ROUND_BATTLE_FEED, new SCGuildWarBattleFeed { feeds = g == null || g.m_kWar == null ? new List<GuildWarBattleFeed>() : g.m_kWar.m_kFeeds })));
        RegisterFirst<GameEvent>(ProtocolType.SC_GAME_EVENT, OnBuyWarBattle);
        RegisterFirst<BattleInfo>(ProtocolType.CS_REAL_BATTLE_INFO, OnWarBattleReport);
        // Each second the wars whose stage has run out move on, told to their players.
        m_kWarClock = new System.Threading.Timer(o =>
        {
            lock (m_kLock)
            {
                m_kGuilds.Select(g => g.m_kWar).Where(w => w != null).Distinct().ToList().ForEach(w => Tick(w));
            }
        }, null, 1000, 1000);
    }

    /// <summary>The guild a player belongs to, or null.</summary>
    public Guild GuildOf(int nUid)
    {
        return m_kGuilds.FirstOrDefault(g => g.m_kMembers.Any(m => m.uid == nUid));
    }

    void Mine(Session s, Action<PlayerState, Guild> kDo)
    {
        if (s.m_kPlayer != null)
        {
            kDo(s.m_kPlayer, GuildOf(s.m_kPlayer.m_nUid));
        }
    }

    static GuildMemberInfo Member(Guild g, uint nUid)
    {
        return g == null ? null : g.m_kMembers.FirstOrDefault(m => m.uid == nUid);
    }

    /// <summary>Sends to the open sessions of these players.</summary>
    public void SendTo(IEnumerable<uint> kUids, ProtocolType eType, object kBody)
    {
        HashSet<uint> kSet = new HashSet<uint>(kUids);
        lock (m_kSessions)
        {
            foreach (Session s in m_kSessions.Where(x => x.m_kPlayer != null && kSet.Contains((uint)x.m_kPlayer.m_nUid)))
            {
                s.Send(eType, kBody);
            }
        }
    }

    bool Online(uint nUid)
    {
        lock (m_kSessions)
        {
            return m_kSessions.Any(x => x.m_kPlayer != null && x.m_kPlayer.m_nUid == nUid);
        }
    }

    void SendBase(Session s, Guild g)
    {
        s.Send(ProtocolType.SC_GUILD_BASE_INFO, new SCGuildBaseInfo { guild_info = g == null ? new GuildDetailInfo() : g.m_kInfo });
        if (g != null && g.m_kWar != null)
        {
            s.Send(ProtocolType.SC_NOTIFY_GUILD_WAR_STAGE, Tick(g.m_kWar).m_kStage);
        }
    }

    SCGuildMemberInfo Self(PlayerState p, Guild g)
    {
        return new SCGuildMemberInfo { member_self = Member(g, (uint)p.m_nUid) };
    }

    void SendApplicants(Session s, PlayerState p, Guild g)
    {
        GuildMemberInfo m = Member(g, (uint)p.m_nUid);
        s.Send(ProtocolType.SC_GUILD_APPLICANTS, new SCReqGuildMemberList { members = m != null && m.title > 0 ? g.m_kApplicants : new List<GuildMemberInfo>() });
    }

    /// <summary>The roster, each member's last online time 0 while online.</summary>
    SCReqGuildMemberList Roster(Guild g)
    {
        SCReqGuildMemberList k = new SCReqGuildMemberList();
        foreach (GuildMemberInfo m in g == null ? new List<GuildMemberInfo>() : g.m_kMembers)
        {
            m.last_online_time = Online(m.uid) ? 0 : Math.Max(m.last_online_time, 1);
            k.members.Add(m);
        }
        return k;
    }

    /// <summary>Every guild by rank (level, then members), and those the player has applied to.</summary>
    SCGuildList List(PlayerState p)
    {
        SCGuildList k = new SCGuildList();
        int nRank = 0;
        foreach (Guild g in m_kGuilds.OrderByDescending(x => x.m_kInfo.level).ThenByDescending(x => x.m_kMembers.Count))
        {
            g.m_kInfo.ranking = (uint)++nRank;
            g.m_kInfo.mem_count = (uint)g.m_kMembers.Count;
            k.guild_infos.Add(g.m_kInfo);
            if (g.m_kApplicants.Any(a => a.uid == p.m_nUid))
            {
                k.applied_guilds.Add(g.m_kInfo.id);
            }
        }
        return k;
    }

    static GuildMemberInfo NewMember(PlayerState p, uint nTitle)
    {
        return new GuildMemberInfo { uid = (uint)p.m_nUid, name = p.m_kUser.playername, title = nTitle };
    }

    /// <summary>Refused (no reply) while in a guild, for a name taken or empty, or when the pay (1 soul, 2 diamonds) falls short.</summary>
    void OnCreateGuild(Session s, MemoryStream b)
    {
        CSReqGuild r = s.Read<CSReqGuild>(b);
        PlayerState p = s.m_kPlayer;
        string strName = r.text.Trim();
        if (p == null || GuildOf(p.m_nUid) != null || strName.Length == 0 || m_kGuilds.Any(g => g.m_kInfo.name == strName))
        {
            return;
        }
        if (r.type == 1 && p.m_kAssets.cardsoul >= SYSGuild.CREATE_GUILD_CARD_SOUL)
        {
            p.m_kAssets.cardsoul -= SYSGuild.CREATE_GUILD_CARD_SOUL;
        }
        else if (r.type == 2 && p.m_kAssets.money >= SYSGuild.CREATE_GUILD_DIAMOND)
        {
            p.m_kAssets.money -= SYSGuild.CREATE_GUILD_DIAMOND;
        }
        else
        {
            return;
        }
        Guild kGuild = new Guild();
        kGuild.m_kInfo = new GuildDetailInfo { id = m_nNextGuild++, name = strName, level = 1, master_name = p.m_kUser.playername, mem_count = 1 };
        kGuild.m_kMembers.Add(NewMember(p, (uint)EGuildTitleType.GUILD_TITLE_MASTER));
        m_kGuilds.ForEach(g => g.m_kApplicants.RemoveAll(a => a.uid == p.m_nUid));
        m_kGuilds.Add(kGuild);
        s.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
        s.Send(ProtocolType.SC_GUILD_MEMBER_INFO, Self(p, kGuild));
        s.Send(ProtocolType.SC_CREATE_GUILD, new SCGuildBaseInfo { guild_info = kGuild.m_kInfo });
    }

    /// <summary>type 0 applies (not while in a guild, nor to a full one), 1 withdraws; the list comes back and the officers hear of it.</summary>
    void OnApplyGuild(Session s, MemoryStream b)
    {
        CSReqGuild r = s.Read<CSReqGuild>(b);
        PlayerState p = s.m_kPlayer;
        Guild g = m_kGuilds.FirstOrDefault(x => x.m_kInfo.id == r.id);
        if (p == null || g == null)
        {
            return;
        }
        g.m_kApplicants.RemoveAll(a => a.uid == p.m_nUid);
        if (r.type == 0 && GuildOf(p.m_nUid) == null && g.m_kMembers.Count < MemberCap(g))
        {
            g.m_kApplicants.Add(NewMember(p, 0));
        }
        s.Send(ProtocolType.SC_APPLY_GUILD, List(p));
        SendTo(g.m_kMembers.Where(m => m.title > 0).Select(m => m.uid), ProtocolType.SC_GUILD_APPLICANTS, new SCReqGuildMemberList { members = g.m_kApplicants });
    }

    /// <summary>The CSVGuildLevel row's nMemCount for the guild's level (20 without one).</summary>
    static int MemberCap(Guild g)
    {
        string[] r = Table("CSVGuildLevel").FirstOrDefault(x => N(x, 0) == g.m_kInfo.level);
        return r == null ? 20 : N(r, 1);
    }

    /// <summary>An officer takes (type 1) or turns away (0) an applicant (id) who is still in no guild; the newcomer hears of it, the officers get the applicants left.</summary>
    void OnPassApplicant(Session s, MemoryStream b)
    {
        CSReqGuild r = s.Read<CSReqGuild>(b);
        PlayerState p = s.m_kPlayer;
        Guild g = p == null ? null : GuildOf(p.m_nUid);
        GuildMemberInfo a = g == null ? null : g.m_kApplicants.FirstOrDefault(x => x.uid == r.id);
        if (a == null || Member(g, (uint)p.m_nUid).title == 0)
        {
            return;
        }
        g.m_kApplicants.Remove(a);
        if (r.type == 1 && GuildOf((int)a.uid) == null && g.m_kMembers.Count < MemberCap(g))
        {
            m_kGuilds.ForEach(x => x.m_kApplicants.RemoveAll(y => y.uid == a.uid));
            g.m_kMembers.Add(a);
            g.m_kInfo.mem_count = (uint)g.m_kMembers.Count;
            SendTo(new[] { a.uid }, ProtocolType.SC_GUILD_BASE_INFO, new SCGuildBaseInfo { guild_info = g.m_kInfo });
            SendTo(new[] { a.uid }, ProtocolType.SC_GUILD_MEMBER_INFO, new SCGuildMemberInfo { member_self = a });
        }
        SendTo(g.m_kMembers.Where(m => m.title > 0).Select(m => m.uid), ProtocolType.SC_PASS_GUILD_APPLICANT, new SCReqGuildMemberList { members = g.m_kApplicants });
        s.Send(ProtocolType.SC_GUILD_MEMBER_LIST, Roster(g));
    }

    /// <summary>An officer's new description; the guild comes back.</summary>
    void OnModifyDesc(Session s, MemoryStream b)
    {
        CSReqGuild r = s.Read<CSReqGuild>(b);
        Mine(s, (p, g) =>
        {
            if (g != null && Member(g, (uint)p.m_nUid).title > 0)
            {
                g.m_kInfo.desc = r.text;
                SendBase(s, g);
            }
        });
    }

    /// <summary>The master's guild goes; each member online hears of it.</summary>
    void OnDismissGuild(Session s, MemoryStream b)
    {
        Mine(s, (p, g) =>
        {
            if (g != null && Member(g, (uint)p.m_nUid).title == (uint)EGuildTitleType.GUILD_TITLE_MASTER && g.m_kWar == null)
            {
                m_kGuilds.Remove(g);
                SendTo(g.m_kMembers.Select(m => m.uid), ProtocolType.SC_DISMISS_GUILD, new SCGuildBaseInfo());
            }
        });
    }

    /// <summary>Greeting another member (id) gives a military order.</summary>
    void OnVisitMember(Session s, MemoryStream b)
    {
        CSReqGuild r = s.Read<CSReqGuild>(b);
        Mine(s, (p, g) =>
        {
            GuildMemberInfo m = Member(g, r.id);
            if (m != null && m.uid != p.m_nUid)
            {
                p.m_kAssets.nMilitaryOrder += 1;
                s.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
                s.Send(ProtocolType.SC_VISIT_GUILD_MEMBER, new SCVisitGuildMember { visited_name = m.name, obtained_junling = 1 });
            }
        });
    }

    /// <summary>A member (id) of a lower title leaves the guild; the roster comes back, the one sent away hears of it.</summary>
    void OnKickMember(Session s, MemoryStream b)
    {
        CSReqGuild r = s.Read<CSReqGuild>(b);
        Mine(s, (p, g) =>
        {
            GuildMemberInfo m = Member(g, r.id);
            if (m != null && m.title < Member(g, (uint)p.m_nUid).title)
            {
                g.m_kMembers.Remove(m);
                g.m_kInfo.mem_count = (uint)g.m_kMembers.Count;
                SendTo(new[] { m.uid }, ProtocolType.SC_GUILD_BASE_INFO, new SCGuildBaseInfo());
                s.Send(ProtocolType.SC_GUILD_MEMBER_LIST, Roster(g));
            }
        });
    }

    /// <summary>
    /// The master alone changes titles (EGuildChangeViceMasterTitleType): a member up to vice master, a vice master down,
    /// or hands the guild to another member (the master becomes vice master). Anyone else is refused (no reply).
    /// </summary>
    void OnTitleChange(Session s, MemoryStream b)
    {
        CSReqGuild r = s.Read<CSReqGuild>(b);
        Mine(s, (p, g) =>
        {
            GuildMemberInfo me = Member(g, (uint)p.m_nUid), m = Member(g, r.id);
            if (m == null || m == me || me.title != (uint)EGuildTitleType.GUILD_TITLE_MASTER)
            {
                return;
            }
            switch ((EGuildChangeViceMasterTitleType)r.type)
            {
                case EGuildChangeViceMasterTitleType.CHANGE_UP_TO_VICE_MASTER:
                    m.title = m.title == 0 ? 1u : m.title;
                    break;
                case EGuildChangeViceMasterTitleType.CHANGE_DOWN_FROM_VICE_MASTER:
                    m.title = m.title == 1 ? 0u : m.title;
                    break;
                case EGuildChangeViceMasterTitleType.CHANGE_UP_FROM_VICE_MASTER:
                    m.title = 2;
                    me.title = 1;
                    g.m_kInfo.master_name = m.name;
                    break;
                default:
                    return;
            }
            s.Send(ProtocolType.SC_GUILD_MEMBER_INFO, Self(p, g));
            s.Send(ProtocolType.SC_VICE_MASTER_TITLE_CHANGE, Roster(g));
            SendTo(new[] { m.uid }, ProtocolType.SC_GUILD_MEMBER_INFO, new SCGuildMemberInfo { member_self = m });
        });
    }

    /// <summary>Starts a war of two guilds (null if either is missing or at war): deploying first, each member at home.</summary>
    public GuildWar StartGuildWar(Guild kRed, Guild kBlue)
    {
        if (kRed == null || kBlue == null || kRed.m_kWar != null || kBlue.m_kWar != null)
        {
            return null;
        }
        GuildWar w = new GuildWar { m_kRed = kRed, m_kBlue = kBlue };
        w.m_kOwner[1] = (int)kRed.m_kInfo.id;
        w.m_kOwner[ms_nBuildings] = (int)kBlue.m_kInfo.id;
        kRed.m_kWar = kBlue.m_kWar = w;
        SetWarStage(w, (uint)EGuildWarStage.EGWS_MOVE);
        return w;
    }

    IEnumerable<uint> WarUids(GuildWar w)
    {
        return w.m_kRed.m_kMembers.Concat(w.m_kBlue.m_kMembers).Select(m => m.uid);
    }

    /// <summary>Moves the war to a stage (0 ends it: the guild with more points, red on a tie, wins) and tells both guilds.</summary>
    public void SetWarStage(GuildWar w, uint nStage)
    {
        w.m_kStage.stage = nStage;
        w.m_kStage.stage_end_time = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + (uint)(nStage == (uint)EGuildWarStage.EGWS_MOVE ? ms_nMoveSeconds : ms_nBattleSeconds);
        if (nStage == 0)
        {
            w.m_kStage.guild_id_win = (int)(w.m_kStage.point_blue > w.m_kStage.point_red ? w.m_kBlue : w.m_kRed).m_kInfo.id;
            w.m_kRed.m_kWar = w.m_kBlue.m_kWar = null;
        }
        foreach (GuildMemberInfo m in w.m_kRed.m_kMembers.Concat(w.m_kBlue.m_kMembers))
        {
            WarriorOf(w, m).state = (int)nStage;
        }
        SendTo(WarUids(w), ProtocolType.SC_NOTIFY_GUILD_WAR_STAGE, w.m_kStage);
        foreach (SCNotifyGuildWarPlayerState k in w.m_kWarriors.Values)
        {
            SendTo(WarUids(w), ProtocolType.SC_NOTIFY_GUILD_WAR_PLAYER_STATE, k);
        }
    }

    /// <summary>The war after its stage's end time: the battle follows deploying, the end follows the battle.</summary>
    GuildWar Tick(GuildWar w)
    {
        if (w.m_kStage.stage != 0 && DateTimeOffset.UtcNow.ToUnixTimeSeconds() >= w.m_kStage.stage_end_time)
        {
            SetWarStage(w, w.m_kStage.stage == (uint)EGuildWarStage.EGWS_MOVE ? (uint)EGuildWarStage.EGWS_BATTLE : 0);
        }
        return w;
    }

    /// <summary>A member's warrior, made at the guild's home the first time.</summary>
    SCNotifyGuildWarPlayerState WarriorOf(GuildWar w, GuildMemberInfo m)
    {
        SCNotifyGuildWarPlayerState k;
        if (!w.m_kWarriors.TryGetValue((int)m.uid, out k))
        {
            bool bRed = w.m_kRed.m_kMembers.Contains(m);
            uint nHome = bRed ? 1u : ms_nBuildings;
            k = w.m_kWarriors[(int)m.uid] = new SCNotifyGuildWarPlayerState { player_id = m.uid, name = m.name, guild_id = (int)(bRed ? w.m_kRed : w.m_kBlue).m_kInfo.id,
                state = (int)w.m_kStage.stage, action = (int)EActionStateType.EAST_Stay, from_building = nHome, to_building = nHome };
        }
        return k;
    }

    int MaxBattles(GuildWar w, int nUid)
    {
        int n;
        w.m_kBought.TryGetValue(nUid, out n);
        return ms_nWarBattles + n;
    }

    /// <summary>The war as one player sees it (null war: a blank one).</summary>
    void SendWarInfo(Session s, PlayerState p, GuildWar w)
    {
        SCGuildWarInfo k = new SCGuildWarInfo();
        if (w != null)
        {
            Tick(w);
            GuildMemberInfo me = Member(w.m_kRed, (uint)p.m_nUid) ?? Member(w.m_kBlue, (uint)p.m_nUid);
            k.stage = w.m_kStage;
            k.guild_id_red = (int)w.m_kRed.m_kInfo.id;
            k.guild_id_blue = (int)w.m_kBlue.m_kInfo.id;
            k.name_red = w.m_kRed.m_kInfo.name;
            k.name_blue = w.m_kBlue.m_kInfo.name;
            k.total_member_red = w.m_kRed.m_kMembers.Count;
            k.total_member_blue = w.m_kBlue.m_kMembers.Count;
            k.my_guild_id = me == null ? 0 : (int)GuildOf(p.m_nUid).m_kInfo.id;
            k.guild_title = me == null ? 0 : (int)me.title;
            k.max_battle_count = MaxBattles(w, p.m_nUid);
            w.m_kBought.TryGetValue(p.m_nUid, out k.buy_count);
            for (int i = 1; i <= ms_nBuildings; ++i)
            {
                k.buildings.Add(new SCNotifyBuildingState { building_id = (uint)i, owner_id = w.m_kOwner[i] });
            }
            k.players.AddRange(w.m_kRed.m_kMembers.Concat(w.m_kBlue.m_kMembers).Select(m => WarriorOf(w, m)));
        }
        s.Send(ProtocolType.SC_GUILD_WAR_INFO, k);
    }

    void Notify(GuildWar w, SCNotifyGuildWarPlayerState k)
    {
        SendTo(WarUids(w), ProtocolType.SC_NOTIFY_GUILD_WAR_PLAYER_STATE, k);
        k.defeat_enemy = string.Empty;
        k.target_building = 0;
    }

    void SetOwner(GuildWar w, int nBuilding, int nGuild, string strBy)
    {
        w.m_kOwner[nBuilding] = nGuild;
        w.m_kFeeds.Add(new GuildWarBattleFeed { op_type = 2, guild_id_1 = nGuild, name_1 = strBy, extra_data = nBuilding, time = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
        AddPoints(w, nGuild, 10);
        SendTo(WarUids(w), ProtocolType.SC_NOTIFY_BUILDING_STATE, new SCNotifyBuildingState { building_id = (uint)nBuilding, owner_id = nGuild });
    }

    void AddPoints(GuildWar w, int nGuild, int nPoints)
    {
        if (nGuild == w.m_kRed.m_kInfo.id)
        {
            w.m_kStage.point_red += nPoints;
        }
        else
        {
            w.m_kStage.point_blue += nPoints;
        }
        SendTo(WarUids(w), ProtocolType.SC_NOTIFY_GUILD_WAR_STAGE, w.m_kStage);
    }

    /// <summary>
    /// A war act: 0 views a building; 1 defends one's own building (deploying only); 2 goes along the path to a building
    /// (the battle only, with battles left, not while moving or fighting): an empty enemy or free building is taken, an
    /// enemy there is fought in a battle (a SC_PRO_BATTLE_INFO); 4 takes the building won, 5 leaves it. Others are refused.
    /// </summary>
    void OnWarAct(Session s, MemoryStream b)
    {
        CSReqGuildWarAct r = s.Read<CSReqGuildWarAct>(b);
        PlayerState p = s.m_kPlayer;
        Guild g = p == null ? null : GuildOf(p.m_nUid);
        GuildWar w = g == null || g.m_kWar == null ? null : Tick(g.m_kWar);
        if (w == null || w.m_kStage.stage == 0 || r.building_id > ms_nBuildings)
        {
            return;
        }
        int nBuilding = (int)r.building_id, nGuild = (int)g.m_kInfo.id;
        SCNotifyGuildWarPlayerState k = WarriorOf(w, Member(g, (uint)p.m_nUid));
        if (r.act_type == 0)
        {
            SCViewBuilding v = new SCViewBuilding { building_id = r.building_id };
            v.players.AddRange(w.m_kWarriors.Values.Where(x => x.from_building == r.building_id));
            s.Send(ProtocolType.SC_VIEW_BUILDING, v);
        }
        else if (r.act_type == (int)EGuildWarActionType.EGWAT_DEFEND)
        {
            if (w.m_kStage.stage == (uint)EGuildWarStage.EGWS_MOVE && nBuilding > 0 && w.m_kOwner[nBuilding] == nGuild)
            {
                k.act = r.act_type;
                k.from_building = k.to_building = r.building_id;
                Notify(w, k);
            }
        }
        else if (r.act_type == (int)EGuildWarActionType.EGWAT_MOVE)
        {
            if (w.m_kStage.stage != (uint)EGuildWarStage.EGWS_BATTLE || nBuilding == 0 || k.battle_count >= MaxBattles(w, p.m_nUid)
                || k.action == (int)EActionStateType.EAST_Move || k.action == (int)EActionStateType.EAST_Fight || r.path_nodes.LastOrDefault() != r.building_id)
            {
                return;
            }
            k.act = 0;
            k.from_building = k.to_building = r.building_id;
            SCNotifyGuildWarPlayerState e = w.m_kOwner[nBuilding] == nGuild ? null : w.m_kWarriors.Values.FirstOrDefault(x => x.guild_id != nGuild && x.from_building == r.building_id);
            if (e != null)
            {
                k.battle_count++;
                k.action = (int)EActionStateType.EAST_Fight;
                w.m_kBattles[p.m_nUid] = (int)e.player_id;
                s.Send(ProtocolType.SC_PRO_BATTLE_INFO, WarBattle(p, e));
            }
            else if (w.m_kOwner[nBuilding] != nGuild)
            {
                SetOwner(w, nBuilding, nGuild, k.name);
            }
            Notify(w, k);
        }
        else if (r.act_type == 4 && k.target_building != 0)
        {
            k.target_building = 0;
            k.left_time = 0;
            if (!w.m_kWarriors.Values.Any(x => x.guild_id != nGuild && x.from_building == k.from_building))
            {
                SetOwner(w, (int)k.from_building, nGuild, k.name);
            }
        }
        else if (r.act_type == 5)
        {
            k.target_building = 0;
            k.left_time = 0;
        }
    }

    /// <summary>A war battle: the player's troops against the defender's, as a level battle of type EBT_Guild.</summary>
    BattleInfo WarBattle(PlayerState p, SCNotifyGuildWarPlayerState kEnemy)
    {
        PlayerState e;
        m_kPlayers.TryGetValue((int)kEnemy.player_id, out e);
        BattleData d = new BattleData();
        d.type = (int)EBattleType.EBT_Guild;
        d.randnum = (p.m_nUid * 7919 + (int)kEnemy.player_id * 104729 + DateTime.UtcNow.Second) & 0x7fffffff;
        d.runmode = (int)(EDllRunMode.RM_DETERMINISTIC | EDllRunMode.RM_MANUAL);
        d.attack = WarTroop(p, -1);
        d.defence = WarTroop(e, 1);
        BattleInfo kInfo = new BattleInfo();
        kInfo.battledata = d;
        kInfo.iparam.Add((int)kEnemy.from_building);
        return kInfo;
    }

    static BattleTroop WarTroop(PlayerState p, int nSide)
    {
        BattleTroop t = Troop(p == null ? 0 : (uint)p.m_nUid);
        foreach (SCDataTroops.OneTroop o in p == null ? new List<SCDataTroops.OneTroop>() : p.m_kTroops.troops)
        {
            SCDataCards.OneCard c = p.m_kCards.cards.FirstOrDefault(x => o.commandercardguid != 0 && x.guid == o.commandercardguid);
            string[] r = c == null ? null : Row("CSVCard", c.cardID);
            if (r != null)
            {
                int i = t.warriors.Count;
                t.warriors.Add(Warrior(c.cardID, N(r, 9), N(r, 10), N(r, 11), N(r, 12), N(r, 5), N(r, 3), N(r, 4), c.cardLevel, o.zhanfa,
                    nSide * ms_nPosX[i], nSide * ms_nPosY[i], N(r, 13), N(r, 14), N(r, 15)));
            }
        }
        t.zhanli = t.warriors.Sum(w => 2 * (w.nForce + w.nIntelligence + w.nTroops));
        return t;
    }

    /// <summary>
    /// The report of a war battle: the loser goes home (told who beat it), the winner scores a kill and a point; a winner
    /// who attacked may take the building (target_building) once no enemy is left there. False when no war battle was pending.
    /// </summary>
    bool OnWarBattleReport(Session s, BattleInfo kReport)
    {
        PlayerState p = s.m_kPlayer;
        Guild g = p == null ? null : GuildOf(p.m_nUid);
        int nEnemy;
        if (g == null || g.m_kWar == null || !g.m_kWar.m_kBattles.TryGetValue(p.m_nUid, out nEnemy))
        {
            return false;
        }
        GuildWar w = g.m_kWar;
        w.m_kBattles.Remove(p.m_nUid);
        SCNotifyGuildWarPlayerState k = w.m_kWarriors[p.m_nUid], e = w.m_kWarriors[nEnemy];
        SCNotifyGuildWarPlayerState kWin = kReport.bWin ? k : e, kLose = kReport.bWin ? e : k;
        k.action = (int)EActionStateType.EAST_Stay;
        kWin.kill_count++;
        kLose.defeat_enemy = kWin.name;
        kLose.from_building = kLose.to_building = kLose.guild_id == w.m_kRed.m_kInfo.id ? 1u : ms_nBuildings;
        w.m_kFeeds.Add(new GuildWarBattleFeed { op_type = 0, guild_id_1 = kWin.guild_id, name_1 = kWin.name, name_2 = kLose.name, extra_data = 1, time = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
        AddPoints(w, kWin.guild_id, 1);
        if (kReport.bWin && !w.m_kWarriors.Values.Any(x => x.guild_id != k.guild_id && x.from_building == k.from_building))
        {
            k.target_building = k.from_building;
            k.left_time = 10;
        }
        Notify(w, kLose);
        Notify(w, kWin);
        return true;
    }

    /// <summary>The master's (or a vice master's) command in the battle, told to the guild.</summary>
    void OnWarCmd(Session s, MemoryStream b)
    {
        CSReqGuildWarMasterCmd r = s.Read<CSReqGuildWarMasterCmd>(b);
        Mine(s, (p, g) =>
        {
            if (g != null && g.m_kWar != null && Member(g, (uint)p.m_nUid).title > 0 && g.m_kWar.m_kStage.stage == (uint)EGuildWarStage.EGWS_BATTLE)
            {
                SendTo(g.m_kMembers.Select(m => m.uid), ProtocolType.SC_GUILD_WAR_MASTER_CMD, new SCGuildWarMasterCmd { building_id = r.building_id, cmd_type = r.cmd_type });
            }
        });
    }

    /// <summary>Event GE_GUILD_WAR_BUY_BATTLE_COUNT: one more battle at the CSVGuildBuy price of this purchase. False for other events.</summary>
    bool OnBuyWarBattle(Session s, GameEvent e)
    {
        if (s.m_kPlayer == null || e.eventtype != (int)EGameEvent.GE_GUILD_WAR_BUY_BATTLE_COUNT)
        {
            return false;
        }
        PlayerState p = s.m_kPlayer;
        Guild g = GuildOf(p.m_nUid);
        if (g != null && g.m_kWar != null)
        {
            int nBought;
            g.m_kWar.m_kBought.TryGetValue(p.m_nUid, out nBought);
            string[] r = Table("CSVGuildBuy").FirstOrDefault(x => N(x, 0) == nBought + 1);
            if (r != null && p.m_kAssets.money >= N(r, 1))
            {
                p.m_kAssets.money -= N(r, 1);
                g.m_kWar.m_kBought[p.m_nUid] = nBought + 1;
                s.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
                SendWarInfo(s, p, g.m_kWar);
            }
        }
        return true;
    }
}
