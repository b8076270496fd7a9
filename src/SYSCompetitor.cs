/*
 * Caches the competitor ranking and the player's competitor battle state that the server's replies
 * leave in PlayerData, and sends the competitor requests. OnRankInfo keeps the ranking object as
 * read. OnBattleInfo copies the point, season, open and result-show flags and records out of the
 * battle info into fields. Every request is a GameEvent with only its event type set.
 */
using System.Collections.Generic;
using sanguoprotocol;

/// <summary>
/// Keeps the competitor ranking and the player's competitor state from the server, and sends the competitor requests.
/// </summary>
public class SYSCompetitor : Singleton<SYSCompetitor>
{
    public ArenaTotalRank m_kRankInfo;
    public CompetitorInfo m_kBattleInfo;
    public bool m_bShowUI;
    public bool m_bCancelFind;
    public bool m_bOpen;
    public bool m_bResultShow;
    public int m_iCompetitotPoint;
    public int m_iSeasonID;
    public List<CompetitorData> m_kBattleRecordList = new List<CompetitorData>();

    public void OnRankInfo()
    {
        m_kRankInfo = PlayerData.Instance().GetDataObject<ArenaTotalRank>(DataTypeIndex.DTI_CompetitorRankInfo);
    }

    public void OnBattleInfo()
    {
        m_kBattleInfo = PlayerData.Instance().GetDataObject<CompetitorInfo>(DataTypeIndex.DTI_CompetitorBattleInfo);
        // With no battle info stored, the fields keep the values from the last reply.
        if (m_kBattleInfo == null)
        {
            return;
        }
        m_iCompetitotPoint = m_kBattleInfo.iPoint;
        m_iSeasonID = m_kBattleInfo.iSeasonID;
        m_bOpen = m_kBattleInfo.bOpen;
        m_bResultShow = m_kBattleInfo.bResultShow;
        m_kBattleRecordList = m_kBattleInfo.kRecords;
    }

    public void ReqRankInfo()
    {
        Send(ProtocolType.CS_COMPETITOR_REQ_RANK_INFO);
    }

    public void ReqBattleInfo()
    {
        Send(ProtocolType.CS_COMPETITOR_REQ_BATTLE_INFO);
    }

    public void ReqFindTarget()
    {
        Send(ProtocolType.CS_COMPETITOR_FIND_TARGET);
    }

    /// <summary>The search stops at once on this side; the screen closes its search panel on the next frame.</summary>
    public void ReqCancelFindTarget()
    {
        Send(ProtocolType.CS_COMPETITOR_CANCEL_FIND_TARGET);
        // The flag is set after the cancel request is sent, and this class never clears it.
        m_bCancelFind = true;
    }

    public void ReqDoBattle()
    {
        Send(ProtocolType.CS_COMPETITOR_DO_BATTLE_TARGET);
    }

    static void Send(ProtocolType eType)
    {
        GameEvent kEvent = new GameEvent();
        // The same ProtocolType serves as both the event type and the message id, and no int or
        // string parameters are added.
        kEvent.eventtype = (int)eType;
        Game.Instance().GetNetMsgSender().Send(kEvent, eType);
    }
}
