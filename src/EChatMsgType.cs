/// <summary>
/// Chat channels from system at 0 to friend at 5, with CMT_Count as 6.
/// </summary>
public enum EChatMsgType
{
    CMT_System,
    CMT_World,
    CMT_Group,
    CMT_Team,
    CMT_Country,
    CMT_Friend,
    CMT_Count
}
