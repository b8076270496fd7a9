using System.Collections.Generic;
using sanguoprotocol;

/// <summary>
/// Keeps the chat messages received from the server, oldest first.
/// </summary>
public class SYSChat : Singleton<SYSChat>
{
    public List<ChatMsg> m_kChatMsgList = new List<ChatMsg>();

    public void OnChatMsgUpdate()
    {
        ChatMsg kMsg = PlayerData.Instance().GetDataObject<ChatMsg>(DataTypeIndex.DTI_ChatMsg);
        if (kMsg != null)
        {
            m_kChatMsgList.Add(kMsg);
        }
    }
}
