using System.Collections.Generic;
using sanguoprotocol;

/// <summary>
/// One activity of the CSVActivity table: its row's settings, the open state and times that the
/// server's activity list gives, and the activity event (join, claim) sent to the server.
/// </summary>
public class SYSAcivityBase
{
    public int m_iAcivityID;
    public int m_iAcivityType;
    public int m_iTimeLeftStyle;
    public bool m_bNeccessary;
    public long m_nNextOpenTime;
    public long m_nNextCloseTime;
    public ActivityInfo.OneActivity m_kActInfoData;

    protected int m_nZhanliLimit;
    private bool m_bOpen;

    public void Init()
    {
        m_bNeccessary = false;
        m_nNextOpenTime = 0;
        m_nNextCloseTime = 0;
        m_kActInfoData = null;
    }

    public void Init(CSVActivity.Item rItem)
    {
        m_iAcivityID = rItem.id;
        m_iAcivityType = rItem.nType;
        m_iTimeLeftStyle = rItem.nTimeLeftStyle;
        m_nZhanliLimit = rItem.nZhanLiLimited;
        InitEx(rItem);
    }

    public virtual bool InitEx(CSVActivity.Item rItem)
    {
        return true;
    }

    /// <summary>
    /// The server's entry for this activity: open unless it has only an opening time still to come.
    /// </summary>
    public void SetInfo(ActivityInfo.OneActivity kInfo)
    {
        m_kActInfoData = kInfo;
        m_bNeccessary = kInfo.bNeccessary;
        m_nNextOpenTime = kInfo.inextopentime;
        m_nNextCloseTime = kInfo.inextclosetime;
        SetOpen(m_nNextCloseTime != 0 || m_nNextOpenTime == 0);
    }

    public void SetOpen(bool bOpen)
    {
        m_bOpen = bOpen;
    }

    /// <summary>
    /// Open in the server's list and within the player's power: the list reorders when the power changes.
    /// </summary>
    public bool IsOpen()
    {
        return m_bOpen && SYSInfoSystem.Instance().GetMaxZhanli() >= m_nZhanliLimit;
    }

    public int GetZhanliLimit()
    {
        return m_nZhanliLimit;
    }

    public virtual bool JoinIn()
    {
        SendActivityEvent();
        return true;
    }

    public virtual void OnAcivityEvent(GameEvent kGameEvent)
    {
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// The activity event: this activity's id, then the given values.
    /// </summary>
    protected void SendActivityEvent(params int[] kParams)
    {
        GameEvent kEvent = new GameEvent();
        kEvent.intparam = new List<int>();
        kEvent.intparam.Add(m_iAcivityID);
        kEvent.intparam.AddRange(kParams);
        Game.Instance().GetNetMsgSender().Send(kEvent, ProtocolType.CS_ACTIVITY_EVENT);
    }
}
