/*
 * Fetches the cup-team contest state over HTTP and keeps the last parsed copy. Request adds the
 * operation and player id to the configured URL and queues it. A successful reply goes through
 * OnInfo to Parse, which rebuilds the teams, alive lists, prices, messages and records from one
 * JSON object and then bumps every data version. Screens read through the getters and compare
 * versions to know when to redraw.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The cup-team contest: teams, rounds, winners, prices, members and leave messages, fetched as JSON from the
/// SDK's CupTeamUrl; each kind of data has a version that the screens compare to redraw.
/// </summary>
public class SYSTeamBattleSystem : Singleton<SYSTeamBattleSystem>
{
    /// <summary>
    /// Indexes m_nVersions; Max is the count of kinds, not a kind of data.
    /// </summary>
    public enum DataVersion
    {
        Notice,
        Winner,
        Team,
        Max,
    }

    public class Team
    {
        public int id;
        public string teamname = string.Empty;
        public string servername = string.Empty;
        public int zhanli;
        public List<int> members = new List<int>();
    }

    public class Member
    {
        public int id;
        public string name = string.Empty;
        public int avatar;
        public int zhanli;
        public int level;
    }

    public class RecordAbstract
    {
        public string attackname = string.Empty;
        public int attackavatar;
        public string defencename = string.Empty;
        public int defenceavatar;
        public bool win;
    }

    public bool m_bFighting;
    /// <summary>
    /// One counter per DataVersion kind, all raised together at the end of every successful Parse.
    /// </summary>
    private int[] m_nVersions = new int[(int)DataVersion.Max];
    private int m_nRound;
    private bool m_bGuess;
    private Dictionary<int, Team> m_kTeams = new Dictionary<int, Team>();
    private Dictionary<int, Member> m_kMembers = new Dictionary<int, Member>();
    /// <summary>
    /// Per round, the ids of the teams still alive, in the order of the JSON alive array.
    /// </summary>
    private List<List<int>> m_kAlive = new List<List<int>>();
    /// <summary>
    /// Per round, prices indexed by team id used as a list position.
    /// </summary>
    private List<List<int>> m_kPrices = new List<List<int>>();
    private List<string> m_kMessages = new List<string>();
    private List<RecordAbstract> m_kRecords = new List<RecordAbstract>();

    public int GetDataVersion(DataVersion eType)
    {
        return m_nVersions[(int)eType];
    }

    public int GetRound()
    {
        return m_nRound;
    }

    public bool CanGuess()
    {
        return m_bGuess;
    }

    public Team GetTeamInfo(int nTeamID)
    {
        Team kTeam;
        return m_kTeams.TryGetValue(nTeamID, out kTeam) ? kTeam : null;
    }

    public bool TeamValid(int nTeamID)
    {
        return m_kTeams.ContainsKey(nTeamID);
    }

    public List<int> GetTeamMembers(int nTeamID)
    {
        Team kTeam = GetTeamInfo(nTeamID);
        return kTeam == null ? null : kTeam.members;
    }

    public Member GetMemberInfo(int nMemberID)
    {
        Member kMember;
        return m_kMembers.TryGetValue(nMemberID, out kMember) ? kMember : null;
    }

    /// <summary>A team is alive in a round when that round's list holds it; rounds not played yet keep every team alive.</summary>
    public bool GetTeamAlive(int nRound, int nTeamID)
    {
        // Example: with two rounds stored, round 5 or -1 reports every team alive, while round 1
        // reports only the ids in the second list.
        return nRound < 0 || nRound >= m_kAlive.Count || m_kAlive[nRound].Contains(nTeamID);
    }

    public int GetTeamPrice(int nRound, int nTeamID)
    {
        // Any round or team id outside the stored lists gives 0; e.g. price [[10, 20]] gives 20
        // for round 0, team 1, and 0 for team 2.
        return nRound >= 0 && nRound < m_kPrices.Count && nTeamID >= 0 && nTeamID < m_kPrices[nRound].Count ? m_kPrices[nRound][nTeamID] : 0;
    }

    public List<string> GetLeaveMessage()
    {
        return m_kMessages;
    }

    public List<RecordAbstract> GetRecords()
    {
        return m_kRecords;
    }

    /// <summary>Asks the contest host for the current state (and, after a formation change, registers the player's).</summary>
    public void UpdateSelfInfo()
    {
        Request("info");
    }

    public void Request(string strOp)
    {
        string strUrl = Singleton<SdkInterface>.Instance().Data.CupTeamUrl;
        if (string.IsNullOrEmpty(strUrl))
        {
            // With no URL configured, no request is made and the stored data stays as it is.
            return;
        }
        // The query starts with '?' unless the URL already holds one; e.g. op info for player 7
        // appends op=info&pid=7.
        strUrl += (strUrl.Contains("?") ? "&" : "?") + "op=" + strOp + "&pid=" + PlayerData.Instance().GetPlayerID();
        GTHttp.Enqueue(strUrl, OnInfo, true);
    }

    void OnInfo(GTHttpData kData, WWW kWWW)
    {
        // A failed request is dropped without a retry and leaves the last parsed state in place.
        if (!kData.success)
        {
            return;
        }
        Parse(kWWW.text);
    }

    public void Parse(string strJson)
    {
        // Fields are read in order, and each cast throws on a missing or mistyped value. Bad JSON
        // can therefore leave the state partly updated.
        JsonData j = JsonMapper.ToObject(strJson);
        m_nRound = (int)j["round"];
        m_bGuess = (bool)j["guess"];
        // Teams are cleared and rebuilt, while member entries are only added or replaced by id.
        m_kTeams.Clear();
        foreach (JsonData t in j["teams"])
        {
            Team kTeam = new Team { id = (int)t["id"], teamname = (string)t["teamname"], servername = (string)t["servername"], zhanli = (int)t["zhanli"] };
            foreach (JsonData m in t["members"])
            {
                Member kMember = new Member { id = (int)m["id"], name = (string)m["name"], avatar = (int)m["avatar"], zhanli = (int)m["zhanli"], level = (int)m["level"] };
                m_kMembers[kMember.id] = kMember;
                kTeam.members.Add(kMember.id);
            }
            m_kTeams[kTeam.id] = kTeam;
        }
        // The alive and price tables are replaced whole by fresh lists.
        m_kAlive = IntLists(j["alive"]);
        m_kPrices = IntLists(j["price"]);
        m_kMessages.Clear();
        foreach (JsonData s in j["messages"])
        {
            m_kMessages.Add((string)s);
        }
        m_kRecords.Clear();
        foreach (JsonData r in j["records"])
        {
            m_kRecords.Add(new RecordAbstract { attackname = (string)r["attackname"], attackavatar = (int)r["attackavatar"], defencename = (string)r["defencename"], defenceavatar = (int)r["defenceavatar"], win = (bool)r["win"] });
        }
        // Every version is raised, not only those whose data changed, so each screen redraws after
        // any successful parse.
        for (int i = 0; i < m_nVersions.Length; ++i)
        {
            ++m_nVersions[i];
        }
    }

    static List<List<int>> IntLists(JsonData j)
    {
        List<List<int>> k = new List<List<int>>();
        // Each inner JSON array becomes one list in the same order, so the outer index is the
        // round.
        foreach (JsonData l in j)
        {
            List<int> kList = new List<int>();
            foreach (JsonData n in l)
            {
                kList.Add((int)n);
            }
            k.Add(kList);
        }
        return k;
    }
}
