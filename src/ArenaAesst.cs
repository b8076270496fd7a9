using ProtoBuf;

/// <summary>
/// The player's arena state (PlayerData's DTI_ArenaAesst).
/// </summary>
[ProtoContract]
public class ArenaAesst
{
    [ProtoMember(1)]
    public int iBattleCount;
}
