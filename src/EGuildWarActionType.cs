/// <summary>A guild war act (CSReqGuildWarAct.act_type) that a warrior is carrying out.</summary>
public enum EGuildWarActionType
{
    EGWAT_DEFEND = 1,
    EGWAT_MOVE = 2,
}
