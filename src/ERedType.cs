/// <summary>Steps of a challenge activity battle started from the formation screen.</summary>
public enum ERedType
{
    RT_START = EActivityGoldCardMsgType.GMT_Fight,
}
