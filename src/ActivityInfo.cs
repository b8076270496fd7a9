using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// The list of open activities (PlayerData's DTI_ActivityInfoData).
/// </summary>
[ProtoContract]
public class ActivityInfo
{
    [ProtoMember(1)]
    public List<OneActivity> kActivityInfo = new List<OneActivity>();

    /// <summary>
    /// One activity: its CSVActivity id, whether it is listed with the game activities, and its next
    /// opening and closing times (server seconds, 0 for none).
    /// </summary>
    [ProtoContract]
    public class OneActivity
    {
        [ProtoMember(1)]
        public int iID;
        [ProtoMember(2)]
        public bool bNeccessary;
        [ProtoMember(3)]
        public long inextopentime;
        [ProtoMember(4)]
        public long inextclosetime;
    }
}
