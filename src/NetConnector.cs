/*
 * Owns one TCP client. ConnectHost connects synchronously and starts an asynchronous read loop:
 * DoRead fills m_kReadBuffer, hands it to the NetReciever set by SetReciever, and re-arms the
 * read. Send writes framed bytes directly. Update sends a heartbeat after idle periods and
 * refreshes a traffic debug readout. Disconnect and OnDisconncet both replace the socket, but only
 * a loss the code did not request is reported to Game.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Net;
using System.Net.Sockets;

public class NetConnector
{
    private NetBuffer m_kReadBuffer;

   

    private TcpClient m_kSocket;

    private NetReciever m_kReciever;

    public bool m_bConnect = false;

    public String m_strError = string.Empty;

    bool m_bPDisconnect = false;

    public NetConnector()
    {
        m_kReadBuffer = new NetBuffer();
        m_kSocket = new TcpClient();
        m_bConnect = false;
        // A negative send time keeps HeartBeat idle until the first successful Send.
        m_fLastMsgSendTime = -1.0f;
    }

    public bool IsConnected()
    {
        return m_bConnect;
    }

    public void Disconnect( )
    {
        // Marks the close as requested, so the read callback's failure path does not report a lost
        // connection.
        m_bPDisconnect = true;
        m_bConnect = false;
        m_kSocket.Close();
        m_kSocket = new TcpClient();
    }

    public bool ConnectHost(string strIP, int nPort)
    {
		if ( m_kSocket.Connected )
			return true;


        try
        {
            m_kSocket.Connect(strIP, nPort);
        }
        catch (System.Exception)
        {
            return false;
        }

        m_bConnect = true;
        m_bPDisconnect = false;
        // The first read targets the whole buffer; each completed read in DoRead starts the next
        // one.
        m_kSocket.GetStream().BeginRead(m_kReadBuffer.m_bytes, 0, NetworkDef.ms_nBufferSize, DoRead, null);
        return true;
    }

    float m_fPrelogTime = 0.0f;
    float m_fPrelogTimeMinute = 0.0f;

    public void Update()
    {
        HeartBeat();

        rateLog();
    }

    void rateLog()
    {
        // Because m_fPrelogTime starts at 0, the first sample comes once a second of real time has
        // passed, then about once per second; the minute block works the same way with 60.
        if ( m_fPrelogTime <= Time.realtimeSinceStartup - 1.0f )
        {
            secondSample();
            updateSecondLog();

            m_fPrelogTime = Time.realtimeSinceStartup;
        }

        if (m_fPrelogTimeMinute <= Time.realtimeSinceStartup - 60.0f)
        {
            minuteSample();
            updateMinuteLog();

            m_fPrelogTimeMinute = Time.realtimeSinceStartup;
        }

        string logTip = "total recieve: " + m_nRecTotalBytes / 1024.0f + "KB\ntotal send: " + m_nSendTotalBytes / 1024.0f + "KB";
        
        Singleton<DebugOutput>.Instance().MiniLog(m_strSecondLog + '\n'  + m_strMinuteLog + '\n' + logTip );
    }


	// Debug用数据统计 begin
	int m_nRecTotalBytes = 0;
	int m_nSendTotalBytes = 0;

	int m_nRecBytePerSecond = 0;
	int m_nSendBytePerSecond = 0;

	int m_nRecPrelogByteSecond = 0;
	int m_nSendPrelogByteSecond = 0;

	int m_nRecBytePerMinute = 0;
	int m_nSendBytePerMinute = 0;

	int m_nRecPrelogByteMinute = 0;
	int m_nSendPrelogByteMinute = 0;

	String m_strSecondLog = string.Empty;
	String m_strMinuteLog = string.Empty;

	void secondSample()
	{
		// The rate is the total's growth since the last sample: totals of 5120 then 7168 give 2048
		// bytes, shown as 2KB/s.
		m_nRecBytePerSecond = m_nRecTotalBytes - m_nRecPrelogByteSecond;
		m_nRecPrelogByteSecond = m_nRecTotalBytes;
		
		m_nSendBytePerSecond = m_nSendTotalBytes - m_nSendPrelogByteSecond;
		m_nSendPrelogByteSecond = m_nSendTotalBytes;
	}
	
	void updateSecondLog()
	{
        m_strSecondLog = "recieve:" + m_nRecBytePerSecond / 1024.0f + "KB/s\nsend:" + m_nSendBytePerSecond / 1024.0f + "KB/s";
	}
	
	
	void minuteSample()
	{
		m_nRecBytePerMinute = m_nRecTotalBytes - m_nRecPrelogByteMinute;
		m_nRecPrelogByteMinute = m_nRecTotalBytes;
		
		m_nSendBytePerMinute = m_nSendTotalBytes - m_nSendPrelogByteMinute;
		m_nSendPrelogByteMinute = m_nSendTotalBytes;
	}
	
	void updateMinuteLog()
	{
        m_strMinuteLog = "recieve:" + m_nRecBytePerMinute / 1024.0f + "KB/m\nsend:" + m_nSendBytePerMinute / 1024.0f + "KB/m";
	}
	// Debug用数据统计end

    public void Logout()
    {
        SYSServerSystem.Instance().LoginOutServer();
    }

    public void SetReciever(NetReciever rReciever)
    {
        m_kReciever = rReciever;
    }

    private void DoRead(IAsyncResult ar)
	{
		try
		{
			int bytesRead = m_kSocket.GetStream().EndRead(ar);
			// A zero-byte read means the peer closed the stream.
			if (bytesRead < 1)
			{
				OnDisconncet();
				return;
			}
			else
			{
				m_kReadBuffer.m_nBytes = bytesRead;
				// Drains data already waiting into the rest of the buffer, so one hand-off can
				// carry several reads, up to ms_nBufferSize.
				while (m_kReadBuffer.m_nBytes < NetworkDef.ms_nBufferSize && m_kSocket.GetStream().DataAvailable)
				{
					int nReadBytes = m_kSocket.GetStream().Read(m_kReadBuffer.m_bytes, m_kReadBuffer.m_nBytes, NetworkDef.ms_nBufferSize - m_kReadBuffer.m_nBytes);
					m_kReadBuffer.m_nBytes += nReadBytes;
				}

				m_nRecTotalBytes += m_kReadBuffer.m_nBytes;

				// CopyBuffer copies or drops the bytes synchronously, before the BeginRead below
				// reuses m_kReadBuffer.
				m_kReciever.CopyBuffer(m_kReadBuffer);

				m_kSocket.GetStream().BeginRead(m_kReadBuffer.m_bytes, 0, NetworkDef.ms_nBufferSize, DoRead, null);
			}
		}
		catch
		{
			m_strError = "Disconnected";
			OnDisconncet();
		}
	}
    // new added to check connector closing
    float m_fLastMsgSendTime = 0.0f;
    public void Send(byte[] sendBuf, int iSize)
    {
        if (!m_bConnect)
        {
            return;
        }

        try
        {

			m_kSocket.GetStream().Write(sendBuf, 0, iSize);

			m_kSocket.GetStream().Flush();

			// Every successful send, heartbeat included, pushes the next heartbeat back.
			m_fLastMsgSendTime = Time.realtimeSinceStartup;

            m_nSendTotalBytes += iSize;
        }
        catch (System.Exception)
        {
            m_bConnect = false;
        }
    }

    void OnDisconncet()
    {
        Debug.LogError("server closed");
        
        m_bConnect = false;
        m_kSocket.Close();
        m_kSocket = new TcpClient();

		if (!m_bPDisconnect)
			Game.Instance().OnConnectionLost();
    }

    /// <summary>
    /// Each byte becomes a space and two hex digits, so {0x00, 0x0A} gives " 00 0A".
    /// </summary>
    void LogBin(byte[] sendBuf)
    {
        string strMsg = string.Empty;
        for (int i = 0; i < sendBuf.Length; ++i)
        {
            strMsg += " " + BitConverter.ToString(sendBuf, i, 1);
        }

        Debug.Log("SendMsg Detail " + strMsg);
    }

    void HeartBeat()
    {
        if (m_fLastMsgSendTime < 0.0f)
        {
            return;
        }

        // Once idle longer than ms_fHeartBeatTime, this sends a 10-byte header with no payload.
        // Send skips the time update while disconnected, so the check then passes on every Update.
        if (Time.realtimeSinceStartup - m_fLastMsgSendTime > NetworkDef.ms_fHeartBeatTime)
        {
            Int16 stype = 10;
            stype = IPAddress.HostToNetworkOrder((Int16)stype);
            byte[] stypeBuf = BitConverter.GetBytes(stype);

            Int16 mtype = 17;// HEART_BEAT
            mtype = IPAddress.HostToNetworkOrder((Int16)mtype);
            byte[] mtypeBuf = BitConverter.GetBytes(mtype);

            Int32 iUID = Game.Instance().m_iUID;
            iUID = IPAddress.HostToNetworkOrder((Int32)iUID);
            byte[] iUIDBuf = BitConverter.GetBytes((Int32)iUID);


            // Uses the same layout NetSender writes: length at 0, message type at 4, uid at 6,
            // with bytes 2 and 3 left zero. The value 10 at offset 0 is the packet's own size.
            byte[] sendBuf = new byte[10];
            stypeBuf.CopyTo(sendBuf, 0);
            mtypeBuf.CopyTo(sendBuf, 4);
            iUIDBuf.CopyTo(sendBuf, 6);

            Send(sendBuf, sendBuf.Length);
        }
    }
}
