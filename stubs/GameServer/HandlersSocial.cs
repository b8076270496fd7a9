// Stands in for the game's server: friends (requests, accept, refuse, delete, gifts), the skills lent for a battle, chat, other players' profiles, the players in view, rank lists, renaming and the challenge toggle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using sanguoprotocol;

public partial class GameServer
{
    /// <summary>One player's friends, the players asking to be one, friend points and gifts received.</summary>
    public class SocialState
    {
        public List<int> m_kFriends = new List<int>();
        public List<int> m_kRequests = new List<int>();
        public int m_nFriendValue = 300;
        public int m_nGifts;
    }

    // A friend list's size; a gift's cost in friend points and the military orders it gives (UIFriend: value / 10); gifts a day (UIFriendBaseItem: n/3).
    const int ms_nFriendLimit = 50, ms_nGiftCost = 150, ms_nMaxGifts = 3;
    // The rename's cost (UICharacterInfo), the longest name, and the reserved slot of the challenge toggle (UICharacterInfo).
    const int ms_nRenameCost = 50, ms_nMaxName = 10, ms_nReservedChallenge = 4;
    const int ms_nTopListRows = 50;
    // The rows of the formation screen's friend panel (UIFriendSelectPanel).
    const int ms_nStrangerSkillRows = 20;
    // EAddFriendEventType (success 0) and ChangeNameType, which the client keeps internal.
    const int EAFET_IsFriend = 1, EAFET_TargetFriendFull = 2, EAFET_MyFriendFull = 3, CNT_NameAlreadyExisted = 0, CNT_InvalidChangeName = 1, CNT_ChangeNameOK = 2;

    public readonly Dictionary<int, SocialState> m_kSocialStates = new Dictionary<int, SocialState>();

    /// <summary>Called at the end of RegisterHandlers; the enter-game and game-event handlers already there still run.</summary>
    void RegisterSocialHandlers()
    {
        RegisterAfter(ProtocolType.N_ENTER_GAME, (s, b) =>
        {
            if (s.m_kPlayer != null)
            {
                SendFriends(s.m_kPlayer);
                ShowInView(s);
            }
        });
        RegisterAfter(ProtocolType.CS_CREATE_CHAR, (s, b) =>
        {
            ShowInView(s);
        });
        Register(ProtocolType.CS_FRIEND_REQ_INFO, (s, b) => Mine(s, p => SendFriends(p)));
        Register(ProtocolType.CS_FRIEND_REQ_PLAYERID, (s, b) => Mine(s, p => OnFriendRequest(s, p, IntParam(s, b))));
        Register(ProtocolType.CS_FRIEND_CONFIRM, (s, b) => Mine(s, p => OnFriendConfirm(p, IntParam(s, b))));
        Register(ProtocolType.CS_REQ_REFUSE_FRIEND, (s, b) => Mine(s, p =>
        {
            Social(p).m_kRequests.Remove(IntParam(s, b));
            SendFriends(p);
        }));
        Register(ProtocolType.CS_FRIEND_REMOVE, (s, b) => Mine(s, p => OnFriendRemove(p, IntParam(s, b))));
        Register(ProtocolType.CS_FRIEND_ADD_JUNLIN, (s, b) => Mine(s, p => OnFriendGift(p, IntParam(s, b))));
        Register(ProtocolType.CS_STRANGER_SKILL, (s, b) => Mine(s, p => s.Send(ProtocolType.SC_STRANGER_SKILL, StrangerSkills(p))));
        Register(ProtocolType.CS_FRIEND_REQ_SKILL, (s, b) => Mine(s, p => Battles(p).m_nFriend = IntParam(s, b)));
        Register(ProtocolType.CHAT_MSG, (s, b) => Mine(s, p => OnChat(p, s.Read<ChatMsg>(b))));
        Register(ProtocolType.CS_GET_PLAYER_BASIC_INFO, (s, b) => Mine(s, p => s.Send(ProtocolType.CS_GET_PLAYER_BASIC_INFO, BasicInfo(s.Read<CSGetPlayerBasicInfo>(b).plid))));
        Register(ProtocolType.CS_REQ_REMOTEPLAYER_DETAILEDINFO, (s, b) => Mine(s, p => SendDetailedInfo(s, IntParam(s, b))));
        Register(ProtocolType.CS_TOPLIST_QUERY, (s, b) => Mine(s, p => s.Send(ProtocolType.SC_TOPLIST_REP, TopList(p, IntParam(s, b)))));
        RegisterFirst<GameEvent>(ProtocolType.SC_GAME_EVENT, OnSocialEvent);
    }

    public SocialState Social(PlayerState p)
    {
        return StateOf(m_kSocialStates, p);
    }

    /// <summary>The player id a friend, profile or rank request names (its first int).</summary>
    static int IntParam(Session s, MemoryStream b)
    {
        GameEvent e = s.Read<GameEvent>(b);
        return e.intparam.Count > 0 ? e.intparam[0] : 0;
    }

    List<Session> OnlineSessions()
    {
        lock (m_kSessions)
        {
            return m_kSessions.Where(o => o.m_kPlayer != null).ToList();
        }
    }

    Session SessionOf(int nUid)
    {
        return OnlineSessions().FirstOrDefault(o => o.m_kPlayer.m_nUid == nUid);
    }

    PlayerState Player(int nUid)
    {
        PlayerState p;
        m_kPlayers.TryGetValue(nUid, out p);
        return p != null && !string.IsNullOrEmpty(p.m_kUser.playername) ? p : null;
    }

    static SCDataCards.OneCard LeadCard(PlayerState p)
    {
        return p.m_kTroops.troops.Select(t => p.m_kCards.cards.FirstOrDefault(c => t.commandercardguid != 0 && c.guid == t.commandercardguid)).FirstOrDefault(c => c != null);
    }

    FriendData Friend(PlayerState p)
    {
        SCDataCards.OneCard c = LeadCard(p);
        string[] r = c != null ? Row("CSVCard", c.cardID) : null;
        return new FriendData { iPlayerID = p.m_nUid, strName = p.m_kUser.playername, iCardID = c != null ? c.cardID : 0, iSkill = r != null ? N(r, 12) : 0, iCharType = p.m_kUser.avatarmodel,
            iZhanli = Power(p), iReciveGiftCount = Social(p).m_nGifts, bOnLine = SessionOf(p.m_nUid) != null ? 1 : 0, iRankType = -1 };
    }

    /// <summary>The player's friends and requests, to the player if online.</summary>
    void SendFriends(PlayerState p)
    {
        Session s = SessionOf(p.m_nUid);
        if (s == null)
        {
            return;
        }
        SocialState k = Social(p);
        FriendAesst kAsset = new FriendAesst { iFriendLimit = ms_nFriendLimit, iFriendValue = k.m_nFriendValue };
        kAsset.kFriendAesst.AddRange(k.m_kFriends.Select(Player).Where(o => o != null).Select(Friend));
        FriendReqList kReqs = new FriendReqList();
        kReqs.kFriendReqList.AddRange(k.m_kRequests.Select(Player).Where(o => o != null).Select(Friend));
        s.Send(ProtocolType.SC_FRIEND_ASSET, kAsset);
        s.Send(ProtocolType.SC_FRIEND_REQ_LIST, kReqs);
    }

    /// <summary>The players who lend a skill for a battle: the friends, then the other named players (those online first), each with a lead card whose card and skill it lends.</summary>
    FriendReqList StrangerSkills(PlayerState p)
    {
        List<int> kFriends = Social(p).m_kFriends;
        FriendReqList k = new FriendReqList();
        k.kFriendReqList.AddRange(kFriends.Select(Player).Concat(m_kPlayers.Keys.Where(n => n != p.m_nUid && !kFriends.Contains(n)).OrderBy(n => SessionOf(n) == null).Select(Player))
            .Where(o => o != null && LeadCard(o) != null).Take(ms_nStrangerSkillRows).Select(Friend));
        return k;
    }

    /// <summary>Answers with GE_FriendReq: an EAddFriendEventType, or -1 when no other player has that id; the request goes to the other's list.</summary>
    void OnFriendRequest(Session s, PlayerState p, int nUid)
    {
        PlayerState o = nUid != p.m_nUid ? Player(nUid) : null;
        int nResult = -1;
        if (o != null)
        {
            SocialState k = Social(p), ko = Social(o);
            nResult = k.m_kFriends.Contains(nUid) ? EAFET_IsFriend : k.m_kFriends.Count >= ms_nFriendLimit ? EAFET_MyFriendFull : ko.m_kFriends.Count >= ms_nFriendLimit ? EAFET_TargetFriendFull : 0;
            if (nResult == 0 && !ko.m_kRequests.Contains(p.m_nUid))
            {
                ko.m_kRequests.Add(p.m_nUid);
                SendFriends(o);
            }
        }
        GameEvent e = new GameEvent { eventtype = (int)EGameEvent.GE_FriendReq };
        e.intparam.Add(nResult);
        s.Send(ProtocolType.SC_GAME_EVENT, e);
    }

    void OnFriendConfirm(PlayerState p, int nUid)
    {
        PlayerState o = Player(nUid);
        SocialState k = Social(p);
        if (o != null && k.m_kRequests.Remove(nUid) && !k.m_kFriends.Contains(nUid) && k.m_kFriends.Count < ms_nFriendLimit && Social(o).m_kFriends.Count < ms_nFriendLimit)
        {
            k.m_kFriends.Add(nUid);
            Social(o).m_kFriends.Add(p.m_nUid);
            Social(o).m_kRequests.Remove(p.m_nUid);
            SendFriends(o);
        }
        SendFriends(p);
    }

    void OnFriendRemove(PlayerState p, int nUid)
    {
        Social(p).m_kFriends.Remove(nUid);
        PlayerState o = Player(nUid);
        if (o != null)
        {
            Social(o).m_kFriends.Remove(p.m_nUid);
            SendFriends(o);
        }
        SendFriends(p);
    }

    /// <summary>A gift costs the giver friend points and gives the friend military orders, up to 3 gifts received.</summary>
    void OnFriendGift(PlayerState p, int nUid)
    {
        PlayerState o = Player(nUid);
        SocialState k = Social(p);
        if (o != null && k.m_kFriends.Contains(nUid) && k.m_nFriendValue >= ms_nGiftCost && Social(o).m_nGifts < ms_nMaxGifts)
        {
            k.m_nFriendValue -= ms_nGiftCost;
            Social(o).m_nGifts++;
            o.m_kAssets.nMilitaryOrder += ms_nGiftCost / 10;
            Session so = SessionOf(nUid);
            if (so != null)
            {
                so.Send(ProtocolType.SC_DATA_MYASSETS, o.m_kAssets);
            }
            SendFriends(o);
        }
        SendFriends(p);
    }

    /// <summary>The sender is filled in; world messages go to everyone online, guild ones to the guild, private ones to both players.</summary>
    void OnChat(PlayerState p, ChatMsg m)
    {
        SCDataCards.OneCard c = LeadCard(p);
        m.iSrcID = (uint)p.m_nUid;
        m.strSrcName = p.m_kUser.playername ?? "";
        m.iHeadCardID = c != null ? c.cardID : 0;
        m.iZhanliLevel = Power(p);
        m.iRankType = -1;
        IEnumerable<Session> kTo = OnlineSessions();
        if (m.iChatType == (int)EChatMsgType.CMT_Group)
        {
            Guild g = GuildOf(p.m_nUid);
            kTo = kTo.Where(o => o.m_kPlayer == p || (g != null && g.m_kMembers.Any(u => u.uid == o.m_kPlayer.m_nUid)));
        }
        else if (m.iChatType == (int)EChatMsgType.CMT_Friend)
        {
            kTo = kTo.Where(o => o.m_kPlayer == p || o.m_kPlayer.m_nUid == m.iDstID);
        }
        foreach (Session o in kTo)
        {
            o.Send(ProtocolType.CHAT_MSG, m);
        }
    }

    static List<int> TechLevels(PlayerState p)
    {
        List<SCDataSoldiresTech.Soldire> t = p.m_kTech.soldires;
        return new List<int> { t[1].level, t[0].level, t[2].level };
    }

    /// <summary>err 1 when no player has the id; tech_lv: bow, spear, cavalry; the troops' leaders.</summary>
    SCGetPlayerBasicInfo BasicInfo(uint nUid)
    {
        PlayerState o = Player((int)nUid);
        if (o == null)
        {
            return new SCGetPlayerBasicInfo { err = 1, plid = nUid };
        }
        SCGetPlayerBasicInfo k = new SCGetPlayerBasicInfo { plid = nUid, name = o.m_kUser.playername, zhanli = Power(o), arena_lv = Arena(o).m_kAesst.iArenaLevel };
        k.tech_lv.AddRange(TechLevels(o));
        k.warr_card_id.AddRange(Leaders(o).Select(c => c.cardID));
        return k;
    }

    static IEnumerable<SCDataCards.OneCard> Leaders(PlayerState p)
    {
        return p.m_kTroops.troops.Select(t => p.m_kCards.cards.FirstOrDefault(c => t.commandercardguid != 0 && c.guid == t.commandercardguid)).Where(c => c != null);
    }

    void SendDetailedInfo(Session s, int nUid)
    {
        PlayerState o = Player(nUid);
        if (o == null)
        {
            return;
        }
        List<int> kReserved = Town(o).m_kReserved.Int32Data;
        SCRemotePlayerDetailedInfo k = new SCRemotePlayerDetailedInfo { plid = (uint)nUid, name = o.m_kUser.playername, zhanli = Power(o), arena_lv = Arena(o).m_kAesst.iArenaLevel,
            challenge_disable = kReserved.Count > ms_nReservedChallenge ? kReserved[ms_nReservedChallenge] : 0 };
        k.tech_lv.AddRange(TechLevels(o));
        k.cards.AddRange(Leaders(o).Select(c => new SingleCard { guid = c.guid, cardID = c.cardID, caredLevel = c.cardLevel, cardAdvLevel = c.cardAdvLevel }));
        s.Send(ProtocolType.SC_REMOTEPLAYER_DETAILEDINFO, k);
    }

    /// <summary>A named player and the other named players online come into each other's view.</summary>
    void ShowInView(Session s)
    {
        if (s.m_kPlayer == null || Player(s.m_kPlayer.m_nUid) == null)
        {
            return;
        }
        SCPlayerView kView = new SCPlayerView();
        foreach (Session o in OnlineSessions().Where(o => o != s && Player(o.m_kPlayer.m_nUid) != null))
        {
            kView.players.Add(ViewPlayer(o.m_kPlayer));
            SCPlayerView kMe = new SCPlayerView();
            kMe.players.Add(ViewPlayer(s.m_kPlayer));
            o.Send(ProtocolType.SC_PLAYERVIEW_ADD, kMe);
        }
        s.Send(ProtocolType.SC_PLAYERVIEW_ADD, kView);
    }

    /// <summary>A player whose connection ended (and who has no other) leaves the view of the named players online.</summary>
    void HideFromView(Session s)
    {
        lock (m_kLock)
        {
            List<Session> kOnline = OnlineSessions();
            if (s.m_kPlayer == null || Player(s.m_kPlayer.m_nUid) == null || kOnline.Any(o => o.m_kPlayer == s.m_kPlayer))
            {
                return;
            }
            SCPlayerView kView = new SCPlayerView();
            kView.players.Add(ViewPlayer(s.m_kPlayer));
            foreach (Session o in kOnline)
            {
                o.Send(ProtocolType.SC_PLAYERVIEW_REMOVE, kView);
            }
        }
    }

    SCPlayerView.Player ViewPlayer(PlayerState p)
    {
        SCDataCards.OneCard c = LeadCard(p);
        return new SCPlayerView.Player { playerid = (uint)p.m_nUid, playername = p.m_kUser.playername ?? "", zhanLevel = ZhanliLevel(p), coreWarriorCardId = c != null ? c.cardID : 0 };
    }

    /// <summary>The player's power tier: the last CSVZhanliLevel row whose lowest power its highest power (reserved value 0) reaches.</summary>
    int ZhanliLevel(PlayerState p)
    {
        return Table("CSVZhanliLevel").Where(r => N(r, 1) <= Reserve(p).Int32Data[(int)EReservedData32Type.RDT32_Zhanli_Max]).Select(r => N(r, 0)).LastOrDefault();
    }

    /// <summary>Rank list 2 ranks by cards held, any other by power; made now, reset at the next midnight (UTC).</summary>
    SCTopList TopList(PlayerState p, int nType)
    {
        Func<PlayerState, int> kValue = o => nType == 2 ? o.m_kCards.cards.Count : Power(o);
        List<PlayerState> kAll = m_kPlayers.Values.Where(o => !string.IsNullOrEmpty(o.m_kUser.playername)).OrderByDescending(kValue).ToList();
        long nNow = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        int nRank = kAll.IndexOf(p);
        SCTopList k = new SCTopList { type = nType, updateTime = (int)nNow, resetTime = (int)(nNow - nNow % 86400 + 86400), myRank = nRank >= 0 && nRank < ms_nTopListRows ? nRank + 1 : -1 };
        k.rows.AddRange(kAll.Take(ms_nTopListRows).Select(o => new SCTopList.Row { playerID = o.m_nUid, name = o.m_kUser.playername, zhanli = Power(o), value = kValue(o) }));
        return k;
    }

    /// <summary>Renaming (SYSEventSystem.GameEvent.ge_changeName) and the challenge toggle; false for other events.</summary>
    bool OnSocialEvent(Session s, GameEvent e)
    {
        PlayerState p = s.m_kPlayer;
        if (p == null)
        {
            return false;
        }
        if (e.eventtype == (int)SYSEventSystem.GameEvent.ge_changeName && e.strparam.Count > 0)
        {
            string strName = e.strparam[0].Trim();
            if (p.m_kAssets.money < ms_nRenameCost)
            {
                return true;
            }
            int nResult = strName.Length < 2 || strName.Length > ms_nMaxName ? CNT_InvalidChangeName
                : m_kPlayers.Values.Any(o => o != p && o.m_kUser.playername == strName) ? CNT_NameAlreadyExisted : CNT_ChangeNameOK;
            if (nResult == CNT_ChangeNameOK)
            {
                p.m_kAssets.money -= ms_nRenameCost;
                p.m_kUser.playername = strName;
                s.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
            }
            GameEvent r = new GameEvent { eventtype = GameEvent.EID_ChangeNameEvent };
            r.intparam.Add(nResult);
            r.strparam.Add(strName);
            s.Send(ProtocolType.SC_GAME_EVENT, r);
            return true;
        }
        if (e.eventtype == (int)SYSEventSystem.GameEvent.ge_changeChallengeDisable && e.intparam.Count > 0)
        {
            List<int> kReserved = Town(p).m_kReserved.Int32Data;
            while (kReserved.Count <= ms_nReservedChallenge)
            {
                kReserved.Add(0);
            }
            kReserved[ms_nReservedChallenge] = e.intparam[0] != 0 ? 1 : 0;
            s.Send(ProtocolType.SC_RESERVED_ASSET, Town(p).m_kReserved);
            return true;
        }
        return false;
    }
}
