using System.Collections.Generic;
using ProtoBuf;

/// <summary>One battle of a repeat battle: its index, the card it gave and the weapons it dropped.</summary>
[ProtoContract]
public class RepeatBattleResult
{
    [ProtoMember(1)] public int index;
    [ProtoMember(2)] public int iCardID;
    [ProtoMember(3)] public List<sanguoprotocol.OneMagicWeapon> Weapon = new List<sanguoprotocol.OneMagicWeapon>();
}
