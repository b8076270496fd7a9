// Stands in for the game's server: the GM commands typed in the client, and the push host's address (its posts are kept in m_kPosts).
using System.Collections.Generic;
using sanguoprotocol;

public partial class GameServer
{
    /// <summary>Where the client posts its push user id (PushDataBase.PostDataUrl).</summary>
    public const string PushPath = "push.php";

    /// <summary>The GM commands received: the sender's uid (0 before login), a space, then the command text.</summary>
    public readonly List<string> m_kGmCommands = new List<string>();

    void RegisterPlatformHandlers()
    {
        Register(ProtocolType.GM_CS_REQ_CMD, (s, b) =>
        {
            GMClientUpdateRequest kReq = s.Read<GMClientUpdateRequest>(b);
            m_kGmCommands.Add((s.m_kPlayer == null ? 0 : s.m_kPlayer.m_nUid) + " " + string.Join(" ", kReq.strparam));
        });
    }
}
