/// <summary>
/// The game event types (GameEvent.eventtype) of the activity messages.
/// </summary>
public static class GameMessageType
{
    public const int EV_GAMEMSGACTIVITY = (int)EGameEvent.GE_Activity;
    public const int EV_YBATTLERANKING = (int)ProtocolType.CS_REQ_GUILD_HUANGJIN_RANKING;
}
