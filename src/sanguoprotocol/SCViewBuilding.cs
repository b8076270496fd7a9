/*
 * Protobuf view of one building: its uint id and the SCNotifyGuildWarPlayerState entries listed
 * there.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A guild war building's view.</summary>
    [ProtoContract]
    public class SCViewBuilding
    {
        [ProtoMember(1)] public uint building_id;
        [ProtoMember(2)] public List<SCNotifyGuildWarPlayerState> players = new List<SCNotifyGuildWarPlayerState>();
    }
}
