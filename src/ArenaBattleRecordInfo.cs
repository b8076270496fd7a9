using ProtoBuf;

/// <summary>
/// The player's arena battle records (PlayerData's DTI_ArenaBattleRecord).
/// </summary>
[ProtoContract]
public class ArenaBattleRecordInfo
{
}
