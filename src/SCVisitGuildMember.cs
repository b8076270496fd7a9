using ProtoBuf;

/// <summary>The result of greeting a guild member: who, and the military orders gained.</summary>
[ProtoContract]
public class SCVisitGuildMember
{
    [ProtoMember(1)] public string visited_name = "";
    [ProtoMember(2)] public uint obtained_junling;
}
