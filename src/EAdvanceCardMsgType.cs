/// <summary>
/// Card advance message kinds: none is 0, success is 1.
/// </summary>
public enum EAdvanceCardMsgType
{
    EACMT_None,
    EACMT_AdvSuccess,
}
