/*
 * Serializes objects and writes them as framed packets through the NetConnector given to
 * SetConnector, which must be set before any Send.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

public class NetSender
{
    private NetConnector m_kConnector;

    private sanguoSerializer m_kSerializer = new sanguoSerializer();

    public NetSender()
    {
        
    }

    public void SetConnector(NetConnector rConnector)
    {
        m_kConnector = rConnector;
    }

    public void Update()
    {

    }

    public void Send(object kObj, ProtocolType eType)
    {
        Send(kObj, (int)eType);
    }

    public void Send(object kObj, int eType)
    {
        if (!m_kConnector.IsConnected())
        {
            return;
        }

        MemoryStream kStream = new MemoryStream();
        m_kSerializer.Serialize(kStream, kObj);

        // Header layout is total length at 0, message type at 4 and uid at 6, all in network
        // order, with bytes 2 and 3 left zero. A 20-byte body gives a length of 30.
        int length = (int)(kStream.Length + 10);
        Int16 size = (Int16)length;
        size = IPAddress.HostToNetworkOrder((Int16)size);
        byte[] sizebyte = BitConverter.GetBytes(size);

        Int16 msgType = (Int16)eType;
        msgType = IPAddress.HostToNetworkOrder((Int16)msgType);
        byte[] msgbyte = BitConverter.GetBytes(msgType);

        Int32 nUid = IPAddress.HostToNetworkOrder(Game.Instance().m_iUID);
        byte[] uidbyte = BitConverter.GetBytes(nUid);

        byte[] sendbyte = new byte[10 + kStream.Length];
        sizebyte.CopyTo(sendbyte, 0);
        msgbyte.CopyTo(sendbyte, 4);
        uidbyte.CopyTo(sendbyte, 6);
        // GetBuffer can be larger than the stream, so only Length bytes are copied.
        Array.Copy(kStream.GetBuffer(), 0, sendbyte, 10, (int)kStream.Length);

        m_kConnector.Send(sendbyte, sendbyte.Length);
    }

    public void Send(string strMsg)
    {
        if (!m_kConnector.IsConnected())
        {
            return;
        }

        // Sends the text as raw bytes in the system default encoding, with no header.
        byte[] sendByte = System.Text.Encoding.Default.GetBytes(strMsg);
        m_kConnector.Send(sendByte, sendByte.Length);
    }
}
