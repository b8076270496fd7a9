// Stands in for the game's server: the handlers that answer the client's messages from the players' state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using sanguoprotocol;

public partial class GameServer
{
    public readonly Dictionary<int, PlayerState> m_kPlayers = new Dictionary<int, PlayerState>();
    int m_nNextUid = 10001;

    void RegisterHandlers()
    {
        Register(ProtocolType.CS_HEART_BEAT, (s, b) => { });
        Register(ProtocolType.N_CS_LOGIN, OnLogin);
        Register(ProtocolType.N_ENTER_GAME, OnEnterGame);
        Register(ProtocolType.CS_CLIENT_INFO, OnClientInfo);
        Register(ProtocolType.CS_CREATE_CHAR, OnCreateChar);
        Register(ProtocolType.CS_PICK_FIRST_CARD, OnPickFirstCard);
        RegisterActivityHandlers();
        RegisterCardHandlers();
        RegisterBattleHandlers();
        RegisterGuildHandlers();
        RegisterWeaponHandlers();
        RegisterDispatchHandlers();
        RegisterArenaHandlers();
        RegisterShopHandlers();
        RegisterBuduiHandlers();
        RegisterTownHandlers();
        RegisterSocialHandlers();
        RegisterPlatformHandlers();
        RegisterYellowBattleHandlers();
        RegisterGoldCardHandlers();
    }

    /// <summary>Finds the player by SDK account, else by the MAC string issued at an earlier login, else by uid; makes a new one.</summary>
    void OnLogin(Session kSession, MemoryStream kBody)
    {
        NCSLogin kReq = kSession.Read<NCSLogin>(kBody);
        PlayerState kPlayer = m_kPlayers.Values.FirstOrDefault(p => kReq.strAID != "" && p.m_strAccount == kReq.strAID)
            ?? m_kPlayers.Values.FirstOrDefault(p => kReq.strMac != "" && p.m_strMac == kReq.strMac)
            ?? m_kPlayers.Values.FirstOrDefault(p => kReq.uid != 0 && p.m_nUid == kReq.uid);
        if (kPlayer == null)
        {
            kPlayer = new PlayerState(m_nNextUid++, kReq.strAID, Guid.NewGuid().ToString("N"));
            m_kPlayers[kPlayer.m_nUid] = kPlayer;
        }
        kSession.m_kPlayer = kPlayer;
        NSCLogin kReply = new NSCLogin();
        kReply.uid = kPlayer.m_nUid;
        kReply.aid = kReq.aid;
        kReply.playerid = kPlayer.m_nUid;
        kReply.strMac = kPlayer.m_strMac;
        kReply.serverid = kReq.serverid;
        kReply.accountID = kPlayer.m_strAccount ?? "";
        kReply.jsonParam = "{}";
        kSession.Send(ProtocolType.N_LC_RTL_LOGIN, kReply);
    }

    /// <summary>
    /// Sends the player data and the versions (event 47: the data's, and this server's build time); the user data goes last, as the
    /// client takes it as the end of the login.
    /// </summary>
    void OnEnterGame(Session kSession, MemoryStream kBody)
    {
        NEnterGame kReq = kSession.Read<NEnterGame>(kBody);
        PlayerState p = kSession.m_kPlayer;
        if (p == null || kReq.uid != p.m_nUid)
        {
            return;
        }
        kSession.Send(ProtocolType.SC_SOLDIRES, p.m_kTech);
        kSession.Send(ProtocolType.SC_MYCARDS, p.m_kCards);
        kSession.Send(ProtocolType.SC_TROOPS, p.m_kTroops);
        kSession.Send(ProtocolType.SC_DATALEVELS, p.m_kLevels);
        kSession.Send(ProtocolType.SC_DATA_MYASSETS, p.m_kAssets);
        kSession.Send(ProtocolType.SC_DATA_MYTASKS, p.m_kTasks);
        kSession.Send(ProtocolType.SC_DATA_GUIDE, p.m_kGuide);
        kSession.Send(ProtocolType.SC_ADVENTURE_ARCHIVE, p.m_kAdventure);
        kSession.Send(ProtocolType.SC_RES_PRODUCE_SYNC_STAT, p.m_kRes);
        kSession.Send(ProtocolType.SC_TUITU_REWARD_ASSET, p.m_kTuitu);
        GameEvent kVersions = new GameEvent { eventtype = GameEvent.EID_VersionInfoEvent };
        kVersions.strparam.AddRange(new[] { DataVersion(), File.GetLastWriteTimeUtc(typeof(GameServer).Assembly.Location).ToString("yyyyMMddHHmmss") });
        kSession.Send(ProtocolType.SC_GAME_EVENT, kVersions);
        kSession.Send(ProtocolType.SC_USER, p.m_kUser);
    }

    /// <summary>The data's version: the latest build time (the sixth field) of the bundles that the bundle lists in Bundles/ name.</summary>
    static string DataVersion()
    {
        string[] kLists = BundlesDir == null ? new string[0] : Directory.GetFiles(BundlesDir, "*.lst");
        return kLists.SelectMany(File.ReadAllLines).Select(l => l.Split('|')).Where(f => f.Length > 5).Select(f => f[5]).DefaultIfEmpty("").Max(StringComparer.Ordinal);
    }

    void OnClientInfo(Session kSession, MemoryStream kBody)
    {
        if (kSession.m_kPlayer != null)
        {
            kSession.m_kPlayer.m_kClientInfo = kSession.Read<ClientInfo>(kBody);
        }
    }

    /// <summary>A name another player holds is refused (CCR_NameAlreadyExisted); else the name and avatar are set and the user data sent again.</summary>
    void OnCreateChar(Session kSession, MemoryStream kBody)
    {
        CSCreateChar kReq = kSession.Read<CSCreateChar>(kBody);
        PlayerState p = kSession.m_kPlayer;
        if (p == null)
        {
            return;
        }
        bool bTaken = m_kPlayers.Values.Any(o => o != p && o.m_kUser.playername == kReq.name);
        SCCreateCharResult kResult = new SCCreateCharResult();
        kResult.result = (int)(bTaken ? ECreateCharResult.CCR_NameAlreadyExisted : ECreateCharResult.CCR_OK);
        kSession.Send(ProtocolType.SC_CREATE_CHAR_RESULT, kResult);
        if (!bTaken)
        {
            p.m_kUser.playername = kReq.name;
            p.m_kUser.avatarmodel = (int)kReq.avatar;
            kSession.Send(ProtocolType.SC_USER, p.m_kUser);
        }
    }

    /// <summary>The index picked is a CSVFirstCard row; its card becomes the player's and leads the first troop if that is empty.</summary>
    void OnPickFirstCard(Session kSession, MemoryStream kBody)
    {
        CSPickFirstCard kReq = kSession.Read<CSPickFirstCard>(kBody);
        PlayerState p = kSession.m_kPlayer;
        int nCardID = FirstCardID(kReq.cardcsvid);
        if (p == null || nCardID == 0)
        {
            Console.WriteLine("GameServer: no first card " + kReq.cardcsvid);
            return;
        }
        SCDataCards.OneCard kCard = p.AddCard(nCardID);
        if (p.m_kTroops.troops[0].commandercardguid == 0)
        {
            p.m_kTroops.troops[0].commandercardguid = kCard.guid;
        }
        kSession.Send(ProtocolType.SC_MYCARDS, p.m_kCards);
        kSession.Send(ProtocolType.SC_TROOPS, p.m_kTroops);
    }

    /// <summary>The card id in the CSVFirstCard table shipped in Bundles/ (scrambled CSV: 2 lines, header, then id,card rows); 0 if none.</summary>
    static int FirstCardID(int nId)
    {
        string strFile = BundlesDir == null ? null : Directory.GetFiles(BundlesDir, "CSVFirstCard*", SearchOption.AllDirectories).FirstOrDefault();
        if (strFile == null)
        {
            return 0;
        }
        char[] kChars = Encoding.UTF8.GetChars(File.ReadAllBytes(strFile));
        for (int i = 0; i < kChars.Length; ++i)
        {
            if (kChars[i] != 0 && kChars[i] != 0xff)
            {
                kChars[i] = (char)(kChars[i] ^ 0xff);
            }
        }
        foreach (string strLine in new string(kChars).Split('\n').Skip(3))
        {
            string[] kCols = strLine.Trim().Split(',');
            int nRow, nCard;
            if (kCols.Length > 1 && int.TryParse(kCols[0], out nRow) && nRow == nId && int.TryParse(kCols[1], out nCard))
            {
                return nCard;
            }
        }
        return 0;
    }
}
