using System.Collections.Generic;

/// <summary>
/// One chat channel: its type (EChatMsgType), id (the friend's player id for a private one), name, messages
/// and whether they are all read.
/// </summary>
public class ChatRecords
{
    public int channelType;
    public int channelID;
    public string channelName;
    public List<ChatMessage> msgList = new List<ChatMessage>();
    public bool beRead;
}
