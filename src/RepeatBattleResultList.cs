using ProtoBuf;

/// <summary>
/// The results of a repeated battle (PlayerData's DTI_BattleResultAsset).
/// </summary>
[ProtoContract]
public class RepeatBattleResultList
{
}
