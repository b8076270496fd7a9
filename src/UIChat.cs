/*
 * Runs the chat screen around SYSChat's current channel. SetDefaultChannel builds a channel and
 * AddChannel registers it with SYSChat; Refresh then draws that channel's name and messages. A
 * new-message broadcast draws the current channel again, and sending posts the trimmed input to
 * that channel's type and id. Awake gives the child panels a reference back to this screen and
 * subscribes to the broadcast, and OnDestroy removes the subscription again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chat screen: the messages of one channel (world, guild or a friend's), the input with its faces, the
/// channel buttons and the online friends to talk with. The shown channel is the chat system's current one.
/// </summary>
public class UIChat : MonoBehaviour
{
    public UIChatContentPanel m_kPanelParent;
    public UIChatFriendSelectPanel m_kFriendPanel;
    public UIInput m_kInput;
    public UILabel m_kLabChannel;
    public GameObject m_kBtnSend;
    public GameObject m_kBtnClose;
    public GameObject m_kBtnFace;
    public GameObject m_kBtnFriend;
    public GameObject m_kBtnWorld;
    public GameObject m_kBtnGuild;

    void Awake()
    {
        // The friend panel and the seed items of both lists get a reference back to this screen so
        // that they can call into it.
        m_kFriendPanel.m_kUIChat = this;
        m_kPanelParent.m_kContentItem.GetComponent<UIChatContentItem>().m_kPanelChat = this;
        m_kFriendPanel.m_kFriendItem.GetComponent<UIChatFriendItem>().m_kPanelChat = this;
        MessageHelper.AddListener<int>(MessageName.MN_GetNewChatMsg, OnNewMsg);
    }

    void Start()
    {
        UIEventListener.Get(m_kBtnSend).onClick = OnSend;
        UIEventListener.Get(m_kBtnClose).onClick = OnClose;
        UIEventListener.Get(m_kBtnFace).onClick = OnFace;
        UIEventListener.Get(m_kBtnFriend).onClick = go => m_kFriendPanel.SetData();
        UIEventListener.Get(m_kBtnWorld).onClick = go => SetDefaultChannel(EChatMsgType.CMT_World);
        UIEventListener.Get(m_kBtnGuild).onClick = go => SetDefaultChannel(EChatMsgType.CMT_Group);
        m_kFriendPanel.gameObject.SetActive(false);
        // A channel that is already current from an earlier visit stays current; only without one
        // does the screen switch to world.
        if (Singleton<SYSChat>.Instance().m_kCurChannel == null)
        {
            SetDefaultChannel(EChatMsgType.CMT_World);
        }
    }

    void OnDestroy()
    {
        MessageHelper.RemoveListener<int>(MessageName.MN_GetNewChatMsg, OnNewMsg);
    }

    /// <summary>Shows the channel of the type (a friend's: nId is the friend's player id).</summary>
    public void SetDefaultChannel(EChatMsgType eType, int nId = 0)
    {
        ChatRecords kRecords = new ChatRecords();
        kRecords.channelType = (int)eType;
        kRecords.channelID = nId;
        // Guild and world channels are named after their type. A friend's channel is named by its
        // id as text, so nId 1234 gives the name "1234".
        kRecords.channelName = eType == EChatMsgType.CMT_Group ? ConstString.UI_Chat_Guild : eType == EChatMsgType.CMT_World ? ConstString.UI_Chat_world : nId.ToString();
        AddChannel(kRecords, false);
    }

    /// <summary>Keeps the channel in the chat's channels and, unless bKeepCurrent, shows it.</summary>
    public void AddChannel(ChatRecords kRecords, bool bKeepCurrent)
    {
        // The records that SYSChat returns replace the argument, so every later step uses the
        // instance SYSChat hands back.
        kRecords = Singleton<SYSChat>.Instance().AddChannel(kRecords);
        if (!bKeepCurrent)
        {
            Singleton<SYSChat>.Instance().m_kCurChannel = kRecords;
            Refresh();
        }
    }

    void Refresh()
    {
        ChatRecords kChannel = Singleton<SYSChat>.Instance().m_kCurChannel;
        // Needs a current channel, and every caller sets one or checks for it first. Drawing a
        // channel marks it as read.
        kChannel.beRead = true;
        m_kLabChannel.text = kChannel.channelName;
        m_kPanelParent.RefreshMsg(kChannel.msgList);
    }

    void OnNewMsg(int nType)
    {
        // A new message of any type draws the current channel again, as long as one exists.
        if (Singleton<SYSChat>.Instance().m_kCurChannel != null)
        {
            Refresh();
        }
    }

    /// <summary>An empty text, or one with a sensitive word, is not sent.</summary>
    void OnSend(GameObject go)
    {
        // The text is trimmed first, so a text made only of spaces counts as empty.
        string strText = m_kInput.text.Trim();
        if (strText == string.Empty)
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.Chat_EmptyInput);
            return;
        }
        if (Singleton<SYSSensitiveWord>.Instance().CheckSensitiveWord(strText))
        {
            SYSInfoSystem.Instance().AddUIMessageNotice(UTF8String.m_kCharacterNameError[2]);
            return;
        }
        ChatRecords kChannel = Singleton<SYSChat>.Instance().m_kCurChannel;
        // The channel id is sent as uint. Channels opened through SetDefaultChannel without an id
        // carry 0.
        Singleton<SYSChat>.Instance().SendChatMsg(kChannel.channelType, strText, (uint)kChannel.channelID);
        // The input is cleared only after a send; a refused text stays in the input.
        m_kInput.text = string.Empty;
    }

    void OnFace(GameObject go)
    {
        // The face picker is a separately loaded object; its selection event appends a face code
        // to the input.
        GameObject kGo = ResourceMgr.LoadUIResources("UI/UI_FaceSelect_Prefab");
        if (kGo != null)
        {
            kGo.GetComponentInChildren<UIFaceSelect>().m_eventOnFaceSelect += OnFaceSelect;
        }
    }

    void OnFaceSelect(List<int> kFaces)
    {
        // Only the first picked face is used, so the list must not be empty; the face's StrIndex
        // text is added at the end of the input.
        CSVChatFace.Item kItem = CSVChatFace.Instance().GetItem(kFaces[0]);
        if (kItem != null)
        {
            m_kInput.text += kItem.StrIndex;
        }
    }

    void OnClose(GameObject go)
    {
        Singleton<UIManager>.Instance().CloseUI(FULLSCREENUI.UI_CHAT);
    }

    /// <summary>
    /// UIManager.OnReturn reaches this through SendMessage when the back key is pressed.
    /// </summary>
    void OnReturn()
    {
        OnClose(null);
    }
}
