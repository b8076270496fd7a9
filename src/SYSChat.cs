using System.Collections.Generic;
using sanguoprotocol;
using UnityEngine;

/// <summary>
/// Keeps the chat messages received from the server, oldest first: all of them, the newest few for the main
/// screen, and per channel (world, which also takes the system's, guild, and one per friend talked with);
/// sends the player's messages and finds the faces (CSVChatFace codes) in a message.
/// </summary>
public class SYSChat : Singleton<SYSChat>
{
    public const int ms_nMaxChannelMsgCount = 30;
    const int ms_nMaxNewMsgCount = 5;
    const string ms_strFaceSpace = "   ";

    public List<ChatMsg> m_kChatMsgList = new List<ChatMsg>();
    public List<ChatRecords> m_kChannels = new List<ChatRecords>();
    public ChatRecords m_kCurChannel;
    private List<ChatMessage> m_kMainMsgList = new List<ChatMessage>();

    public void OnChatMsgUpdate()
    {
        ChatMsg kMsg = PlayerData.Instance().GetDataObject<ChatMsg>(DataTypeIndex.DTI_ChatMsg);
        if (kMsg != null)
        {
            m_kChatMsgList.Add(kMsg);
            ChatMessage kInfo = new ChatMessage();
            kInfo.m_extraInfo = kMsg;
            AddLimited(m_kMainMsgList, kInfo, ms_nMaxNewMsgCount);
            bool bMine = kMsg.iSrcID == PlayerData.Instance().GetPlayerID();
            int nType = kMsg.iChatType == (int)EChatMsgType.CMT_System ? (int)EChatMsgType.CMT_World : kMsg.iChatType;
            int nID = nType == (int)EChatMsgType.CMT_Friend ? (int)(bMine ? kMsg.iDstID : kMsg.iSrcID) : 0;
            ChatRecords kRecords = GetChannel(nType, nID);
            if (kRecords == null)
            {
                kRecords = new ChatRecords();
                kRecords.channelType = nType;
                kRecords.channelID = nID;
                kRecords.channelName = bMine ? nID.ToString() : kMsg.strSrcName;
                kRecords.beRead = true;
                AddChannel(kRecords);
            }
            AddLimited(kRecords.msgList, kInfo, ms_nMaxChannelMsgCount);
            kRecords.beRead &= bMine;
            MessageHelper.Broadcast<int>(MessageName.MN_GetNewChatMsg, kMsg.iChatType);
        }
    }

    static void AddLimited(List<ChatMessage> kList, ChatMessage kInfo, int nMax)
    {
        kList.Add(kInfo);
        if (kList.Count > nMax)
        {
            kList.RemoveAt(0);
        }
    }

    /// <summary>Drops the guild channel's messages (the guild is gone).</summary>
    public void ClearGuildChat()
    {
        m_kChatMsgList.RemoveAll(m => m.iChatType == (int)EChatMsgType.CMT_Group);
        m_kMainMsgList.RemoveAll(m => m.m_extraInfo.iChatType == (int)EChatMsgType.CMT_Group);
        m_kChannels.RemoveAll(r => r.channelType == (int)EChatMsgType.CMT_Group);
    }

    public ChatRecords GetChannel(int nType, int nID)
    {
        return m_kChannels.Find(r => r.channelType == nType && r.channelID == nID);
    }

    /// <summary>Keeps the channel unless one of that type and id is kept already; returns the kept one.</summary>
    public ChatRecords AddChannel(ChatRecords kRecords)
    {
        ChatRecords kOld = GetChannel(kRecords.channelType, kRecords.channelID);
        if (kOld != null)
        {
            return kOld;
        }
        m_kChannels.Add(kRecords);
        return kRecords;
    }

    /// <summary>Sends a message on a channel; a private one (CMT_Friend) goes to the player iDstID. The server fills in the sender.</summary>
    public void SendChatMsg(int nType, string strContent, uint iDstID)
    {
        ChatMsg kMsg = new ChatMsg();
        kMsg.iChatType = nType;
        kMsg.strContent = strContent;
        kMsg.iDstID = iDstID;
        Game.Instance().GetNetMsgSender().Send(kMsg, ProtocolType.CHAT_MSG);
    }

    public List<ChatMessage> GetMainChatMsg()
    {
        return m_kMainMsgList;
    }

    public int GetMaxNewMsgCount()
    {
        return ms_nMaxNewMsgCount;
    }

    /// <summary>True when every channel's messages are read.</summary>
    public bool GetMsgState()
    {
        return m_kChannels.TrueForAll(r => r.beRead);
    }

    /// <summary>The channel title and the sender's name that go before a message's text.</summary>
    public string GetChatTypeTitleAndNameLength(ChatMsg kMsg)
    {
        switch (kMsg.iChatType)
        {
            case (int)EChatMsgType.CMT_System:
                return "[" + ConstString.UI_Chat_Title01 + "]";
            case (int)EChatMsgType.CMT_Group:
                return "[" + ConstString.UI_Chat_Guild + "]" + kMsg.strSrcName + ":";
            case (int)EChatMsgType.CMT_Friend:
                return kMsg.strSrcName + ":";
            default:
                return "[" + ConstString.UI_Chat_world + "]" + kMsg.strSrcName + ":";
        }
    }

    public string FormatMsg(ChatMsg kMsg)
    {
        return GetChatTypeTitleAndNameLength(kMsg) + kMsg.strContent;
    }

    /// <summary>The code of the first face in the text, or empty.</summary>
    public string GetFaceNameInMsg(string strMsg)
    {
        CSVChatFace.Item kFace = FindFace(strMsg);
        return kFace != null ? kFace.StrIndex : string.Empty;
    }

    static CSVChatFace.Item FindFace(string strMsg)
    {
        CSVChatFace.Item kFound = null;
        int nFound = int.MaxValue;
        foreach (CSVChatFace.Item kItem in CSVChatFace.Instance().m_kItems.Values)
        {
            int n = string.IsNullOrEmpty(kItem.StrIndex) ? -1 : strMsg.IndexOf(kItem.StrIndex);
            if (n >= 0 && n < nFound)
            {
                kFound = kItem;
                nFound = n;
            }
        }
        return kFound;
    }

    /// <summary>
    /// Where the label prints the first face of the text (x: width before it on its line, y: its line from 1, in
    /// font units; z: the face id), and the text with the face's code left blank for its icon.
    /// </summary>
    public void GetFacePosByLabel(string strMsg, UILabel kLabel, out Vector3 vPos, out string strText)
    {
        vPos = Vector3.zero;
        strText = strMsg;
        CSVChatFace.Item kFace = FindFace(strMsg);
        if (kFace == null)
        {
            return;
        }
        int n = strMsg.IndexOf(kFace.StrIndex);
        strText = strMsg.Substring(0, n) + ms_strFaceSpace + strMsg.Substring(n + kFace.StrIndex.Length);
        float fWidth = kLabel.lineWidth > 0 ? kLabel.lineWidth / kLabel.transform.localScale.x : float.MaxValue;
        string[] kLines = kLabel.font.WrapText(strMsg.Substring(0, n), fWidth, 0, true, UIFont.SymbolStyle.None).Split('\n');
        float fX = kLabel.font.CalculatePrintedSize(kLines[kLines.Length - 1], true, UIFont.SymbolStyle.None).x;
        vPos = new Vector3(fX, kLines.Length, kFace.id);
    }
}
