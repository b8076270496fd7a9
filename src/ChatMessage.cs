/// <summary>
/// A received chat message as the chat screens show it.
/// </summary>
public class ChatMessage
{
    public sanguoprotocol.ChatMsg m_extraInfo;
}
