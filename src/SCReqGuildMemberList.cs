using System.Collections.Generic;
using ProtoBuf;

/// <summary>A list of guild members (the roster, or the applicants).</summary>
[ProtoContract]
public class SCReqGuildMemberList
{
    [ProtoMember(1)] public List<GuildMemberInfo> members = new List<GuildMemberInfo>();
}
