/*
 * Protobuf event with an int type and open-ended int and string parameter lists.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A game event: its type and parameters.</summary>
    [ProtoContract]
    public class GameEvent
    {
        /// <summary>
        /// These constants name eventtype values 40 to 49; being const without ProtoMember they are
        /// not serialized, and eventtype still accepts any int.
        /// </summary>
        public const int EID_LimitOpenEvent = 40;
        public const int EID_LimitValueEvent = 41;
        public const int EID_ZhanliLevelUp = 42;
        public const int EID_AddAsset = 43;
        public const int EID_FirstRecharge = 44;
        public const int EID_SocailInvite = 45;
        public const int EID_ChangeNameEvent = 46;
        public const int EID_VersionInfoEvent = 47;
        public const int EID_FacebookInviteEvent = 48;
        public const int EID_ShowMessageEvent = 49;

        [ProtoMember(1)] public int eventtype;
        /// <summary>
        /// Both parameter lists start empty, so an event without parameters gives empty lists, not
        /// null.
        /// </summary>
        [ProtoMember(2)] public List<int> intparam = new List<int>();
        [ProtoMember(3)] public List<string> strparam = new List<string>();
    }
}
