/*
 * Routes network messages and game events to handlers by integer ID. Each ID maps to one multicast
 * delegate that register calls add to and unregister calls remove from. ProcessMsg and
 * ProcessEvent invoke the combined delegate. The public actions and the lottery-request delegate
 * are plain hooks that other code assigns and calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Hands each received message to the functions registered for its type, and each game event to
/// the functions registered for its id.
/// </summary>
public class MessageDispatcher : Singleton<MessageDispatcher>
{
    public delegate void GameMsgFunc(int iMsgType, MemoryStream kStream);
    public delegate void GameEventFunc();
    public delegate void MsgHandlerCBFunc();
    public delegate string SendLotteryRequest();

    public SendLotteryRequest m_SendLotteryRequest;
    public Action m_kOnClearUI;
    public Action m_kScreenChange;

    /// <summary>
    /// Each ID maps to one multicast delegate that holds every handler registered for that ID.
    /// </summary>
    private Dictionary<int, GameMsgFunc> m_kMsgFuncs = new Dictionary<int, GameMsgFunc>();
    private Dictionary<int, GameEventFunc> m_kEventFuncs = new Dictionary<int, GameEventFunc>();

    public void RegeditMsgFunc(int iMsgType, GameMsgFunc pFunc)
    {
        GameMsgFunc pOld;
        m_kMsgFuncs.TryGetValue(iMsgType, out pOld);
        // A missing entry gives null, and null plus pFunc is just pFunc. Registering the same
        // handler twice makes it run twice per message.
        m_kMsgFuncs[iMsgType] = pOld + pFunc;
    }

    public void UnRegeditMsgFunc(int iMsgType, GameMsgFunc pFunc)
    {
        GameMsgFunc pOld;
        if (m_kMsgFuncs.TryGetValue(iMsgType, out pOld))
        {
            // Removing the last handler leaves a null entry in the dictionary, which ProcessMsg
            // treats the same as no entry.
            m_kMsgFuncs[iMsgType] = pOld - pFunc;
        }
    }

    public void RegeditEventFunc(int iEventType, GameEventFunc pFunc)
    {
        GameEventFunc pOld;
        m_kEventFuncs.TryGetValue(iEventType, out pOld);
        m_kEventFuncs[iEventType] = pOld + pFunc;
    }

    public void UnRegeditEventFunc(int iEventType, GameEventFunc pFunc)
    {
        GameEventFunc pOld;
        if (m_kEventFuncs.TryGetValue(iEventType, out pOld))
        {
            m_kEventFuncs[iEventType] = pOld - pFunc;
        }
    }

    public void ProcessMsg(int iMsgType, MemoryStream kStream)
    {
        GameMsgFunc pFunc;
        // Unhandled messages are logged, whereas ProcessEvent skips unhandled events silently.
        if (!m_kMsgFuncs.TryGetValue(iMsgType, out pFunc) || pFunc == null)
        {
            Debug.LogWarning("No handler for msg:" + iMsgType);
            return;
        }

        pFunc(iMsgType, kStream);
    }

    public void ProcessEvent(int iEventType)
    {
        GameEventFunc pFunc;
        if (m_kEventFuncs.TryGetValue(iEventType, out pFunc) && pFunc != null)
        {
            pFunc();
        }
    }

    public string FireSendLotteryRequest()
    {
        // Returns an empty string when no request builder has been assigned.
        return m_SendLotteryRequest != null ? m_SendLotteryRequest() : string.Empty;
    }
}
