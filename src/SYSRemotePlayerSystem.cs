/*
 * Tracks other players in two tables keyed by player id. View messages from the server, both add
 * and remove, go through one handler that keeps the table of players in view. The detailed profile
 * is asked for with a net event, and once the reply is in PlayerData it is copied into the second
 * table. Entries stay until they are replaced or removed. The getters hand out the live
 * dictionary, or null for a missing profile.
 */
using System.Collections.Generic;
using System.IO;
using sanguoprotocol;

/// <summary>
/// Keeps the players in view in town (the server's view messages) and the detailed profiles of other players
/// that the server sent, by player id.
/// </summary>
public class SYSRemotePlayerSystem : Singleton<SYSRemotePlayerSystem>
{
    public class RemotePlayer
    {
        public uint playerid;
        public string playername;
        public int zhanLevel;
        public int coreWarriorCardId;
        public int coreWarriorSkillId;
        public bool bRobot;
    }

    public class RemotePlayerDetailedInfo
    {
        public uint m_uiPlayerid;
        public string m_strPlayerName;
        public int m_iZhanValue;
        public int m_iArenaLvl;
        public int m_iChallengeDisable;
        public int m_iTechGong;
        public int m_iTechQiang;
        public int m_iTechQi;
        public int m_nWarriorsOnBattle;
        public Card[] m_kWarriorCards;
    }

    /// <summary>
    /// The last raw profile read from PlayerData, kept after it is copied into m_kDetailedInfos.
    /// </summary>
    public SCRemotePlayerDetailedInfo m_kDetailedInfo;
    private Dictionary<uint, RemotePlayer> m_kRemotePlayers = new Dictionary<uint, RemotePlayer>();
    private Dictionary<uint, RemotePlayerDetailedInfo> m_kDetailedInfos = new Dictionary<uint, RemotePlayerDetailedInfo>();

    public SYSRemotePlayerSystem()
    {
        // Add and remove messages share OnPlayerView, which tells them apart by message type.
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_PLAYERVIEW_ADD, OnPlayerView);
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_PLAYERVIEW_REMOVE, OnPlayerView);
    }

    void OnPlayerView(int iMsgType, MemoryStream kStream)
    {
        SCPlayerView kView = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCPlayerView)) as SCPlayerView;
        foreach (SCPlayerView.Player p in kView.players)
        {
            // Every listed player is removed first. An add for an id already in view then replaces
            // the old entry, and a remove simply drops it.
            m_kRemotePlayers.Remove(p.playerid);
            if (iMsgType == (int)ProtocolType.SC_PLAYERVIEW_ADD)
            {
                RemotePlayer k = new RemotePlayer();
                k.playerid = p.playerid;
                k.playername = p.playername;
                k.zhanLevel = p.zhanLevel;
                k.coreWarriorCardId = p.coreWarriorCardId;
                k.coreWarriorSkillId = p.coreWarriorSkillId;
                m_kRemotePlayers[p.playerid] = k;
            }
        }
    }

    public Dictionary<uint, RemotePlayer> GetRemotePlayerInfo()
    {
        // Returns the live table, so callers see later view changes through it.
        return m_kRemotePlayers;
    }

    public RemotePlayerDetailedInfo GetRemotePlayerDetailedInfo(uint uiPlayerID)
    {
        RemotePlayerDetailedInfo k;
        // An id with no profile received yet gives null.
        m_kDetailedInfos.TryGetValue(uiPlayerID, out k);
        return k;
    }

    public void ReqRemotePlayerDetailedInfo(uint uiPlayerID)
    {
        GameEvent kEvent = new GameEvent();
        kEvent.eventtype = (int)ProtocolType.CS_REQ_REMOTEPLAYER_DETAILEDINFO;
        // The player id travels as the event's only int parameter.
        kEvent.intparam.Add((int)uiPlayerID);
        Game.Instance().GetNetMsgSender().Send(kEvent, ProtocolType.CS_REQ_REMOTEPLAYER_DETAILEDINFO);
    }

    /// <summary>tech_lv holds the bow, spear and cavalry levels; cards the warriors on battle.</summary>
    public void OnReceiveRemotePlayerDetailedInfo()
    {
        m_kDetailedInfo = PlayerData.Instance().GetDataObject<SCRemotePlayerDetailedInfo>(DataTypeIndex.DTI_RemotePlayerDetailedInfo);
        if (m_kDetailedInfo == null)
        {
            // Nothing is stored when PlayerData holds no profile.
            return;
        }
        RemotePlayerDetailedInfo k = new RemotePlayerDetailedInfo();
        k.m_uiPlayerid = m_kDetailedInfo.plid;
        k.m_strPlayerName = m_kDetailedInfo.name;
        k.m_iZhanValue = m_kDetailedInfo.zhanli;
        k.m_iArenaLvl = m_kDetailedInfo.arena_lv;
        k.m_iChallengeDisable = m_kDetailedInfo.challenge_disable;
        List<int> kTech = m_kDetailedInfo.tech_lv;
        // Missing tech levels count as 0; e.g. tech_lv [3, 5] gives bow 3, spear 5 and cavalry 0.
        k.m_iTechGong = kTech.Count > 0 ? kTech[0] : 0;
        k.m_iTechQiang = kTech.Count > 1 ? kTech[1] : 0;
        k.m_iTechQi = kTech.Count > 2 ? kTech[2] : 0;
        // Each card the server sent becomes a Card built from its id, level and advance level, and
        // their count is the number of warriors on battle.
        k.m_kWarriorCards = m_kDetailedInfo.cards.ConvertAll(c => new Card(c.cardID, c.caredLevel, c.cardAdvLevel)).ToArray();
        k.m_nWarriorsOnBattle = k.m_kWarriorCards.Length;
        // A new profile for the same id replaces the old one.
        m_kDetailedInfos[k.m_uiPlayerid] = k;
    }
}
