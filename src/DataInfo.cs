using System;

/// <summary>
/// One PlayerData slot: its message type, the payload type, the last payload and its change count.
/// </summary>
public class DataInfo
{
    public int m_iMsgType;
    public Type m_iDataType;
    public object m_iDataObject;
    public int m_iDirtyFlag;
    public MessageDispatcher.MsgHandlerCBFunc m_kMsgHandlerCBFunc;

    public void SetBaseInfo(int iMsgType, Type rDataType, MessageDispatcher.MsgHandlerCBFunc rFunc)
    {
        m_iMsgType = iMsgType;
        m_iDataType = rDataType;
        m_kMsgHandlerCBFunc = rFunc;
    }
}
