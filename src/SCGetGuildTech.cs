using ProtoBuf;

/// <summary>The guild's tech level (all four techs share it).</summary>
[ProtoContract]
public class SCGetGuildTech
{
    [ProtoMember(1)] public uint guild_tech_level;
}
