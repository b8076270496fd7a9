using ProtoBuf;

/// <summary>
/// The results of a repeated battle (PlayerData's DTI_BattleResultAsset).
/// </summary>
[ProtoContract]
public class RepeatBattleResultList
{
    [ProtoMember(1)] public System.Collections.Generic.List<RepeatBattleResult> kResult = new System.Collections.Generic.List<RepeatBattleResult>();
}
