/*
 * Puts up one screen-blocking baffle per call and tells it which net message, event or game event
 * ends it, passing on the open and close delays. While m_bShow is set, every call returns without
 * loading anything, and only SetShowFlag clears it.
 */
using System;
using UnityEngine;

/// <summary>
/// Blocks the screen with a baffle (UIBaffle) until the awaited net message or event arrives or the wait
/// runs out; one baffle at a time.
/// </summary>
public class SYSMsgWaitSystem : Singleton<SYSMsgWaitSystem>
{
    private bool m_bShow = false;

    public void SetShowFlag(bool bShow)
    {
        m_bShow = bShow;
    }

    public void DisableScreenWaitForMsg(IConvertible kMsgType, float fOpenDelay, float fCloseDelay)
    {
        UIBaffle kBaffle = ShowBaffle();
        if (kBaffle != null)
        {
            // The enum or other convertible value becomes the int id that the baffle matches
            // against.
            kBaffle.DestroyByMsg(kMsgType.ToInt32(null), fOpenDelay, fCloseDelay);
        }
    }

    public void DisableScreenWaitForEvent(IConvertible kEventType, float fOpenDelay, float fCloseDelay)
    {
        UIBaffle kBaffle = ShowBaffle();
        if (kBaffle != null)
        {
            kBaffle.DestroyByEvent(kEventType.ToInt32(null), fOpenDelay, fCloseDelay);
        }
    }

    public void DisableScreenWaitForGameEvent(int iEventType, float fOpenDelay, float fCloseDelay, int nValueIndex, int nValue)
    {
        UIBaffle kBaffle = ShowBaffle();
        if (kBaffle != null)
        {
            kBaffle.DestroyByGameEvent(iEventType, fOpenDelay, fCloseDelay, nValueIndex, nValue);
        }
    }

    private UIBaffle ShowBaffle()
    {
        if (m_bShow)
        {
            return null;
        }
        GameObject go = ResourceMgr.LoadUIResources("UI/UI_Baffle_Prefab");
        // Only a successful load marks the baffle as shown, so after a failed load the next call
        // tries again.
        m_bShow = go != null;
        return go != null ? go.GetComponent<UIBaffle>() : null;
    }
}
