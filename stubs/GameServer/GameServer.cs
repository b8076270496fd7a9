// Stands in for the game's server: listens on 127.0.0.1, reads the client's frames and answers them through a handler per ProtocolType id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public partial class GameServer
{
    public delegate void Handler(Session kSession, MemoryStream kBody);

    static GameServer ms_kInstance;
    static readonly object ms_kStartLock = new object();

    TcpListener m_kListener;
    readonly Dictionary<int, Handler> m_kHandlers = new Dictionary<int, Handler>();
    readonly sanguoSerializer m_kSerializer = new sanguoSerializer();
    readonly List<Session> m_kSessions = new List<Session>();

    public readonly object m_kLock = new object();
    /// <summary>The types of the messages handled, in order.</summary>
    public readonly List<int> m_kReceived = new List<int>();
    public int Port { get; private set; }

    public static GameServer Instance
    {
        get { return ms_kInstance; }
    }

    public static int Setting(string strName, int nDefault)
    {
        int n;
        return int.TryParse(Environment.GetEnvironmentVariable(strName), out n) ? n : nDefault;
    }

    /// <summary>Starts the server unless one runs here or something listens on its port; points the client at the HTTP host.</summary>
    public static GameServer Start()
    {
        lock (ms_kStartLock)
        {
            if (ms_kInstance == null)
            {
                int nPort = Setting("GAME_SERVER_PORT", 7301);
                TcpListener kListener = new TcpListener(IPAddress.Loopback, nPort);
                try
                {
                    kListener.Start();
                }
                catch (SocketException)
                {
                    PointClient(Setting("GAME_HTTP_PORT", nPort + 1));
                    return null;
                }
                GameServer kServer = new GameServer();
                kServer.m_kListener = kListener;
                kServer.Port = ((IPEndPoint)kListener.LocalEndpoint).Port;
                kServer.RegisterHandlers();
                kServer.StartHttp(Setting("GAME_HTTP_PORT", nPort == 0 ? 0 : nPort + 1));
                Thread kThread = new Thread(kServer.Accept);
                kThread.IsBackground = true;
                kThread.Start();
                ms_kInstance = kServer;
            }
            PointClient(ms_kInstance.HttpPort);
            return ms_kInstance;
        }
    }

    static void PointClient(int nHttpPort)
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_HOST_URL")))
        {
            Environment.SetEnvironmentVariable("GAME_HOST_URL", "http://127.0.0.1:" + nHttpPort + "/");
        }
    }

    public void Register(ProtocolType eType, Handler kHandler)
    {
        m_kHandlers[(int)eType] = kHandler;
    }

    /// <summary>Puts a handler in front of the one registered: it reads the message first, and the earlier one gets it when it returns false.</summary>
    public void RegisterFirst<T>(ProtocolType eType, Func<Session, T, bool> kTakes)
    {
        Handler kEarlier;
        m_kHandlers.TryGetValue((int)eType, out kEarlier);
        Register(eType, (s, b) =>
        {
            if (!kTakes(s, s.Read<T>(b)) && kEarlier != null)
            {
                b.Position = 0;
                kEarlier(s, b);
            }
        });
    }

    /// <summary>A feature's state of the player, made on first use.</summary>
    static T StateOf<T>(Dictionary<int, T> kStates, PlayerState p) where T : new()
    {
        T k;
        if (!kStates.TryGetValue(p.m_nUid, out k))
        {
            k = kStates[p.m_nUid] = new T();
        }
        return k;
    }

    /// <summary>Runs a handler after the one registered.</summary>
    public void RegisterAfter(ProtocolType eType, Handler kMore)
    {
        Handler kEarlier;
        m_kHandlers.TryGetValue((int)eType, out kEarlier);
        Register(eType, (s, b) =>
        {
            kEarlier?.Invoke(s, b);
            kMore(s, b);
        });
    }

    /// <summary>Closes every client connection, as a server going away does.</summary>
    public void CloseSessions()
    {
        lock (m_kSessions)
        {
            foreach (Session kSession in m_kSessions)
            {
                kSession.Close();
            }
            m_kSessions.Clear();
        }
    }

    void Accept()
    {
        while (true)
        {
            TcpClient kClient = m_kListener.AcceptTcpClient();
            Session kSession = new Session(this, kClient);
            lock (m_kSessions)
            {
                m_kSessions.Add(kSession);
            }
            Thread kThread = new Thread(kSession.Run);
            kThread.IsBackground = true;
            kThread.Start();
        }
    }

    /// <summary>One client connection: reads 10-byte headers (length, 0, type, uid; big-endian) and bodies, and writes frames back.</summary>
    public class Session
    {
        readonly GameServer m_kServer;
        readonly TcpClient m_kClient;
        readonly NetworkStream m_kStream;
        public PlayerState m_kPlayer;

        public Session(GameServer kServer, TcpClient kClient)
        {
            m_kServer = kServer;
            m_kClient = kClient;
            m_kStream = kClient.GetStream();
        }

        public void Run()
        {
            byte[] kHead = new byte[10];
            try
            {
                while (ReadAll(kHead, 10))
                {
                    int nLength = (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(kHead, 0));
                    int nType = IPAddress.NetworkToHostOrder(BitConverter.ToInt16(kHead, 4));
                    byte[] kBody = new byte[Math.Max(nLength - 10, 0)];
                    if (nLength < 10 || !ReadAll(kBody, kBody.Length))
                    {
                        break;
                    }
                    Handler kHandler;
                    if (m_kServer.m_kHandlers.TryGetValue(nType, out kHandler))
                    {
                        lock (m_kServer.m_kLock)
                        {
                            m_kServer.m_kReceived.Add(nType);
                            kHandler(this, new MemoryStream(kBody));
                        }
                    }
                    else
                    {
                        Console.WriteLine("GameServer: no handler for message " + nType);
                    }
                }
            }
            catch (Exception)
            {
            }
            Close();
            lock (m_kServer.m_kSessions)
            {
                m_kServer.m_kSessions.Remove(this);
            }
            m_kServer.HideFromView(this);
            if (m_kPlayer != null)
            {
                m_kServer.OnLeft(m_kPlayer);
            }
        }

        bool ReadAll(byte[] kBuf, int nCount)
        {
            int nRead = 0;
            while (nRead < nCount)
            {
                int n = m_kStream.Read(kBuf, nRead, nCount - nRead);
                if (n <= 0)
                {
                    return false;
                }
                nRead += n;
            }
            return true;
        }

        public T Read<T>(MemoryStream kBody)
        {
            return (T)m_kServer.m_kSerializer.Deserialize(kBody, null, typeof(T));
        }

        public void Send(ProtocolType eType, object kBody)
        {
            MemoryStream kStream = new MemoryStream();
            if (kBody != null)
            {
                m_kServer.m_kSerializer.Serialize(kStream, kBody);
            }
            byte[] kFrame = new byte[10 + kStream.Length];
            BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)kFrame.Length)).CopyTo(kFrame, 0);
            BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)eType)).CopyTo(kFrame, 4);
            BitConverter.GetBytes(IPAddress.HostToNetworkOrder(m_kPlayer != null ? m_kPlayer.m_nUid : 0)).CopyTo(kFrame, 6);
            Array.Copy(kStream.GetBuffer(), 0, kFrame, 10, (int)kStream.Length);
            try
            {
                m_kStream.Write(kFrame, 0, kFrame.Length);
            }
            catch (Exception)
            {
            }
        }

        public void Close()
        {
            m_kClient.Close();
        }
    }
}
