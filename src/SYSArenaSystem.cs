using sanguoprotocol;

/// <summary>
/// Keeps the player's arena state, the current opponent, the ranking and the battle records, and sends the arena requests.
/// </summary>
public class SYSArenaSystem : Singleton<SYSArenaSystem>
{
    public ArenaAesst m_kArenaAesst;
    public ArenaBattleInfo m_kBattleInfo;
    public ArenaTotalRank m_kTotalRank;
    public ArenaBattleRecordInfo m_kBattleRecord;
    public bool m_bShowUIArena;

    public void OnArenaAesstUpdate()
    {
        m_kArenaAesst = PlayerData.Instance().GetDataObject<ArenaAesst>(DataTypeIndex.DTI_ArenaAesst);
    }

    public void OnArenaBattleInfoUpdate()
    {
        m_kBattleInfo = PlayerData.Instance().GetDataObject<ArenaBattleInfo>(DataTypeIndex.DTI_ArenaBattleInfo);
    }

    public void OnArenaTotalRankUpdate()
    {
        m_kTotalRank = PlayerData.Instance().GetDataObject<ArenaTotalRank>(DataTypeIndex.DTI_ArenaTotalRank);
    }

    public void OnArenaBattleRecord()
    {
        m_kBattleRecord = PlayerData.Instance().GetDataObject<ArenaBattleRecordInfo>(DataTypeIndex.DTI_ArenaBattleRecord);
    }

    /// <summary>Sends an arena request (550 to 561) as a game event with one parameter.</summary>
    public void Send(ProtocolType eType, int nParam = 0)
    {
        GameEvent kEvent = new GameEvent();
        kEvent.eventtype = (int)eType;
        kEvent.intparam.Add(nParam);
        Game.Instance().GetNetMsgSender().Send(kEvent, eType);
    }
}
