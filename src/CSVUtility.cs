/*
 * Static helpers that turn game ids and enum values into display strings and codes. Warrior name,
 * icon, portrait, voice and quality come from one of two CSV tables, chosen by comparing the id
 * with WarriorDef.ms_nMaxCardID. Other helpers map URL parameter and method enums to short
 * strings, avatar ids to head sprite paths, and damage types to UI effect categories. The rest
 * convert between Unix-epoch seconds and strings, and shorten player names, filtering characters
 * first when the SDK channel is in the Kakao range. The methods share no state and can be called
 * in any order.
 */
using System;
using UnityEngine;
using sanguoprotocol;

public class CSVUtility
{
    /// <summary>
    /// Ids below WarriorDef.ms_nMaxCardID are looked up in CSVCard and any other id in
    /// CSVLevelWarriors. A missing row in either table gives "none".
    /// </summary>
    public static string GetWarriorName(int id)
    {
        if (id < WarriorDef.ms_nMaxCardID)
        {
            CSVCard.Item p = CSVCard.Instance().GetItem(id);
            if(p != null)
                return p.strName;
        }
        else
        {
           CSVLevelWarriors.Item p = CSVLevelWarriors.Instance().GetItem(id);
           if (p != null)
               return p.strName;
        }
        return "none";
    }

    /// <summary>
    /// Uses the same table choice as GetWarriorName and returns the row's strCard, or "none" when
    /// no row exists.
    /// </summary>
    public static string GetWarriorBitIcon(int id)
    {
        if (id < WarriorDef.ms_nMaxCardID)
        {
            CSVCard.Item p = CSVCard.Instance().GetItem(id);
            if (p != null)
                return p.strCard;
        }
        else
        {
            CSVLevelWarriors.Item p = CSVLevelWarriors.Instance().GetItem(id);
            if (p != null)
                return p.strCard;
        }
        return "none";
    }

    /// <summary>
    /// Uses the same table choice as GetWarriorName but returns the row's strSprite, or "none" when
    /// no row exists.
    /// </summary>
    public static string GetWarriorBitIconPortrait(int id)
    {
        if (id < WarriorDef.ms_nMaxCardID)
        {
            CSVCard.Item p = CSVCard.Instance().GetItem(id);
            if (p != null)
                return p.strSprite;
        }
        else
        {
            CSVLevelWarriors.Item p = CSVLevelWarriors.Instance().GetItem(id);
            if (p != null)
                return p.strSprite;
        }
        return "none";
    }

    /// <summary>
    /// Picks the table the same way and lets it fill path through its out parameter. Each lookup is
    /// written to the Unity log with its id.
    /// </summary>
    public static string GetWarriorSkillCastVoice(int id)
    {
        string path = "None";
        if (id < WarriorDef.ms_nMaxCardID)
        {
            CSVCard.Instance().GetSkillVoice(id, out path);
        }
        else
        {
            CSVLevelWarriors.Instance().GetSkillVoice(id, out path);
        }
        Debug.Log("id = " + id + ", voice = " + path);
        return path;
    }

    /// <summary>
    /// Uses the same table choice as the skill voice lookup, without logging.
    /// </summary>
    public static string GetWarriorDeathVoice(int id)
    {
        string path = "None";
        if (id < WarriorDef.ms_nMaxCardID)
        {
            CSVCard.Instance().GetDeathVoice(id, out path);
        }
        else
        {
            CSVLevelWarriors.Instance().GetDeathVoice(id, out path);
        }
        return path;
    }

    /// <summary>
    /// The chosen table fills quality through its out parameter, as with the voice lookups.
    /// </summary>
    public static int GetWarriorQuality(int id)
    {
        int quality = 0;
        if (id < WarriorDef.ms_nMaxCardID)
        {
            CSVCard.Instance().GetQuality(id, out quality);
        }
        else
        {
            CSVLevelWarriors.Instance().GetQuality(id, out quality);
        }
        return quality;
    }

    /// <summary>
    /// The key is the player id and time joined by a colon, e.g. playerid 42 and time 1000 give
    /// "42:1000".
    /// </summary>
    public static string MakeBattleRecordKey(EBattleType type, int playerid, int time)
    {
        string recordKey = string.Empty;
        string leftTeamid = string.Empty;
        recordKey = playerid.ToString() + ":" + time.ToString();
        return recordKey;
    }

    /// <summary>
    /// Each parameter type maps to a fixed query key name. Enum values with no case return an empty
    /// string.
    /// </summary>
    public static string GetUrlParamName(EUrlParamType type)
    {
        switch (type)
        {
            case EUrlParamType.EUPT_Playerid:
                return "pid";
            case EUrlParamType.EUPT_Serverid:
                return "sid";
            case EUrlParamType.EUPT_Groupid:
                return "gid";
            case EUrlParamType.EUPT_Teamid:
                return "tid";
            case EUrlParamType.EUPT_Roundid:
                return "rid";
            case EUrlParamType.EUPT_FromTeamid:
                return "ftid";
            case EUrlParamType.EUPT_ToTeamid:
                return "ttid";
            case EUrlParamType.EUPT_Method:
                return "m";
            case EUrlParamType.EUPT_Seasonid:
                return "seasonID";
            case EUrlParamType.EUPT_Battleid:
                return "battleid";
            case EUrlParamType.EUPT_BattleType:
                return "type";
        }
        return string.Empty;
    }

    /// <summary>
    /// Each method enum maps to its upper-case method string. Values with no case return an empty
    /// string.
    /// </summary>
    public static string GetPhpMethodName(EUrlMethodType type)
    {
        switch (type)
        {
            case EUrlMethodType.EUMT_GETTEANINFO:
                return "GETTEAMINFO";
            case EUrlMethodType.EUMT_GETWINNERINFO:
                return "GETWINNERINFO";
            case EUrlMethodType.EUMT_GETBETHISTORY:
                return "GETBETHISTORY";
            case EUrlMethodType.EUMT_GETBRECORDS:
                return "GETBRECORDS";
            case EUrlMethodType.EUMT_GETNOTES:
                return "GETNOTES";
            case EUrlMethodType.EUMT_GETCHALLTIMES:
                return "GETCHALLTIMES";
            case EUrlMethodType.EUMT_GETTROOP:
                return "GETTROOP";
            case EUrlMethodType.EUMT_GETBRECORD:
                return "GETBRECORD";
            case EUrlMethodType.EUMT_GETBRECORDABS:
                return "GETBRECORDABS";
            case EUrlMethodType.EUMT_GETTEAMPRICE:
                return "GETTEAMPRICE";
            case EUrlMethodType.EUMT_GETTROOPINFO:
                return "GETTROOPINFO";
        }
        return string.Empty;
    }

    /// <summary>
    /// Avatar ids 0 to 5 map to the three M and three W head sprites under Players. Any other id
    /// leaves s empty and returns just "Players/".
    /// </summary>
    public static string GetHeadPath(int iAvatarID)
    {
        string path = "Players";
        string s = string.Empty;
        switch (iAvatarID)
        {
            case 0:
                s = "M1_mani_head";
                break;
            case 1:
                s = "M2_mani_head";
                break;
            case 2:
                s = "M3_mani_head";
                break;
            case 3:
                s = "W1_mani_head";
                break;
            case 4:
                s = "W2_mani_head";
                break;
            case 5:
                s = "W3_mani_head";
                break;
        }
        return "Players/" + s;
    }

    /// <summary>
    /// DT_Hand2Hand and DT_Sheji show as normal attacks. DT_Tuji, DT_Yingji, DT_Qiangjian and
    /// DT_Guanchuansheji show as special attacks, and the skill and element types show as skills.
    /// Every other damage type falls through to SUI_Other.
    /// </summary>
    public static ESkillUIEffectType GetDamageNumShowType(EDamageType eType)
    {
        switch (eType)
        {
            case EDamageType.DT_Hand2Hand:
            case EDamageType.DT_Sheji:
                {
                    return ESkillUIEffectType.SUI_NoramlAttack;
                }   
            case EDamageType.DT_Tuji:
            case EDamageType.DT_Yingji:
            case EDamageType.DT_Qiangjian:
            case EDamageType.DT_Guanchuansheji:
                {
                    return ESkillUIEffectType.SUI_SpecialAttack;
                }   
            case EDamageType.DT_ForceSkill:
            case EDamageType.DT_Skill:
            case EDamageType.DT_Fire:
            case EDamageType.DT_Lighting:
            case EDamageType.DT_Ice:
            case EDamageType.DT_Poison:
                {
                    return ESkillUIEffectType.SUI_Skill;
                }
        }

        return ESkillUIEffectType.SUI_Other;
    }

    /// <summary>
    /// Gives whole seconds since the Unix epoch, measured from UtcNow and truncated to int, so the
    /// value is limited to the int range.
    /// </summary>
    public static int GetTimeStamp()
    {
        DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0);
        DateTime now = DateTime.UtcNow;
        TimeSpan span = now - startTime;
        return (int)span.TotalSeconds;
    }

    /// <summary>
    /// An empty string gives 0. Strings longer than ten characters are parsed as a date-time and
    /// turned into seconds since the epoch. Shorter ones, such as a plain ten-digit seconds value,
    /// go through Convert.ToInt32, which throws on non-numeric text.
    /// </summary>
    public static int GetTimeStamp(string time)
    {
        if(time == string.Empty)
            return 0;

        if(time.Length > 10)
        {
            DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0);
            DateTime now = DateTime.Parse(time);
            TimeSpan span = now - startTime;
            return (int)span.TotalSeconds;
        }
        else
            return System.Convert.ToInt32(time);
    }

    /// <summary>
    /// On Kakao channels the name is first rebuilt from its runs of Hangul, fullwidth and ASCII
    /// letter or digit characters, dropping everything else. For example, "Ab 가!" becomes "Ab가".
    /// The result is then cut to length characters plus "...": a 12-character name with the default
    /// 10 becomes its first 10 characters followed by "...", 13 in all.
    /// </summary>
    public static string TruncName(string name,int length = 10)
    {
        string nameTemp = string.Empty;

        if(IsKakao())
        {
            System.Text.RegularExpressions.MatchCollection mc = System.Text.RegularExpressions.Regex.Matches(name,@"[\u1100-\u11ff\uac00-\ud7af\u3130-\u318F\u3200-\u32FF\uA960-\uA97F\uD7B0-\uD7FF\uFF00-\uFFEFa-zA-Z0-9]+");
            string s=string.Empty;
            foreach(System.Text.RegularExpressions.Match m in mc)
            {
                s+= m.Groups[0].Value;
            }
            name=s;
        }

        if (name.Length > length)
        {
            nameTemp = name.Substring(0, length);
            nameTemp += "...";
        }
        else
        {
            nameTemp = name;
        }
        return nameTemp;
    }

    /// <summary>
    /// True for channel types from Ios_kakao up to but not including Ios_facebook. It relies on the
    /// SdkSource enum order placing the Kakao channels between those two values.
    /// </summary>
    public static bool IsKakao()
    {
        return Singleton<SdkInterface>.Instance().Data.ChannelType >= SdkSource.Ios_kakao && Singleton<SdkInterface>.Instance().Data.ChannelType < SdkSource.Ios_facebook;
    }
}
