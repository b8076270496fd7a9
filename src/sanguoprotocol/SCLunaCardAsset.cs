/*
 * Protobuf wrapper around a list of SCLunaCardData entries that starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The monthly cards.</summary>
    [ProtoContract]
    public class SCLunaCardAsset
    {
        [ProtoMember(1)] public List<SCLunaCardData> kLunaCardDatas = new List<SCLunaCardData>();
    }
}
