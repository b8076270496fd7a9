/// <summary>
/// Ids of the game events that the server sends in GameEvent.eventtype.
/// </summary>
public static class GameEventType
{
    public const int COUNTLEVEL = 11;
    public const int BUY_ONE_GOOD = 13;
    public const int BUY_GAMEMONEY = 14;
    public const int FL_GAME_PAYSTATISTICS = 81;
    public const int GMET_INVITECODE_VALID = 16;
    public const int TYPE_LOTTERY_CARD_UNFINISHED = 17;
    public const int ServerToClient_ProtectedRevengePlunder = 18;
    public const int GameEvent_AccrediteEvent = 19;
    public const int GameEvent_ActionPoint = 20;
    public const int GameEvent_Renown = 21;
    public const int REDEEM_GOODS = 24;
}
