/*
 * Protobuf list of PackageBuyCount entries pairing a package id with a bought count; the list
 * starts empty and keeps message order.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>Gift package purchase counts.</summary>
    [ProtoContract]
    public class SCGiftPackgeAsset
    {
        [ProtoContract]
        public class PackageBuyCount
        {
            [ProtoMember(1)] public int nPackageID;
            [ProtoMember(2)] public int BoughtCount;
        }

        [ProtoMember(1)] public List<PackageBuyCount> buyCount = new List<PackageBuyCount>();
    }
}
