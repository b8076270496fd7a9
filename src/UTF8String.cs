/// <summary>
/// Texts built from the string table: name lists filled by Initialise once the table is loaded, and
/// formatters whose format is the table's text for "<Name>_<value>" (or "<Name>Format").
/// </summary>
public static class UTF8String
{
    public static string[] ms_StrMiliName = new string[(int)EMiliType.MT_Count];
    public static string[] TechFirstDesc = new string[(int)EMiliType.MT_Count];
    public static string[] m_kCharacterNameError = new string[3];
    public static string[] ms_arrCardQuality = new string[(int)ECardQuality.CQ_Diamond];
    public static string[] ms_strAdvLevel = new string[3];

    /// <summary>
    /// Must run after the string table is loaded; until then every slot in these arrays is null.
    /// </summary>
    public static void Initialise()
    {
        Fill(ms_StrMiliName, "MiliName");
        Fill(TechFirstDesc, "TechFirstDesc");
        Fill(m_kCharacterNameError, "CharacterNameError");
        Fill(ms_arrCardQuality, "CardQuality");
        Fill(ms_strAdvLevel, "AdvLevel");
    }

    static void Fill(string[] kTexts, string strName)
    {
        for (int i = 0; i < kTexts.Length; ++i)
        {
            // Slot i gets the text keyed "<name>_i", e.g. ms_StrMiliName[2] holds
            // Lan("MiliName_2"). The array's fixed length decides how many keys are read.
            kTexts[i] = ConstString.Lan(strName + "_" + i);
        }
    }

    static string Text(string strName, object kValue)
    {
        // The value is appended with its default string form, so 4 gives "<name>_4" and the string
        // "3_0" gives "<name>_3_0".
        return ConstString.Lan(strName + "_" + kValue);
    }

    public static string ActivityGoldCardPercentDesc(int nPercent)
    {
        return string.Format(ConstString.Lan("ActivityGoldCardPercentDescFormat"), nPercent);
    }

    public static string GetChatRankDesc(int nRankType, int nRankNum)
    {
        // The rank type picks the format text, and the rank number fills placeholder {0}.
        return string.Format(Text("ChatRankDesc", nRankType), nRankNum);
    }

    public static string GetCoopDesc(string strName, float fBonus)
    {
        // The name fills {0} and the bonus fills {1}.
        return string.Format(ConstString.Lan("CoopDescFormat"), strName, fBonus);
    }

    public static string FormatHPBarString(int nForce)
    {
        return string.Format(ConstString.Lan("HPBarFormat"), nForce);
    }

    public static string GetAssetAddTitle(int nRewardSourceType)
    {
        return Text("AssetAddTitle", nRewardSourceType);
    }

    /// <summary>The texts of a defeat guide's two buttons.</summary>
    public static string[] GetBtnLblDesc(EBattleGuideType eGuideType)
    {
        // The keys come out as "DefeatGuideBtn_<type>_0" and "DefeatGuideBtn_<type>_1", one for
        // each button.
        return new string[] { Text("DefeatGuideBtn", (int)eGuideType + "_0"), Text("DefeatGuideBtn", (int)eGuideType + "_1") };
    }

    public static string GetDecomposeDesc(int nCount)
    {
        return string.Format(ConstString.Lan("DecomposeDescFormat"), nCount);
    }

    /// <summary>A retinue slot's text: locked, empty, or held by strName giving fAddition.</summary>
    public static string GetFolloerDescText(bool bOpen, ETroopRoles eRole, string strName, float fAddition, bool bIsOpen)
    {
        // bIsOpen is checked first, so a closed slot is always "FollowerLocked" whatever bOpen is.
        // An open slot is "FollowerDesc" when bOpen and "FollowerEmpty" otherwise. The role number
        // ends the key, and name and addition fill {0} and {1}.
        string strKind = !bIsOpen ? "FollowerLocked" : bOpen ? "FollowerDesc" : "FollowerEmpty";
        return string.Format(Text(strKind, (int)eRole), strName, fAddition);
    }

    public static string GetItemDesc(EResItemType eType)
    {
        return Text("ResItemDesc", (int)eType);
    }

    public static string GetOpenUnitText(int nPayMode, int nMoney, int nCardSoul)
    {
        // The pay mode picks the format text; money fills {0} and card soul fills {1}.
        return string.Format(Text("OpenUnitText", nPayMode), nMoney, nCardSoul);
    }

    public static string GetUpgradeUnitText(int nPayMode, int nMoney, int nCardSoul, string strName, int nLevel, int nRate)
    {
        // Placeholders are {0} money, {1} card soul, {2} name, {3} level and {4} rate.
        // string.Format throws if a text asks for an index above {4}.
        return string.Format(Text("UpgradeUnitText", nPayMode), nMoney, nCardSoul, strName, nLevel, nRate);
    }

    public static string GetResEventTitel(int nEventFlag)
    {
        // The event flag is used directly as the key suffix; GetResEventInfo below does the same
        // for the info text.
        return Text("ResEventTitle", nEventFlag);
    }

    public static string GetResEventInfo(int nEventFlag)
    {
        return Text("ResEventInfo", nEventFlag);
    }

    public static string BroadcastFormatter(EBroadcastType eType)
    {
        // The broadcast type's number selects the format text that the caller fills in.
        return Text("Broadcast", (int)eType);
    }
}
