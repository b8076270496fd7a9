/*
 * Hand-builds framed messages and feeds them to a NetReciever in uneven chunks. It checks that the
 * handler registered with the MessageDispatcher singleton receives each body once and in order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Xunit;

/// <summary>NetReciever's framing: a 10-byte header (length with header, type, uid) before each body.</summary>
public class NetTests
{
    static byte[] Frame(short nType, byte[] kBody)
    {
        // The length counts header plus body, e.g. 12 for two body bytes. It goes big-endian at
        // offset 0 and the type big-endian at offset 4; the other header bytes stay zero.
        byte[] kFrame = new byte[10 + kBody.Length];
        BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)kFrame.Length)).CopyTo(kFrame, 0);
        BitConverter.GetBytes(IPAddress.HostToNetworkOrder(nType)).CopyTo(kFrame, 4);
        kBody.CopyTo(kFrame, 10);
        return kFrame;
    }

    [Fact]
    public void FramesSplitOrJoinedReachTheirHandlerOnceEach()
    {
        List<string> kGot = new List<string>();
        MessageDispatcher.GameMsgFunc pFunc = (nType, kStream) => kGot.Add(nType + ":" + new StreamReader(kStream).ReadToEnd());
        MessageDispatcher.Instance().RegeditMsgFunc(30001, pFunc);
        NetReciever kReciever = new NetReciever();
        byte[] kA = Frame(30001, new byte[] { (byte)'a', (byte)'b' });
        byte[] kB = Frame(30001, new byte[] { (byte)'c' });

        // Seven bytes end inside the header, so nothing may be dispatched yet.
        kReciever.CopyBuffer(kA, 7);
        kReciever.Update();
        Assert.Empty(kGot);
        byte[] kRest = new byte[kA.Length - 7 + kB.Length];
        Array.Copy(kA, 7, kRest, 0, kA.Length - 7);
        kB.CopyTo(kRest, kA.Length - 7);
        kReciever.CopyBuffer(kRest, kRest.Length);
        kReciever.Update();
        // A second Update lets the test pass whether one Update dispatches one frame or every
        // complete one.
        kReciever.Update();
        // Unregistered before asserting, so the handler is gone even if the assertion fails.
        MessageDispatcher.Instance().UnRegeditMsgFunc(30001, pFunc);

        Assert.Equal(new[] { "30001:ab", "30001:c" }, kGot);
    }
}
