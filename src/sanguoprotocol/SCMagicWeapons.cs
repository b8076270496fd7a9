using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>The player's weapons that are new or changed (all of them for SC_MWEAPON_SYNC_WEAPON), and the guids of those gone.</summary>
    [ProtoContract]
    public class SCMagicWeapons
    {
        [ProtoMember(1)] public List<OneMagicWeapon> weapons = new List<OneMagicWeapon>();
        [ProtoMember(2)] public List<int> delguids = new List<int>();
    }
}
