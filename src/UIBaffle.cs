/*
 * Object that destroys itself when a chosen network message, event or game event arrives, or when
 * a close timer fires. Its button starts hidden and appears after an open delay. Each DestroyBy
 * method registers one handler with MessageDispatcher and schedules both timers. Each handler
 * cancels the timers, unregisters itself and closes. OnDestroy unregisters all three handlers and
 * clears the wait-system show flag.
 */
using System;
using UnityEngine;
using System.IO;

public class UIBaffle : MonoBehaviour
{
	public GameObject m_kBtn;
	
	private int m_iMsgType;
	private int m_iEventType;
	private int m_iGameEventType;
	
	private int m_iValueIndex;
	private int m_iValue;
	
	public void DestroyByMsg(int iMsgType, float fOpenDelay, float fCloseDelay)
	{
		if(m_kBtn)
		{
			m_kBtn.SetActive(false);
		}
		
		m_iMsgType = iMsgType;
		MessageDispatcher.Instance().RegeditMsgFunc(m_iMsgType, onMsg);
		
		startInvoke(fOpenDelay, fCloseDelay);
	}
	
	public void DestroyByEvent(int iEventType, float fOpenDelay, float fCloseDelay)
	{
		if(m_kBtn)
		{
			m_kBtn.SetActive(false);
		}
		
		m_iEventType = iEventType;
		MessageDispatcher.Instance().RegeditEventFunc(iEventType, onEvent);
		
		startInvoke(fOpenDelay, fCloseDelay);
	}
	
	public void DestroyByGameEvent(int iEventType, float fOpenDelay, float fCloseDelay, int nValueIndex, int nValue)
	{
		if(m_kBtn)
		{
			m_kBtn.SetActive(false);
		}
		
		m_iGameEventType = iEventType;
		m_iValueIndex = nValueIndex;
		m_iValue = nValue;
		MessageDispatcher.Instance().RegeditEventFunc(m_iGameEventType, onGameEvent);
		
		startInvoke(fOpenDelay, fCloseDelay);
	}
	
	void onMsg(int iMsgType, MemoryStream kStream)
	{
		stopInvoke();
		MessageDispatcher.Instance().UnRegeditMsgFunc(m_iMsgType, onMsg);
		close();
	}
	
	void onEvent()
	{
		stopInvoke();
		MessageDispatcher.Instance().UnRegeditEventFunc(m_iEventType, onEvent);
		close();
	}
	
	void onGameEvent()
	{
		sanguoprotocol.GameEvent civilData = PlayerData.Instance().GetGameEvent();
		
		// A game event counts only if its intparam list reaches m_iValueIndex and that entry
		// equals m_iValue. Otherwise the handler stays registered and keeps waiting.
		if(civilData.intparam.Count <= m_iValueIndex)
		{
			return;
		}
		
		if(civilData.intparam[m_iValueIndex] != m_iValue)
		{
			return;
		}

		stopInvoke();
		MessageDispatcher.Instance().UnRegeditEventFunc(m_iGameEventType, onGameEvent);
		close();
	}
    void OnDestroy() 
    {
		// All three handlers are unregistered even if only one was registered, so destruction from
		// outside also detaches and resets the show flag.
		MessageDispatcher.Instance().UnRegeditEventFunc(m_iEventType, onEvent);
		MessageDispatcher.Instance().UnRegeditMsgFunc(m_iMsgType, onMsg);
		MessageDispatcher.Instance().UnRegeditEventFunc(m_iGameEventType, onGameEvent);
		stopInvoke();
		
		Singleton<SYSMsgWaitSystem>.Instance().SetShowFlag(false);
	}
	
	void startInvoke(float fOpenDelay, float fCloseDelay)
	{
		// activeBtn and close run by name through Invoke, so renaming either method breaks these
		// timers and the IsInvoking checks.
		Invoke("activeBtn", fOpenDelay);
		Invoke("close", fCloseDelay);
	}
	
	void stopInvoke()
	{
		if(gameObject != null)
		{
			if(IsInvoking("activeBtn"))
			{
				CancelInvoke("activeBtn");
			}
			if(IsInvoking("close"))
			{
				CancelInvoke("close");
			}
		}
	}
	
	void activeBtn()
	{
		m_kBtn.SetActive(true);
	}

	void close()
	{
		GameObject.Destroy(this.gameObject);
		Singleton<SYSMsgWaitSystem>.Instance().SetShowFlag(false);
	}
}
