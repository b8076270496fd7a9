using ProtoBuf;

/// <summary>A guild request: a guild or player id, a kind (pay type, cancel, title change) and a text (name, notice).</summary>
[ProtoContract]
public class CSReqGuild
{
    [ProtoMember(1)] public uint id;
    [ProtoMember(2)] public int type;
    [ProtoMember(3)] public string text = "";
}
