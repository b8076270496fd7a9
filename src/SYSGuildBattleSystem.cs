/*
 * Mirrors the guild war state sent by the server. Each OnXxx method reads the latest object of its
 * kind from PlayerData through Take, which increments m_nBattleDirty, and merges it into the stage
 * fields, the building and warrior dictionaries, and the player's own fields. OnGuildWarInfo is
 * the full snapshot: it clears both dictionaries and rebuilds them, so later notices only patch
 * what it set up. The battle feed comes straight from the network handler and is counted in
 * m_nFeedDirty instead. Kill notices from every warrior update queue up until GetNoticeKillInfo
 * takes them one per call.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using sanguoprotocol;

/// <summary>
/// Keeps the guild war messages from the server; m_nBattleDirty counts the changes for the war screens.
/// From them: the two guilds (red, blue), the stage, the buildings' owners, each warrior's act and the
/// player's own state; the battle feed (m_nFeedDirty counts it) and the kills to announce.
/// </summary>
public class SYSGuildBattleSystem : Singleton<SYSGuildBattleSystem>
{
    /// <summary>
    /// Incremented by every Take, so a screen can compare it with the value it last saw to know
    /// whether to redraw.
    /// </summary>
    public int m_nBattleDirty;
    public int m_nFeedDirty;
    public bool m_bFighting;
    public bool m_bFightingWhenEnter;
    public bool m_bKicked;
    public bool m_bStageDeploy;
    public SCGuildWarInfo m_kWarInfo;
    public SCViewBuilding m_kViewBuilding;
    public SCNotifyBuildingState m_kBuildingState;
    public SCNotifyGuildWarPlayerState m_kPlayerState;
    public SCNotifyGuildWarStage m_kWarStage;
    public SCGuildWarMasterCmd m_kMasterCmd;

    public EViewType m_eCurrentView = EViewType.EVT_None;
    public EActionStateType m_eMyStatyType = EActionStateType.EAST_None;
    public EGuideState m_ePreviewPath = EGuideState.Over;
    /// <summary>
    /// Starting at -100 makes Time.time minus either value at least 100 seconds until a command
    /// arrives.
    /// </summary>
    public float m_fCmdTime = -100f;
    public float m_fLastCmdTime = -100f;
    public uint m_iStage;
    public uint m_iStageEndTime;
    public int m_iGuildIDRed;
    public int m_iGuildIDBlue;
    public int m_iGuildIDWin;
    public int m_iServerIDRed;
    public string m_strNameRed = string.Empty;
    public string m_strNameBlue = string.Empty;
    public int m_iPointRed;
    public int m_iPointBlue;
    public int m_iTotalMemberRed;
    public int m_iTotalMemberBlue;
    public int m_iMyGuildID;
    public int m_iGuildTitle;
    public int m_iMaxBattleCount;
    public int m_iMyBattleCount;
    public int m_iMyKillCount;
    public int m_iBuyCount;
    /// <summary>The player's war stage (EGuildWarStage) as the server has it; -1 while the player has no warrior.</summary>
    public int m_iMyState = -1;
    public uint m_iMyCityID;
    public uint m_iTired;
    public int m_iCityID;
    public int m_iCmdBuilding;
    public int m_iDefenceCity;
    public int m_iTargetBuilding;
    public string m_sDefeatEnemy = string.Empty;

    private SCGuildWarBattleFeed m_kFeed;
    private Dictionary<int, GuildBattleBuildingData> m_kBuildings = new Dictionary<int, GuildBattleBuildingData>();
    private Dictionary<int, GuildBattleWarriorData> m_kWarriors = new Dictionary<int, GuildBattleWarriorData>();
    /// <summary>
    /// Kill notices are queued in arrival order and taken one per GetNoticeKillInfo call.
    /// </summary>
    private Queue<string> m_kKillInfo = new Queue<string>();

    public SYSGuildBattleSystem()
    {
        // The handler is registered in the constructor, so each instance of the singleton
        // registers it once.
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_GUILD_WAR_ROUND_BATTLE_FEED, OnBattleFeed);
    }

    private T Take<T>(DataTypeIndex eIndex)
    {
        // The counter goes up before the read and so counts every call, whatever the read returns.
        m_nBattleDirty++;
        return PlayerData.Instance().GetDataObject<T>(eIndex);
    }

    public void OnGuildWarInfo()
    {
        m_kWarInfo = Take<SCGuildWarInfo>(DataTypeIndex.DTI_GuildWarInfo);
        m_iGuildIDRed = m_kWarInfo.guild_id_red;
        m_iGuildIDBlue = m_kWarInfo.guild_id_blue;
        m_iServerIDRed = m_kWarInfo.server_id_red;
        m_strNameRed = m_kWarInfo.name_red;
        m_strNameBlue = m_kWarInfo.name_blue;
        m_iTotalMemberRed = m_kWarInfo.total_member_red;
        m_iTotalMemberBlue = m_kWarInfo.total_member_blue;
        m_iMyGuildID = m_kWarInfo.my_guild_id;
        m_iGuildTitle = m_kWarInfo.guild_title;
        m_iMaxBattleCount = m_kWarInfo.max_battle_count;
        m_iBuyCount = m_kWarInfo.buy_count;
        // The player's own state is reset and is only set again if the player appears in the
        // players list below.
        m_iMyState = -1;
        // Both dictionaries are cleared, so the snapshot replaces, rather than adds to, any
        // earlier data.
        m_kBuildings.Clear();
        m_kWarriors.Clear();
        // The stage is set before buildings and warriors. SetWarrior reads m_iMaxBattleCount,
        // which is set above, so the field assignments must come first.
        SetStage(m_kWarInfo.stage);
        m_kWarInfo.buildings.ForEach(SetBuilding);
        m_kWarInfo.players.ForEach(SetWarrior);
        // Records whether the player was already fighting when the snapshot arrived, before any
        // later notice changes m_bFighting.
        m_bFightingWhenEnter = m_bFighting;
    }

    public void OnViewBuildingInfo()
    {
        m_kViewBuilding = Take<SCViewBuilding>(DataTypeIndex.DTI_GuildWarBuildingView);
        // Only the warriors of the viewed building are merged; every other warrior keeps its
        // earlier data.
        m_kViewBuilding.players.ForEach(SetWarrior);
    }

    public void OnNotifyBuildingState()
    {
        m_kBuildingState = Take<SCNotifyBuildingState>(DataTypeIndex.DTI_GuildWarBuildingState);
        SetBuilding(m_kBuildingState);
    }

    public void OnNotifyPlayerState()
    {
        m_kPlayerState = Take<SCNotifyGuildWarPlayerState>(DataTypeIndex.DTI_GuildWarPlayerState);
        SetWarrior(m_kPlayerState);
    }

    public void OnNotifyWarStage()
    {
        m_kWarStage = Take<SCNotifyGuildWarStage>(DataTypeIndex.DTI_GuildWarStage);
        SetStage(m_kWarStage);
    }

    public void OnNotifyCmd()
    {
        m_kMasterCmd = Take<SCGuildWarMasterCmd>(DataTypeIndex.DTI_GuildWarCmd);
        m_iCmdBuilding = (int)m_kMasterCmd.building_id;
        // Records when the command arrived, in Time.time seconds.
        m_fLastCmdTime = Time.time;
    }

    void OnBattleFeed(int iMsgType, MemoryStream kStream)
    {
        m_kFeed = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCGuildWarBattleFeed)) as SCGuildWarBattleFeed;
        // The feed does not change m_nBattleDirty; only m_nFeedDirty counts it.
        m_nFeedDirty++;
    }

    void SetStage(SCNotifyGuildWarStage kStage)
    {
        m_iStage = kStage.stage;
        m_iStageEndTime = kStage.stage_end_time;
        m_iPointRed = kStage.point_red;
        m_iPointBlue = kStage.point_blue;
        m_iGuildIDWin = kStage.guild_id_win;
    }

    void SetBuilding(SCNotifyBuildingState kState)
    {
        // A building is created the first time any notice names it; after that only its owner
        // changes.
        GuildBattleBuildingData d = GetBuildingData((int)kState.building_id);
        if (d == null)
        {
            d = new GuildBattleBuildingData();
            m_kBuildings[(int)kState.building_id] = d;
        }
        d.m_iOwnerID = kState.owner_id;
    }

    void SetWarrior(SCNotifyGuildWarPlayerState p)
    {
        GuildBattleWarriorData d = GetWarriorData((int)p.player_id);
        if (d == null)
        {
            d = new GuildBattleWarriorData();
            m_kWarriors[(int)p.player_id] = d;
        }
        // Computed before the record is overwritten: it is true when the warrior starts defending,
        // or moves its defence to another building. For example, defending building 3 and then
        // building 5 gives true, while a second notice for building 5 gives false.
        bool bNewDefence = p.act == (int)EGuildWarActionType.EGWAT_DEFEND && (d.m_iState != p.act || d.m_iToBuilding != p.to_building);
        d.m_iGuildID = p.guild_id;
        d.m_iState = p.act;
        d.m_iFromBuilding = (int)p.from_building;
        d.m_iToBuilding = (int)p.to_building;
        // The server's remaining time is turned into an absolute Time.time deadline.
        d.m_fEndTime = Time.time + p.left_time;
        // A warrior stays alive while battle_count is below the war's maximum. For example, with a
        // maximum of 3, a count of 3 means the warrior is out.
        d.m_bAlive = p.battle_count < m_iMaxBattleCount;
        // A kill notice is queued for any warrior with a defeat to report, not only the player.
        if (p.defeat_enemy != string.Empty)
        {
            m_kKillInfo.Enqueue(string.Format(ConstString.UI_GuildWar_Info_1, p.defeat_enemy, p.name, 1));
        }
        // Everything after this point applies only when the notice is about the player.
        if (p.player_id != PlayerData.Instance().GetPlayerID())
        {
            return;
        }
        m_iMyState = p.state;
        m_eMyStatyType = (EActionStateType)p.action;
        m_bFighting = m_eMyStatyType == EActionStateType.EAST_Fight;
        m_iMyCityID = p.from_building;
        m_iMyBattleCount = p.battle_count;
        m_iMyKillCount = p.kill_count;
        m_iTired = p.tired;
        // A target of 0 keeps the previous target building.
        m_iTargetBuilding = p.target_building != 0 ? (int)p.target_building : m_iTargetBuilding;
        // An empty name keeps the previous defeated enemy.
        m_sDefeatEnemy = p.defeat_enemy != string.Empty ? p.defeat_enemy : m_sDefeatEnemy;
        if (bNewDefence)
        {
            m_iDefenceCity = (int)p.to_building;
        }
    }

    /// <summary>Goes to the guild war: asks for its state and loads the war scene (its view is the war screen).</summary>
    public void EnterGuildWar()
    {
        // The info request goes out before the scene load starts, and the view is set to normal.
        Game.Instance().GetNetMsgSender().Send(new CSReqGuild(), ProtocolType.CS_REQ_GUILD_WAR_INFO);
        m_eCurrentView = EViewType.EVT_Normal;
        Game.Instance().LoadScene(ELevel.LVL_Guild_Battle, true, true, 0);
    }

    public void RequestFeed(int nGuildRed, int nGuildBlue)
    {
        CSReqGuildWarBattleFeed kReq = new CSReqGuildWarBattleFeed();
        kReq.guild_id_a = nGuildRed;
        kReq.guild_id_b = nGuildBlue;
        Game.Instance().GetNetMsgSender().Send(kReq, ProtocolType.CS_REQ_GUILD_WAR_ROUND_BATTLE_FEED);
    }

    public SCGuildWarBattleFeed GetBattleFeed()
    {
        return m_kFeed;
    }

    /// <summary>True when the player's guild fights in this war (else the player watches).</summary>
    public bool GetJoin()
    {
        // A guild ID of 0 means the player's guild is not fighting in this war.
        return m_iMyGuildID != 0;
    }

    public GuildBattleBuildingData GetBuildingData(int nBuildingID)
    {
        GuildBattleBuildingData d;
        return m_kBuildings.TryGetValue(nBuildingID, out d) ? d : null;
    }

    public GuildBattleWarriorData GetWarriorData(int nPlayerID)
    {
        GuildBattleWarriorData d;
        return m_kWarriors.TryGetValue(nPlayerID, out d) ? d : null;
    }

    /// <summary>The warriors of a side that still have battles left.</summary>
    public int GetAliveCount(EGuildType eType)
    {
        // Any type other than EGT_RED counts the blue guild.
        int nGuild = eType == EGuildType.EGT_RED ? m_iGuildIDRed : m_iGuildIDBlue;
        int n = 0;
        foreach (GuildBattleWarriorData d in m_kWarriors.Values)
        {
            // Only warriors that the last snapshot or later notices reported are counted.
            n += d.m_iGuildID == nGuild && d.m_bAlive ? 1 : 0;
        }
        return n;
    }

    public string GetCityName(int nBuildingID)
    {
        return ConstString.Lan("UI_GuildWar_City" + nBuildingID);
    }

    public string GetBuildName(int nBuildingID)
    {
        // A building's name is the same string-table entry as the city's name.
        return GetCityName(nBuildingID);
    }

    /// <summary>The next kill to announce, or empty.</summary>
    public string GetNoticeKillInfo()
    {
        // Each call removes the notice it returns, and an empty queue gives an empty string.
        return m_kKillInfo.Count > 0 ? m_kKillInfo.Dequeue() : string.Empty;
    }

    /// <summary>True while a war is on at kTime (no winner yet, its stage not over); no text is kept for any type.</summary>
    public bool GetTextInfo(EGWTextType eType, System.DateTime kTime, int nParam, out string strText)
    {
        strText = string.Empty;
        // True only in the move or battle stage, with no winner, while the stage end time
        // converted to a date is still after kTime. For example, the battle stage with no winner
        // and an end time later than kTime gives true.
        return (m_iStage == (uint)EGuildWarStage.EGWS_MOVE || m_iStage == (uint)EGuildWarStage.EGWS_BATTLE)
            && m_iGuildIDWin == 0 && UT_TimeSystem.CTimeToDate(m_iStageEndTime) > kTime;
    }
}
