using System;
using System.IO;
using System.Text.RegularExpressions;
using sanguoprotocol;

/// <summary>
/// The player's guild as the server last sent it (no guild: id 0) and the player's guild member data;
/// the guild list, roster, applicants, tech and greetings, and the guild requests. Each reply moves its
/// DataTypeIndex dirty flag, which the guild screens watch.
/// </summary>
public class SYSGuild : Singleton<SYSGuild>
{
    public const int CREATE_GUILD_CARD_SOUL = 5000;
    public const int CREATE_GUILD_DIAMOND = 100;
    public const int GUILD_NAME_MAX = 12;

    private SCGuildBaseInfo m_kBaseInfo = new SCGuildBaseInfo();
    private SCGuildMemberInfo m_kMemberInfo;
    private SCGuildList m_kGuildList;
    private SCReqGuildMemberList m_kMembers;
    private SCReqGuildMemberList m_kApplicants;
    private SCGetGuildTech m_kTech;
    private SCVisitGuildMember m_kVisit;
    private bool m_bInit = false;

    public SYSGuild()
    {
        Init();
    }

    public void Init()
    {
        if (m_bInit)
        {
            return;
        }
        m_bInit = true;
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_GUILD_BASE_INFO, OnGuildBaseInfo);
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_CREATE_GUILD, OnGuildBaseInfo);
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_DISMISS_GUILD, OnGuildBaseInfo);
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_GUILD_MEMBER_INFO, OnGuildMemberInfo);
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_GUILD_LIST, OnGuildList);
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_APPLY_GUILD, OnGuildList);
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_GUILD_APPLICANTS, OnMemberList);
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_PASS_GUILD_APPLICANT, OnMemberList);
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_GUILD_MEMBER_LIST, OnMemberList);
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_VICE_MASTER_TITLE_CHANGE, OnMemberList);
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_GET_GUILD_TECH, OnGuildTech);
        MessageDispatcher.Instance().RegeditMsgFunc((int)ProtocolType.SC_VISIT_GUILD_MEMBER, OnVisit);
    }

    /// <summary>The player's guild; created (SC_CREATE_GUILD) or dissolved (SC_DISMISS_GUILD) also moves its flag.</summary>
    void OnGuildBaseInfo(int iMsgType, MemoryStream kStream)
    {
        m_kBaseInfo = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCGuildBaseInfo)) as SCGuildBaseInfo;
        if (iMsgType == (int)ProtocolType.SC_CREATE_GUILD)
        {
            PlayerData.Instance().IncreaseDirtyFlag(DataTypeIndex.DTI_GuildCreate);
        }
        else if (iMsgType == (int)ProtocolType.SC_DISMISS_GUILD)
        {
            m_kMemberInfo = null;
            m_kApplicants = null;
            PlayerData.Instance().IncreaseDirtyFlag(DataTypeIndex.DTI_GuildDissolve);
        }
    }

    void OnGuildMemberInfo(int iMsgType, MemoryStream kStream)
    {
        m_kMemberInfo = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCGuildMemberInfo)) as SCGuildMemberInfo;
    }

    /// <summary>The guild list, also as it comes back after applying (SC_APPLY_GUILD).</summary>
    void OnGuildList(int iMsgType, MemoryStream kStream)
    {
        m_kGuildList = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCGuildList)) as SCGuildList;
        PlayerData.Instance().IncreaseDirtyFlag(DataTypeIndex.DTI_GuildList);
        if (iMsgType == (int)ProtocolType.SC_APPLY_GUILD)
        {
            PlayerData.Instance().IncreaseDirtyFlag(DataTypeIndex.DTI_GuildApplyResult);
        }
    }

    /// <summary>The applicants (also those left after one is passed), or the roster (also after a title change).</summary>
    void OnMemberList(int iMsgType, MemoryStream kStream)
    {
        SCReqGuildMemberList kList = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCReqGuildMemberList)) as SCReqGuildMemberList;
        if (iMsgType == (int)ProtocolType.SC_GUILD_APPLICANTS || iMsgType == (int)ProtocolType.SC_PASS_GUILD_APPLICANT)
        {
            m_kApplicants = kList;
            PlayerData.Instance().IncreaseDirtyFlag(DataTypeIndex.DTI_GuildApplyList);
        }
        else if (iMsgType == (int)ProtocolType.SC_GUILD_MEMBER_LIST)
        {
            m_kMembers = kList;
            PlayerData.Instance().IncreaseDirtyFlag(DataTypeIndex.DTI_GuildMember);
        }
        else
        {
            m_kMembers = kList;
            PlayerData.Instance().IncreaseDirtyFlag(DataTypeIndex.DTI_GuildMemberChange);
        }
    }

    void OnGuildTech(int iMsgType, MemoryStream kStream)
    {
        m_kTech = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCGetGuildTech)) as SCGetGuildTech;
        PlayerData.Instance().IncreaseDirtyFlag(DataTypeIndex.DTI_GuildTech);
    }

    void OnVisit(int iMsgType, MemoryStream kStream)
    {
        m_kVisit = NetReciever.m_kSerializer.Deserialize(kStream, null, typeof(SCVisitGuildMember)) as SCVisitGuildMember;
        PlayerData.Instance().IncreaseDirtyFlag(DataTypeIndex.DTI_GuildVisit);
    }

    public SCGuildBaseInfo OnGetGuildBaseInfo()
    {
        return m_kBaseInfo;
    }

    /// <summary>The player's total contribution to the guild.</summary>
    public int GetDonateNum()
    {
        return m_kMemberInfo == null || m_kMemberInfo.member_self == null ? 0 : (int)m_kMemberInfo.member_self.total_contribution;
    }

    public SCGuildMemberInfo GetMemberInfo()
    {
        return m_kMemberInfo;
    }

    public SCGuildList GetGuildList()
    {
        return m_kGuildList;
    }

    public SCReqGuildMemberList GetGuildMember()
    {
        return m_kMembers;
    }

    public SCReqGuildMemberList GetApplicants()
    {
        return m_kApplicants;
    }

    public SCGetGuildTech GetTechList()
    {
        return m_kTech;
    }

    public SCVisitGuildMember GetVisit()
    {
        return m_kVisit;
    }

    /// <summary>True while someone has applied to the player's guild.</summary>
    public bool HaveApplication()
    {
        return m_kApplicants != null && m_kApplicants.members.Count > 0;
    }

    /// <summary>The name of the guild the player has just created.</summary>
    public string GetCreateGuildName()
    {
        return m_kBaseInfo.guild_info.name;
    }

    /// <summary>A title's name (EGuildTitleType: 0 member, 1 vice master, 2 master).</summary>
    public string GetPostName(int nTitle)
    {
        return ConstString.Lan(((EGuildTitleType)nTitle).ToString());
    }

    public int GetCreateGuildCardSoul()
    {
        return CREATE_GUILD_CARD_SOUL;
    }

    public int GetCreateGuildDiamond()
    {
        return CREATE_GUILD_DIAMOND;
    }

    /// <summary>Empty when the player can pay for a guild with soul (type 1) or diamonds (type 2), else what is missing.</summary>
    public string CheckCreateCondition(int nType)
    {
        if (nType == 1 && SYSInfoSystem.Instance().GetCardSoul() < CREATE_GUILD_CARD_SOUL)
        {
            return ConstString.CardSoulNotEnough;
        }
        if (nType == 2 && SYSInfoSystem.Instance().GetMoney() < CREATE_GUILD_DIAMOND)
        {
            return ConstString.MoneyNotEnough;
        }
        return string.Empty;
    }

    /// <summary>Empty for a name a guild may take, else why not (the character name's rules).</summary>
    public string OnCheckName(string strName)
    {
        string s = strName.Trim();
        if (Regex.IsMatch(s, "[\\s\\\"\\'?|*/]"))
        {
            return ConstString.InvalidName;
        }
        if (s.Length < 2)
        {
            return UTF8String.m_kCharacterNameError[0];
        }
        if (s.Length > GUILD_NAME_MAX)
        {
            return UTF8String.m_kCharacterNameError[1];
        }
        return Singleton<SYSSensitiveWord>.Instance().CheckSensitiveWord(s) ? UTF8String.m_kCharacterNameError[2] : string.Empty;
    }

    /// <summary>Empty for a notice or description (EGuildContentType) free of sensitive words.</summary>
    public string OnCheckContent(string strText, int nType)
    {
        return Singleton<SYSSensitiveWord>.Instance().CheckSensitiveWord(strText) ? UTF8String.m_kCharacterNameError[2] : string.Empty;
    }

    void Send(ProtocolType eType, uint nID = 0, int nType = 0, string strText = "")
    {
        CSReqGuild kReq = new CSReqGuild();
        kReq.id = nID;
        kReq.type = nType;
        kReq.text = strText;
        Game.Instance().GetNetMsgSender().Send(kReq, eType);
    }

    /// <summary>Asks for the player's guild, membership and the guild's applicants.</summary>
    public void RefreshApplyList()
    {
        Send(ProtocolType.CS_REQ_GUILD_BASE_INIFO);
        Send(ProtocolType.CS_REQ_GUILD_MEMBER_INFO);
        OnReqApplyList();
    }

    public void OnReqApplyList()
    {
        Send(ProtocolType.CS_REQ_GUILD_APPLICANTS);
    }

    /// <summary>Takes an applicant into the guild (type 1).</summary>
    public void OnReqPassApplicant(int nPlayerID)
    {
        Send(ProtocolType.CS_REQ_PASS_GUILD_APPLICANT, (uint)nPlayerID, 1);
    }

    public void ReqAllGuildList()
    {
        Send(ProtocolType.CS_REQ_GUILD_LIST);
    }

    public void ReqApplyGuildMsg(uint nGuildID)
    {
        Send(ProtocolType.CS_REQ_APPLY_GUILD, nGuildID, 0);
    }

    public void ReqCancelApplyGuildMsg(uint nGuildID)
    {
        Send(ProtocolType.CS_REQ_APPLY_GUILD, nGuildID, 1);
    }

    public void OnReqCreateGuild(string strName, int nType)
    {
        Send(ProtocolType.CS_REQ_CREATE_GUILD, 0, nType, strName.Trim());
    }

    public void OnReqDissolveGuild()
    {
        Send(ProtocolType.CS_REQ_DISMISS_GUILD);
    }

    public void OnReqModifDesc(string strDesc)
    {
        Send(ProtocolType.CS_REQ_MODIFY_GUILD_DESC, 0, (int)EGuildContentType.EGCT_Desc, strDesc);
    }

    public void OnReqGuildMember()
    {
        Send(ProtocolType.CS_REQ_GUILD_MEMBER_LIST);
    }

    public void OnReqTechList()
    {
        Send(ProtocolType.CS_REQ_GET_GUILD_TECH);
    }

    public void OnReqVisit(int nPlayerID)
    {
        Send(ProtocolType.CS_REQ_VISIT_GUILD_MEMBER, (uint)nPlayerID);
    }

    public void OnReqExile(int nPlayerID)
    {
        Send(ProtocolType.CS_REQ_KICKOFF_GUILD_MEMBER, (uint)nPlayerID);
    }

    /// <summary>nType is an EGuildChangeViceMasterTitleType.</summary>
    public void OnReqPromote(int nType, int nPlayerID)
    {
        Send(ProtocolType.CS_REQ_VICE_MASTER_TITLE_CHANGE, (uint)nPlayerID, nType);
    }

    /// <summary>
    /// Goes to the guild scene (day or night by the server's hour) with the guild music; quitting it returns to
    /// the city left (bReturn: from the guild war, or its battles, the city left before them; else the main city).
    /// </summary>
    public void EnterGuildScene(bool bReturn)
    {
        SYSSceneHelp kHelp = Singleton<SYSSceneHelp>.Instance();
        ELevel eCur = Game.Instance().GetCurScene();
        if (kHelp.IsInCityScene((int)eCur))
        {
            SYSInfoSystem.Instance().SetLastScene(eCur);
        }
        else if (!kHelp.IsInCityScene((int)SYSInfoSystem.Instance().GetLastScene()))
        {
            SYSInfoSystem.Instance().SetLastScene(ELevel.LVL_Jinzhou);
        }
        int nHour = Singleton<UT_TimeSystem>.Instance().GetServerDateTime().Hour;
        AudioPlayer.Instance().Stop(AUDIO_TYPE.AT_SCENE_BGM);
        AudioPlayer.Instance().Play(AUDIO_TYPE.AT_Guild, "cityBG/guild", true);
        Game.Instance().LoadScene(nHour >= 6 && nHour < 18 ? ELevel.LVL_Guild_Day : ELevel.LVL_Guild_Night, true, true, 0);
    }
}
