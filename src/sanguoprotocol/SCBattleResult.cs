/*
 * Protobuf battle record as a list of frames; each frame holds per-side float lists and a morale
 * value for red and blue, plus the actions taken, and each action names a warrior, its type,
 * value, position and target details.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace sanguoprotocol
{
    /// <summary>A battle's state, frame by frame.</summary>
    [ProtoContract]
    public class SCBattleResult
    {
        [ProtoContract]
        public class Frame
        {
            /// <summary>
            /// The red lists are separate repeated fields, so nothing in the type keeps redhp,
            /// redForce and redIntel the same length; the blue lists likewise.
            /// </summary>
            [ProtoMember(1)] public List<float> redhp = new List<float>();
            [ProtoMember(2)] public List<float> redForce = new List<float>();
            [ProtoMember(3)] public List<float> redIntel = new List<float>();
            [ProtoMember(4)] public float redSideMorale;
            [ProtoMember(5)] public List<float> bluehp = new List<float>();
            [ProtoMember(6)] public List<float> blueForce = new List<float>();
            [ProtoMember(7)] public List<float> blueIntel = new List<float>();
            [ProtoMember(8)] public float blueSideMorale;
            [ProtoMember(9)] public List<Action> actions = new List<Action>();
        }

        [ProtoContract]
        public class Action
        {
            [ProtoContract]
            public class TargetDetail
            {
                /// <summary>
                /// TargetDetail pairs a target id with a skill index and a float value.
                /// </summary>
                [ProtoMember(1)] public int targetID;
                [ProtoMember(2)] public int nSkillIndex;
                [ProtoMember(3)] public float detailValue;
            }

            [ProtoMember(1)] public int warriorID;
            [ProtoMember(2)] public int actionType;
            [ProtoMember(3)] public int actionValue;
            [ProtoMember(4)] public float posx;
            [ProtoMember(5)] public float posy;
            [ProtoMember(6)] public List<TargetDetail> targetWarriors = new List<TargetDetail>();
        }

        [ProtoMember(1)] public List<Frame> frames = new List<Frame>();
    }
}
