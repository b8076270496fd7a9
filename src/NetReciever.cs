/*
 * Accumulates raw bytes from NetConnector and splits them into framed messages. CopyBuffer appends
 * under m_kLock from the read callback. Update runs GetMessage, which parses under the same lock,
 * passes each message body to MessageDispatcher by its type, and keeps any incomplete tail at the
 * start of the buffer for the next call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Net;


public class NetReciever
{
    private object m_kLock;
    public NetBuffer m_kBuffer;

    public NetReciever()
    {
        m_kLock = new object();
        m_kBuffer = new NetBuffer();
    }

    public static sanguoSerializer m_kSerializer = new sanguoSerializer();

    public void Update()
    {
        GetMessage();
    }

    public void SetConnector(NetConnector rConnector)
    {
    }

    public void CopyBuffer(NetBuffer kResBuffer)
    {
        lock (m_kLock)
        {
            // An empty buffer takes the whole source array. Otherwise bytes are appended, and a
            // chunk that would overflow is logged and dropped entirely.
            if (m_kBuffer.m_nBytes == 0)
            {
                kResBuffer.m_bytes.CopyTo(m_kBuffer.m_bytes, 0);
                m_kBuffer.m_nBytes = kResBuffer.m_nBytes;
            }
            else
            {
                if (kResBuffer.m_nBytes + m_kBuffer.m_nBytes > m_kBuffer.m_bytes.Length)
                {
                    Debug.Log("Reciever Buffer Full!");
                    return;
                }

                Array.Copy(kResBuffer.m_bytes, 0, m_kBuffer.m_bytes, m_kBuffer.m_nBytes, kResBuffer.m_nBytes);
                m_kBuffer.m_nBytes += kResBuffer.m_nBytes;
            }
        }
    }

    public void CopyBuffer(byte[] btArray, int nSize)
    {
        lock (m_kLock)
        {
            if (m_kBuffer.m_nBytes == 0)
            {
                btArray.CopyTo(m_kBuffer.m_bytes, 0);
                m_kBuffer.m_nBytes = nSize;
            }
            else
            {
                if (nSize + m_kBuffer.m_nBytes > m_kBuffer.m_bytes.Length)
                {
                    Debug.Log("Reciever Buffer Full!");
                    return;
                }

                Array.Copy(btArray, 0, m_kBuffer.m_bytes, m_kBuffer.m_nBytes, nSize);
                m_kBuffer.m_nBytes += nSize;
            }
        }
    }


    private void GetMessage()
    {
        // This early exit reads m_nBytes without the lock; the parse itself runs under it.
        if (m_kBuffer == null || m_kBuffer.m_nBytes <= 0)
        {
            return;
        }

        lock (m_kLock)
        {
            ParseBytes();
        }
    }

    private void ParseBytes()
    {
        int iTotalBytes = 0;
        while (iTotalBytes < m_kBuffer.m_nBytes)
        {
            int nRemainBytes = m_kBuffer.m_nBytes - iTotalBytes;
            Int16 iLength = 0;
            // Frames carry a 10-byte header whose first two bytes hold the total frame length in
            // network order, header included.
            if (nRemainBytes >= 10)
            {
                iLength = BitConverter.ToInt16(m_kBuffer.m_bytes, iTotalBytes);
                iLength = IPAddress.NetworkToHostOrder(iLength);
            }

            // For example, with 25 bytes buffered and a first frame of length 15, that frame is
            // dispatched. The next length reads 20 but only 10 bytes remain, so those 10 move to
            // the front and m_nBytes becomes 10.
            if (nRemainBytes < 10 || nRemainBytes < (int)iLength)
            {
                //不完整的包进行copy
                if (iTotalBytes != 0)
                {
                    Array.Copy(m_kBuffer.m_bytes, iTotalBytes, m_kBuffer.m_bytes, 0, m_kBuffer.m_bytes.Length - iTotalBytes);
                    m_kBuffer.m_nBytes -= iTotalBytes;
                }

                return;
            }

            // A length below 10 would not advance past its own header, so the whole buffer is
            // discarded.
            if (iLength < 10)
            {
                Debug.LogError("Invalid msg length:" + iLength);
                m_kBuffer.m_nBytes = 0;
                return;
            }

            Int16 iMsgType = BitConverter.ToInt16(m_kBuffer.m_bytes, iTotalBytes + 4);
            iMsgType = IPAddress.NetworkToHostOrder(iMsgType);
            // The stream wraps the body bytes inside the shared buffer rather than a copy.
            MemoryStream kStream = new MemoryStream(m_kBuffer.m_bytes, iTotalBytes + 10, iLength - 10);

            // Advancing before dispatch lets a throwing handler be logged while parsing continues
            // with the next frame.
            iTotalBytes += (int)iLength;

            try
            {
                ProcessMsg(kStream, (int)iMsgType);
            }
            catch (System.Exception ex)
            {
                Debug.LogError("Msgtype:" + iMsgType + " error:" + ex.Message);
            }
        }

        // Every frame fit exactly, so nothing remains.
        m_kBuffer.m_nBytes = 0;
    }

    private void LogBin(int iIndex, int nMsgSize)
    {
        Debug.Log("Msg Detail Length" + nMsgSize);
        string strMsg = string.Empty;
        for (int i = iIndex; i <= nMsgSize; ++i)
        {
            strMsg += " " + BitConverter.ToString(m_kBuffer.m_bytes, i, 1);
        }

        Debug.Log("Msg Detail " + strMsg);
    }

    private void ProcessMsg(MemoryStream kStream, int eType)
    {
        MessageDispatcher.Instance().ProcessMsg(eType, kStream);
    }
}
