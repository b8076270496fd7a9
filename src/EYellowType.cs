/// <summary>Steps of an activity battle started from the formation screen (the fight step of EActivityGoldCardMsgType).</summary>
public enum EYellowType
{
    YT_START = EActivityGoldCardMsgType.GMT_Fight,
}
