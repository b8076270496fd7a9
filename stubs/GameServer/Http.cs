// Stands in for the game's web hosts: the server list, the bundle lists and bundles from Bundles/, and the posted logs and statistics.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public partial class GameServer
{
    HttpListener m_kHttp;
    public int HttpPort { get; private set; }

    /// <summary>Logs and statistics the client sent (path and query, then the posted text).</summary>
    public readonly List<string> m_kPosts = new List<string>();

    public string HttpBase
    {
        get { return "http://127.0.0.1:" + HttpPort + "/"; }
    }

    /// <summary>GAME_BUNDLES_DIR, else the first Bundles folder found from the build folder upwards.</summary>
    public static string BundlesDir
    {
        get
        {
            string strDir = Environment.GetEnvironmentVariable("GAME_BUNDLES_DIR");
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); string.IsNullOrEmpty(strDir) && d != null; d = d.Parent)
            {
                if (Directory.Exists(Path.Combine(d.FullName, "Bundles")))
                {
                    strDir = Path.Combine(d.FullName, "Bundles");
                }
            }
            return strDir;
        }
    }

    void StartHttp(int nPort)
    {
        if (nPort == 0)
        {
            TcpListener kFree = new TcpListener(IPAddress.Loopback, 0);
            kFree.Start();
            nPort = ((IPEndPoint)kFree.LocalEndpoint).Port;
            kFree.Stop();
        }
        HttpPort = nPort;
        m_kHttp = new HttpListener();
        m_kHttp.Prefixes.Add(HttpBase);
        m_kHttp.Start();
        Thread kThread = new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext kContext = m_kHttp.GetContext();
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        Serve(kContext);
                    }
                    catch (Exception)
                    {
                    }
                });
            }
        });
        kThread.IsBackground = true;
        kThread.Start();
    }

    void Serve(HttpListenerContext kContext)
    {
        HttpListenerRequest kRequest = kContext.Request;
        HttpListenerResponse kResponse = kContext.Response;
        string strPath = Uri.UnescapeDataString(kRequest.Url.AbsolutePath).Trim('/');
        byte[] kBytes = null;
        if (kRequest.HttpMethod == "POST" || kRequest.Url.Query.Contains("stat_type=") || strPath == PushPath)
        {
            string strText = new StreamReader(kRequest.InputStream).ReadToEnd();
            lock (m_kPosts)
            {
                m_kPosts.Add(strPath + kRequest.Url.Query + "\n" + strText);
            }
            kBytes = Encoding.UTF8.GetBytes("ok");
        }
        else if (strPath == "cupteam.php")
        {
            kBytes = Encoding.UTF8.GetBytes(CupTeamJson());
        }
        else if (strPath == ServerListPath)
        {
            kBytes = Encoding.UTF8.GetBytes(ServerList());
        }
        else
        {
            // The client asks under its own folders (e.g. _UABs/<platform>/U.lst): leading folders are dropped until a name is found.
            string[] kParts = strPath.Split('/');
            for (int i = 0; i < kParts.Length && kBytes == null; ++i)
            {
                kBytes = BundleFile(string.Join("/", kParts, i, kParts.Length - i));
            }
        }
        kResponse.StatusCode = kBytes == null ? 404 : 200;
        if (kBytes != null)
        {
            kResponse.ContentLength64 = kBytes.Length;
            kResponse.OutputStream.Write(kBytes, 0, kBytes.Length);
        }
        kResponse.Close();
    }

    const string ServerListPath = "info.php";

    /// <summary>The server list in SYSServerSystem's form: this one server, state 0 (open); a LAN server (type 1) when GAME_SERVER_LAN is 1.</summary>
    string ServerList()
    {
        return "{\"list\":[{\"m_iGameServerID\":1,\"m_strConnectName\":\"Local\",\"m_strIP\":\"127.0.0.1\",\"m_iPort\":" + Port
            + ",\"m_iType\":" + (Environment.GetEnvironmentVariable("GAME_SERVER_LAN") == "1" ? 1 : 0) + "}],\"state\":{\"1\":0}}";
    }

    /// <summary>A file under Bundles/ as it is, or for <key>.uab the zip of Bundles/<key>; null when there is neither.</summary>
    public static byte[] BundleFile(string strName)
    {
        string strRoot = Path.GetFullPath(BundlesDir ?? ".");
        string strFile = Path.GetFullPath(Path.Combine(strRoot, strName));
        if (!strFile.StartsWith(strRoot + Path.DirectorySeparatorChar))
        {
            return null;
        }
        if (File.Exists(strFile))
        {
            return File.ReadAllBytes(strFile);
        }
        if (!strFile.EndsWith(".uab"))
        {
            return null;
        }
        return Bundle(strFile.Substring(0, strFile.Length - 4));
    }

    /// <summary>Zips a bundle folder (entries relative to it) or one file; entries sorted and dated alike, so the bytes (and md5) stay the same.</summary>
    public static byte[] Bundle(string strPath)
    {
        string[] kFiles;
        string strBase;
        if (Directory.Exists(strPath))
        {
            kFiles = Directory.GetFiles(strPath, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).ToArray();
            strBase = strPath;
        }
        else if (File.Exists(strPath))
        {
            kFiles = new[] { strPath };
            strBase = Path.GetDirectoryName(strPath);
        }
        else
        {
            return null;
        }
        MemoryStream kStream = new MemoryStream();
        using (ZipArchive kZip = new ZipArchive(kStream, ZipArchiveMode.Create, true))
        {
            foreach (string strFile in kFiles)
            {
                ZipArchiveEntry kEntry = kZip.CreateEntry(Path.GetRelativePath(strBase, strFile).Replace('\\', '/'), CompressionLevel.Optimal);
                kEntry.LastWriteTime = new DateTimeOffset(1980, 1, 1, 0, 0, 0, TimeSpan.Zero);
                using (Stream s = kEntry.Open())
                {
                    byte[] kData = File.ReadAllBytes(strFile);
                    s.Write(kData, 0, kData.Length);
                }
            }
        }
        return kStream.ToArray();
    }
}
