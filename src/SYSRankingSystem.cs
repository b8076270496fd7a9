using System.Collections.Generic;
using System.IO;
using sanguoprotocol;

/// <summary>
/// Asks the server for the rank lists (CSVTopList types) and keeps the last one of each type.
/// </summary>
public class SYSRankingSystem : Singleton<SYSRankingSystem>
{
    public class TopListItem
    {
        public int playerID;
        public string strName;
        public int iZhanli;
        public int iValue;
    }

    private Dictionary<int, SCTopList> m_kLists = new Dictionary<int, SCTopList>();

    public SYSRankingSystem()
    {
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_TOPLIST_REP, OnTopList);
    }

    void OnTopList(int iMsgType, MemoryStream kStream)
    {
        SCTopList kList = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCTopList)) as SCTopList;
        m_kLists[kList.type] = kList;
    }

    public void RequestUpdate(int nType)
    {
        GameEvent kEvent = new GameEvent();
        kEvent.eventtype = (int)ProtocolType.CS_TOPLIST_QUERY;
        kEvent.intparam.Add(nType);
        Game.Instance().GetNetMsgSender().Send(kEvent, ProtocolType.CS_TOPLIST_QUERY);
    }

    SCTopList Get(int nType)
    {
        SCTopList k;
        m_kLists.TryGetValue(nType, out k);
        return k;
    }

    /// <summary>When the list of the type came (server seconds); 0 until it has.</summary>
    public int GetUpdateTime(int nType)
    {
        SCTopList k = Get(nType);
        return k != null ? k.updateTime : 0;
    }

    public int GetResetTime(int nType)
    {
        SCTopList k = Get(nType);
        return k != null ? k.resetTime : 0;
    }

    /// <summary>The player's rank from 1, or -1 when out of the list.</summary>
    public int GetMyRank(int nType)
    {
        SCTopList k = Get(nType);
        return k != null ? k.myRank : -1;
    }

    /// <summary>The rows, best first (by value when bSort), or null before the list came.</summary>
    public List<TopListItem> GetRankItems(int nType, bool bSort)
    {
        SCTopList k = Get(nType);
        if (k == null)
        {
            return null;
        }
        List<TopListItem> kItems = k.rows.ConvertAll(r => new TopListItem { playerID = r.playerID, strName = r.name, iZhanli = r.zhanli, iValue = r.value });
        if (bSort)
        {
            kItems.Sort((a, b) => b.iValue.CompareTo(a.iValue));
        }
        return kItems;
    }

    /// <summary>A row's texts under the list's columns after the rank: name, power title, value.</summary>
    public List<string> GetRankLabelItems(TopListItem kItem, int nType)
    {
        return new List<string> { kItem.strName, SYSInfoSystem.Instance().GetZhanliTitle(kItem.iZhanli), kItem.iValue.ToString() };
    }
}
