using ProtoBuf;

/// <summary>
/// The list of open activities (PlayerData's DTI_ActivityInfoData).
/// </summary>
[ProtoContract]
public class ActivityInfo
{
}
