/*
 * Maps text keys to display strings for the whole client. A static dictionary holds key and text
 * pairs, Lan looks a key up and converts its escapes, and each read-only property below passes Lan
 * a key spelled exactly like its own name. Nothing is cached, so every property read is a fresh
 * dictionary lookup and reflects whatever the dictionary holds at that moment. A key with no entry
 * never throws: it logs a warning, and the key itself comes back as the text.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The string table: its keys and texts, Lan(key), and the strings the screens read.
/// </summary>
public static partial class ConstString
{
    /// <summary>
    /// Public, so other code can reach the same asset path. It lies in the CSV folder beside the
    /// table files.
    /// </summary>
    public const string ASSET_PATH_NAME = "CSV/UTF8Strings";

    /// <summary>
    /// Uses the default comparer, which is ordinal and case-sensitive, so UI_Chat_world and
    /// UI_Chat_World would be different keys. While the dictionary is empty, every property returns
    /// its own key name.
    /// </summary>
    private static Dictionary<string, string> m_allStrings = new Dictionary<string, string>();

    private static AssetResource _asset = null;

    /// <summary>
    /// Starts false as an auto-property default and can be assigned only inside ConstString. Lan
    /// does not consult it, so lookups run whether or not it is true.
    /// </summary>
    public static bool Initialized
    {
        get;
        private set;
    }

    /// <summary>
    /// The text of a key, with its escapes turned into control characters; an unknown key is logged and answers itself.
    /// </summary>
    public static string Lan(string key)
    {
        string str;
        // The null test must come first, because Dictionary.TryGetValue throws
        // ArgumentNullException on a null key. A null key instead falls through, and Lan returns
        // null.
        if (key != null && m_allStrings.TryGetValue(key, out str))
        {
            // The conversion is done on each successful lookup rather than stored, so the
            // dictionary keeps the raw text.
            return TransferEscapeCharater(str);
        }
        // Logged as a warning, not an error, so nothing stops. For example, with no entry,
        // Lan("Close") yields the word Close for display.
        Debug.LogWarning("ConstString has no text for " + key);
        return key;
    }

    /// <summary>
    /// Each read calls Lan again, so a missing entry logs one warning per read rather than one per
    /// key.
    /// </summary>
    public static string Additional
    {
        get
        {
            return Lan("Additional");
        }
    }

    /// <summary>
    /// Every property keeps its quoted key identical to its own name. A rename must leave the
    /// quoted string alone, or the lookup misses.
    /// </summary>
    public static string ArenaCountDown
    {
        get
        {
            return Lan("ArenaCountDown");
        }
    }

    public static string ArenaExitNotice
    {
        get
        {
            return Lan("ArenaExitNotice");
        }
    }

    public static string ArenaInBattle
    {
        get
        {
            return Lan("ArenaInBattle");
        }
    }

    /// <summary>
    /// Looked up as a whole string of its own, not as ArenaInBattle plus a suffix, so each of the
    /// two needs a table entry.
    /// </summary>
    public static string ArenaInBattleOverTime
    {
        get
        {
            return Lan("ArenaInBattleOverTime");
        }
    }

    public static string AskConfirm
    {
        get
        {
            return Lan("AskConfirm");
        }
    }

    public static string AssetAddTextFormat10
    {
        get
        {
            return Lan("AssetAddTextFormat10");
        }
    }

    /// <summary>
    /// AssetAddTextFormat9 and AssetAddTextFormat10 are independent keys; the trailing number is
    /// only part of the string.
    /// </summary>
    public static string AssetAddTextFormat9
    {
        get
        {
            return Lan("AssetAddTextFormat9");
        }
    }

    /// <summary>
    /// Upper-case key. Because matching is case-sensitive, the table entry must use exactly this
    /// casing.
    /// </summary>
    public static string BUY_FIVE_CARDS
    {
        get
        {
            return Lan("BUY_FIVE_CARDS");
        }
    }

    /// <summary>
    /// The quoted key is matched letter for letter, so its spelling must stay as written to find
    /// the table entry.
    /// </summary>
    public static string BattleExecption
    {
        get
        {
            return Lan("BattleExecption");
        }
    }

    public static string Bingli
    {
        get
        {
            return Lan("Bingli");
        }
    }

    public static string BloodNotEnough
    {
        get
        {
            return Lan("BloodNotEnough");
        }
    }

    /// <summary>
    /// Lan hands back text with escapes already converted, so any placeholder filling a caller does
    /// comes after that step.
    /// </summary>
    public static string BonusTextFormat
    {
        get
        {
            return Lan("BonusTextFormat");
        }
    }

    public static string BoughtAlready
    {
        get
        {
            return Lan("BoughtAlready");
        }
    }

    /// <summary>
    /// The prefixes BuduiUI_, UI_Budui_ and UI_BUDUI_ all appear among the keys, and exact matching
    /// keeps each one a separate entry.
    /// </summary>
    public static string BuduiUI_LevelColon
    {
        get
        {
            return Lan("BuduiUI_LevelColon");
        }
    }

    public static string BuduiUI_Retinue
    {
        get
        {
            return Lan("BuduiUI_Retinue");
        }
    }

    public static string BuduiUI_WarriorSkill
    {
        get
        {
            return Lan("BuduiUI_WarriorSkill");
        }
    }

    public static string BuyFail
    {
        get
        {
            return Lan("BuyFail");
        }
    }

    public static string BuySuccess
    {
        get
        {
            return Lan("BuySuccess");
        }
    }

    public static string CardCollect
    {
        get
        {
            return Lan("CardCollect");
        }
    }

    public static string CardCollectPercent
    {
        get
        {
            return Lan("CardCollectPercent");
        }
    }

    public static string CardCopiesFull
    {
        get
        {
            return Lan("CardCopiesFull");
        }
    }

    public static string CardNameDot
    {
        get
        {
            return Lan("CardNameDot");
        }
    }

    public static string CardSoulNotEnough
    {
        get
        {
            return Lan("CardSoulNotEnough");
        }
    }

    public static string CardSoulNotEnoughToPlunder
    {
        get
        {
            return Lan("CardSoulNotEnoughToPlunder");
        }
    }

    public static string ChallengeDenied
    {
        get
        {
            return Lan("ChallengeDenied");
        }
    }

    /// <summary>
    /// This family has properties only for 12 to 18, 20, 24 and 26. Another number can be read by
    /// passing its full key string to Lan.
    /// </summary>
    public static string CharInfContent12
    {
        get
        {
            return Lan("CharInfContent12");
        }
    }

    public static string CharInfContent13
    {
        get
        {
            return Lan("CharInfContent13");
        }
    }

    public static string CharInfContent14
    {
        get
        {
            return Lan("CharInfContent14");
        }
    }

    public static string CharInfContent15
    {
        get
        {
            return Lan("CharInfContent15");
        }
    }

    public static string CharInfContent16
    {
        get
        {
            return Lan("CharInfContent16");
        }
    }

    public static string CharInfContent17
    {
        get
        {
            return Lan("CharInfContent17");
        }
    }

    public static string CharInfContent18
    {
        get
        {
            return Lan("CharInfContent18");
        }
    }

    public static string CharInfContent20
    {
        get
        {
            return Lan("CharInfContent20");
        }
    }

    public static string CharInfContent24
    {
        get
        {
            return Lan("CharInfContent24");
        }
    }

    public static string CharInfContent26
    {
        get
        {
            return Lan("CharInfContent26");
        }
    }

    public static string Chat_EmptyInput
    {
        get
        {
            return Lan("Chat_EmptyInput");
        }
    }

    public static string Close
    {
        get
        {
            return Lan("Close");
        }
    }

    /// <summary>
    /// Even a single punctuation text comes from the table, so a missing entry shows the word Colon
    /// in its place.
    /// </summary>
    public static string Colon
    {
        get
        {
            return Lan("Colon");
        }
    }

    public static string Congratulations
    {
        get
        {
            return Lan("Congratulations");
        }
    }

    public static string CongratulationsToGet
    {
        get
        {
            return Lan("CongratulationsToGet");
        }
    }

    public static string CostMorale
    {
        get
        {
            return Lan("CostMorale");
        }
    }

    public static string Day
    {
        get
        {
            return Lan("Day");
        }
    }

    /// <summary>
    /// Day and Days are separate keys. Nothing here looks at a count, so choosing singular or
    /// plural is up to the caller.
    /// </summary>
    public static string Days
    {
        get
        {
            return Lan("Days");
        }
    }

    public static string DecompositionOfTheCardIs
    {
        get
        {
            return Lan("DecompositionOfTheCardIs");
        }
    }

    public static string EmptyRank
    {
        get
        {
            return Lan("EmptyRank");
        }
    }

    public static string ExchangeSuccess
    {
        get
        {
            return Lan("ExchangeSuccess");
        }
    }

    public static string FatigueBuy
    {
        get
        {
            return Lan("FatigueBuy");
        }
    }

    public static string FatigueDeductedAlready
    {
        get
        {
            return Lan("FatigueDeductedAlready");
        }
    }

    public static string FatigueGain
    {
        get
        {
            return Lan("FatigueGain");
        }
    }

    public static string FatigueOut
    {
        get
        {
            return Lan("FatigueOut");
        }
    }

    public static string FightingCapacity
    {
        get
        {
            return Lan("FightingCapacity");
        }
    }

    public static string FinishDescFormat
    {
        get
        {
            return Lan("FinishDescFormat");
        }
    }

    public static string Force
    {
        get
        {
            return Lan("Force");
        }
    }

    /// <summary>
    /// The colon variants of Force, Intelligence and Strength are their own keys, not Force joined
    /// with the Colon text, so each needs an entry.
    /// </summary>
    public static string ForceWithColon
    {
        get
        {
            return Lan("ForceWithColon");
        }
    }

    public static string FreeTimesOut
    {
        get
        {
            return Lan("FreeTimesOut");
        }
    }

    public static string FriendCount
    {
        get
        {
            return Lan("FriendCount");
        }
    }

    public static string FriendSelectValue
    {
        get
        {
            return Lan("FriendSelectValue");
        }
    }

    public static string FriendSkill
    {
        get
        {
            return Lan("FriendSkill");
        }
    }

    public static string FriendTroopSkillDesFormat
    {
        get
        {
            return Lan("FriendTroopSkillDesFormat");
        }
    }

    /// <summary>
    /// C# accepts a property named Get because get is a keyword only inside an accessor list. The
    /// key is the same word.
    /// </summary>
    public static string Get
    {
        get
        {
            return Lan("Get");
        }
    }

    public static string GetResourcesFirst
    {
        get
        {
            return Lan("GetResourcesFirst");
        }
    }

    /// <summary>
    /// GoToBattle and the later ToBattle are distinct keys, each with its own text.
    /// </summary>
    public static string GoToBattle
    {
        get
        {
            return Lan("GoToBattle");
        }
    }

    public static string GodLuckysOut
    {
        get
        {
            return Lan("GodLuckysOut");
        }
    }

    public static string Got
    {
        get
        {
            return Lan("Got");
        }
    }

    public static string Hour
    {
        get
        {
            return Lan("Hour");
        }
    }

    /// <summary>
    /// These Initialization texts are ordinary lookups too, so until the dictionary is filled each
    /// of them returns its own key name.
    /// </summary>
    public static string InitializationDescUpdateUabFailed
    {
        get
        {
            return Lan("InitializationDescUpdateUabFailed");
        }
    }

    public static string InitializationDescUpdateUabListFailed
    {
        get
        {
            return Lan("InitializationDescUpdateUabListFailed");
        }
    }

    public static string InitializationDescUpdatingUab
    {
        get
        {
            return Lan("InitializationDescUpdatingUab");
        }
    }

    public static string InitializationDescUpdatingUabList
    {
        get
        {
            return Lan("InitializationDescUpdatingUabList");
        }
    }

    public static string Intelligence
    {
        get
        {
            return Lan("Intelligence");
        }
    }

    public static string IntelligenceWithColon
    {
        get
        {
            return Lan("IntelligenceWithColon");
        }
    }

    public static string InvalidName
    {
        get
        {
            return Lan("InvalidName");
        }
    }

    public static string Label2TextFormat
    {
        get
        {
            return Lan("Label2TextFormat");
        }
    }

    public static string LevelHero
    {
        get
        {
            return Lan("LevelHero");
        }
    }

    public static string LevelLimit
    {
        get
        {
            return Lan("LevelLimit");
        }
    }

    public static string LevelNormal
    {
        get
        {
            return Lan("LevelNormal");
        }
    }

    public static string MaidServant
    {
        get
        {
            return Lan("MaidServant");
        }
    }

    public static string MilitaryOrdersDeductedAlready
    {
        get
        {
            return Lan("MilitaryOrdersDeductedAlready");
        }
    }

    public static string MilitaryOrdersNotEnough
    {
        get
        {
            return Lan("MilitaryOrdersNotEnough");
        }
    }

    public static string MilitaryProperty
    {
        get
        {
            return Lan("MilitaryProperty");
        }
    }

    /// <summary>
    /// Minute, Hour, Second, Day, Month and Year each have a key. The TimeLeft forms further down
    /// are separate entries again.
    /// </summary>
    public static string Minute
    {
        get
        {
            return Lan("Minute");
        }
    }

    public static string Money
    {
        get
        {
            return Lan("Money");
        }
    }

    public static string MoneyNotEnough
    {
        get
        {
            return Lan("MoneyNotEnough");
        }
    }

    public static string Month
    {
        get
        {
            return Lan("Month");
        }
    }

    public static string NetMantainance
    {
        get
        {
            return Lan("NetMantainance");
        }
    }

    public static string NoGoldCoin
    {
        get
        {
            return Lan("NoGoldCoin");
        }
    }

    public static string NoSilverCoin
    {
        get
        {
            return Lan("NoSilverCoin");
        }
    }

    public static string Open
    {
        get
        {
            return Lan("Open");
        }
    }

    public static string OurGuildInfo
    {
        get
        {
            return Lan("OurGuildInfo");
        }
    }

    public static string OutOfRank
    {
        get
        {
            return Lan("OutOfRank");
        }
    }

    public static string OwnPlaceLevelIsTop
    {
        get
        {
            return Lan("OwnPlaceLevelIsTop");
        }
    }

    public static string PassiveSkill
    {
        get
        {
            return Lan("PassiveSkill");
        }
    }

    public static string PerHour
    {
        get
        {
            return Lan("PerHour");
        }
    }

    public static string Piece
    {
        get
        {
            return Lan("Piece");
        }
    }

    public static string PlayerNameExsit
    {
        get
        {
            return Lan("PlayerNameExsit");
        }
    }

    public static string PleaseSelectCardFirst
    {
        get
        {
            return Lan("PleaseSelectCardFirst");
        }
    }

    public static string PlunderNameFormat
    {
        get
        {
            return Lan("PlunderNameFormat");
        }
    }

    public static string Power
    {
        get
        {
            return Lan("Power");
        }
    }

    public static string ProtectedCanNotRevenge
    {
        get
        {
            return Lan("ProtectedCanNotRevenge");
        }
    }

    public static string Regret
    {
        get
        {
            return Lan("Regret");
        }
    }

    public static string RepeatBattleAddCount
    {
        get
        {
            return Lan("RepeatBattleAddCount");
        }
    }

    public static string RepeatBattleCountNotEnough
    {
        get
        {
            return Lan("RepeatBattleCountNotEnough");
        }
    }

    public static string RepeatBattleWeaponFull
    {
        get
        {
            return Lan("RepeatBattleWeaponFull");
        }
    }

    public static string ResDecTextFormat
    {
        get
        {
            return Lan("ResDecTextFormat");
        }
    }

    public static string ResourceProduce
    {
        get
        {
            return Lan("ResourceProduce");
        }
    }

    public static string Retinue
    {
        get
        {
            return Lan("Retinue");
        }
    }

    public static string SaveSuccess
    {
        get
        {
            return Lan("SaveSuccess");
        }
    }

    public static string Second
    {
        get
        {
            return Lan("Second");
        }
    }

    public static string ServerBelong
    {
        get
        {
            return Lan("ServerBelong");
        }
    }

    public static string ServerBusyError
    {
        get
        {
            return Lan("ServerBusyError");
        }
    }

    public static string SkillConfigQuitConfirm
    {
        get
        {
            return Lan("SkillConfigQuitConfirm");
        }
    }

    /// <summary>
    /// The Smriti_ prefix here and the UI_Smriti_ keys further down are different keys, and each is
    /// looked up exactly as written.
    /// </summary>
    public static string Smriti_DiamondNotEnough
    {
        get
        {
            return Lan("Smriti_DiamondNotEnough");
        }
    }

    public static string Smriti_SmritiReelNotEnough
    {
        get
        {
            return Lan("Smriti_SmritiReelNotEnough");
        }
    }

    public static string Store_TechPowerDesc
    {
        get
        {
            return Lan("Store_TechPowerDesc");
        }
    }

    public static string StrengthWithColon
    {
        get
        {
            return Lan("StrengthWithColon");
        }
    }

    public static string TechPercent
    {
        get
        {
            return Lan("TechPercent");
        }
    }

    public static string TechPowerNotEnough
    {
        get
        {
            return Lan("TechPowerNotEnough");
        }
    }

    public static string TimeLeftDay
    {
        get
        {
            return Lan("TimeLeftDay");
        }
    }

    /// <summary>
    /// TimeLeftDay and TimeLeftDays split singular and plural the same way as Day and Days.
    /// </summary>
    public static string TimeLeftDays
    {
        get
        {
            return Lan("TimeLeftDays");
        }
    }

    public static string TimeLeftHour
    {
        get
        {
            return Lan("TimeLeftHour");
        }
    }

    /// <summary>
    /// Matched as written, this key's spelling differs from the Minute key, so the two are
    /// unrelated entries.
    /// </summary>
    public static string TimeLeftMinite
    {
        get
        {
            return Lan("TimeLeftMinite");
        }
    }

    public static string ToBattle
    {
        get
        {
            return Lan("ToBattle");
        }
    }

    public static string ToFind
    {
        get
        {
            return Lan("ToFind");
        }
    }

    /// <summary>
    /// Numbered 1 to 4 without padding. A key built from a number for Lan must not pad it, unlike
    /// the 01 to 04 guild tech keys.
    /// </summary>
    public static string TroopRoleLimit1
    {
        get
        {
            return Lan("TroopRoleLimit1");
        }
    }

    public static string TroopRoleLimit2
    {
        get
        {
            return Lan("TroopRoleLimit2");
        }
    }

    public static string TroopRoleLimit3
    {
        get
        {
            return Lan("TroopRoleLimit3");
        }
    }

    public static string TroopRoleLimit4
    {
        get
        {
            return Lan("TroopRoleLimit4");
        }
    }

    public static string UI_AdvStar_HasChallenge
    {
        get
        {
            return Lan("UI_AdvStar_HasChallenge");
        }
    }

    public static string UI_Arena_Adv_BattalLevel_Title
    {
        get
        {
            return Lan("UI_Arena_Adv_BattalLevel_Title");
        }
    }

    public static string UI_Arena_Adv_Level
    {
        get
        {
            return Lan("UI_Arena_Adv_Level");
        }
    }

    public static string UI_BUDUI_NotSelect
    {
        get
        {
            return Lan("UI_BUDUI_NotSelect");
        }
    }

    /// <summary>
    /// The upper-case BUZHEN here and the BuZhen in UI_Budui_BuZhen are different strings to the
    /// case-sensitive lookup.
    /// </summary>
    public static string UI_BUZHEN_MyZhanli
    {
        get
        {
            return Lan("UI_BUZHEN_MyZhanli");
        }
    }

    public static string UI_BUZHEN_TargetZhanli
    {
        get
        {
            return Lan("UI_BUZHEN_TargetZhanli");
        }
    }

    public static string UI_Battle_PauseConfirm
    {
        get
        {
            return Lan("UI_Battle_PauseConfirm");
        }
    }

    public static string UI_Battle_ResumeConfirm
    {
        get
        {
            return Lan("UI_Battle_ResumeConfirm");
        }
    }

    public static string UI_Budui_BuZhen
    {
        get
        {
            return Lan("UI_Budui_BuZhen");
        }
    }

    public static string UI_Budui_ChangePlan_Confirm
    {
        get
        {
            return Lan("UI_Budui_ChangePlan_Confirm");
        }
    }

    public static string UI_Budui_NoWeapon
    {
        get
        {
            return Lan("UI_Budui_NoWeapon");
        }
    }

    public static string UI_Budui_NotOpen
    {
        get
        {
            return Lan("UI_Budui_NotOpen");
        }
    }

    public static string UI_Budui_NotUsingPlan
    {
        get
        {
            return Lan("UI_Budui_NotUsingPlan");
        }
    }

    public static string UI_Budui_SuicongDesc
    {
        get
        {
            return Lan("UI_Budui_SuicongDesc");
        }
    }

    public static string UI_Budui_Using
    {
        get
        {
            return Lan("UI_Budui_Using");
        }
    }

    public static string UI_CARD_STONELIMIT
    {
        get
        {
            return Lan("UI_CARD_STONELIMIT");
        }
    }

    public static string UI_CanNot_ClickFast
    {
        get
        {
            return Lan("UI_CanNot_ClickFast");
        }
    }

    public static string UI_CardDetail_SkillDesc
    {
        get
        {
            return Lan("UI_CardDetail_SkillDesc");
        }
    }

    public static string UI_Card_CanNotAdvance
    {
        get
        {
            return Lan("UI_Card_CanNotAdvance");
        }
    }

    public static string UI_Card_DecomposeCheck
    {
        get
        {
            return Lan("UI_Card_DecomposeCheck");
        }
    }

    public static string UI_Card_GetMaterial
    {
        get
        {
            return Lan("UI_Card_GetMaterial");
        }
    }

    public static string UI_Card_NoMaterial
    {
        get
        {
            return Lan("UI_Card_NoMaterial");
        }
    }

    public static string UI_Card_SelectDiamond
    {
        get
        {
            return Lan("UI_Card_SelectDiamond");
        }
    }

    public static string UI_Card_SelectGold
    {
        get
        {
            return Lan("UI_Card_SelectGold");
        }
    }

    public static string UI_Card_YouSelect
    {
        get
        {
            return Lan("UI_Card_YouSelect");
        }
    }

    public static string UI_Char_Info_DoSuccess
    {
        get
        {
            return Lan("UI_Char_Info_DoSuccess");
        }
    }

    public static string UI_Chat_Guild
    {
        get
        {
            return Lan("UI_Chat_Guild");
        }
    }

    /// <summary>
    /// Lower-case world, unlike UI_Chat_Guild. The table entry has to use the lower case as well.
    /// </summary>
    public static string UI_Chat_world
    {
        get
        {
            return Lan("UI_Chat_world");
        }
    }

    public static string UI_Competitor_Battle_Info
    {
        get
        {
            return Lan("UI_Competitor_Battle_Info");
        }
    }

    public static string UI_CupTeam_GamePoint
    {
        get
        {
            return Lan("UI_CupTeam_GamePoint");
        }
    }

    public static string UI_CupTeam_Name
    {
        get
        {
            return Lan("UI_CupTeam_Name");
        }
    }

    public static string UI_DispatchMapLimit
    {
        get
        {
            return Lan("UI_DispatchMapLimit");
        }
    }

    public static string UI_DispatchNoWarriors
    {
        get
        {
            return Lan("UI_DispatchNoWarriors");
        }
    }

    public static string UI_Dispatch_EventDesc
    {
        get
        {
            return Lan("UI_Dispatch_EventDesc");
        }
    }

    public static string UI_Dispatch_NotSelect
    {
        get
        {
            return Lan("UI_Dispatch_NotSelect");
        }
    }

    public static string UI_Dispatch_NotTime
    {
        get
        {
            return Lan("UI_Dispatch_NotTime");
        }
    }

    public static string UI_Dispatch_Selected
    {
        get
        {
            return Lan("UI_Dispatch_Selected");
        }
    }

    public static string UI_Dispatch_SelectedConfirm
    {
        get
        {
            return Lan("UI_Dispatch_SelectedConfirm");
        }
    }

    public static string UI_Dispatch_TargetArea
    {
        get
        {
            return Lan("UI_Dispatch_TargetArea");
        }
    }

    /// <summary>
    /// UI_FRIEND_ and UI_Friend_ are two casings of one prefix, and the lookup treats them as
    /// unrelated keys.
    /// </summary>
    public static string UI_FRIEND_FriendCard
    {
        get
        {
            return Lan("UI_FRIEND_FriendCard");
        }
    }

    public static string UI_FRIEND_MyFriendCard
    {
        get
        {
            return Lan("UI_FRIEND_MyFriendCard");
        }
    }

    public static string UI_FRIEND_YouFriendID
    {
        get
        {
            return Lan("UI_FRIEND_YouFriendID");
        }
    }

    public static string UI_Friend_AccessOrder
    {
        get
        {
            return Lan("UI_Friend_AccessOrder");
        }
    }

    public static string UI_Friend_DelFriend
    {
        get
        {
            return Lan("UI_Friend_DelFriend");
        }
    }

    public static string UI_Friend_NoFriendValue
    {
        get
        {
            return Lan("UI_Friend_NoFriendValue");
        }
    }

    public static string UI_Friend_SelectOneFriend
    {
        get
        {
            return Lan("UI_Friend_SelectOneFriend");
        }
    }

    public static string UI_Friend_ZhanliLv
    {
        get
        {
            return Lan("UI_Friend_ZhanliLv");
        }
    }

    public static string UI_GuildMemberOnline
    {
        get
        {
            return Lan("UI_GuildMemberOnline");
        }
    }

    public static string UI_GuildTechCur
    {
        get
        {
            return Lan("UI_GuildTechCur");
        }
    }

    /// <summary>
    /// Zero-padded 01 to 04 and paired with UI_GuildTechName01 to 04. A key built from an index
    /// needs the two-digit form, so 1 becomes UI_GuildTechDesc01.
    /// </summary>
    public static string UI_GuildTechDesc01
    {
        get
        {
            return Lan("UI_GuildTechDesc01");
        }
    }

    public static string UI_GuildTechDesc02
    {
        get
        {
            return Lan("UI_GuildTechDesc02");
        }
    }

    public static string UI_GuildTechDesc03
    {
        get
        {
            return Lan("UI_GuildTechDesc03");
        }
    }

    public static string UI_GuildTechDesc04
    {
        get
        {
            return Lan("UI_GuildTechDesc04");
        }
    }

    public static string UI_GuildTechMaxLevel
    {
        get
        {
            return Lan("UI_GuildTechMaxLevel");
        }
    }

    public static string UI_GuildTechName01
    {
        get
        {
            return Lan("UI_GuildTechName01");
        }
    }

    public static string UI_GuildTechName02
    {
        get
        {
            return Lan("UI_GuildTechName02");
        }
    }

    public static string UI_GuildTechName03
    {
        get
        {
            return Lan("UI_GuildTechName03");
        }
    }

    public static string UI_GuildTechName04
    {
        get
        {
            return Lan("UI_GuildTechName04");
        }
    }

    public static string UI_GuildTechNext
    {
        get
        {
            return Lan("UI_GuildTechNext");
        }
    }

    public static string UI_GuildVisitDesc
    {
        get
        {
            return Lan("UI_GuildVisitDesc");
        }
    }

    public static string UI_GuildWar_AtHome
    {
        get
        {
            return Lan("UI_GuildWar_AtHome");
        }
    }

    public static string UI_GuildWar_Buy
    {
        get
        {
            return Lan("UI_GuildWar_Buy");
        }
    }

    public static string UI_GuildWar_DeadToHome
    {
        get
        {
            return Lan("UI_GuildWar_DeadToHome");
        }
    }

    public static string UI_GuildWar_DefenceAt
    {
        get
        {
            return Lan("UI_GuildWar_DefenceAt");
        }
    }

    /// <summary>
    /// Numbered 1 to 6 after an underscore with no padding, which is a different numbering style
    /// from the Desc01 and Content12 families.
    /// </summary>
    public static string UI_GuildWar_Info_1
    {
        get
        {
            return Lan("UI_GuildWar_Info_1");
        }
    }

    public static string UI_GuildWar_Info_2
    {
        get
        {
            return Lan("UI_GuildWar_Info_2");
        }
    }

    public static string UI_GuildWar_Info_3
    {
        get
        {
            return Lan("UI_GuildWar_Info_3");
        }
    }

    public static string UI_GuildWar_Info_4
    {
        get
        {
            return Lan("UI_GuildWar_Info_4");
        }
    }

    public static string UI_GuildWar_Info_5
    {
        get
        {
            return Lan("UI_GuildWar_Info_5");
        }
    }

    public static string UI_GuildWar_Info_6
    {
        get
        {
            return Lan("UI_GuildWar_Info_6");
        }
    }

    public static string UI_GuildWar_KilledEnemy
    {
        get
        {
            return Lan("UI_GuildWar_KilledEnemy");
        }
    }

    public static string UI_GuildWar_Other1
    {
        get
        {
            return Lan("UI_GuildWar_Other1");
        }
    }

    public static string UI_GuildWar_Other2
    {
        get
        {
            return Lan("UI_GuildWar_Other2");
        }
    }

    public static string UI_GuildWar_Quit
    {
        get
        {
            return Lan("UI_GuildWar_Quit");
        }
    }

    public static string UI_GuildWar_Troops_Count
    {
        get
        {
            return Lan("UI_GuildWar_Troops_Count");
        }
    }

    public static string UI_GuildWar_UseOut
    {
        get
        {
            return Lan("UI_GuildWar_UseOut");
        }
    }

    public static string UI_Guild_Apply
    {
        get
        {
            return Lan("UI_Guild_Apply");
        }
    }

    public static string UI_Guild_CancelApply
    {
        get
        {
            return Lan("UI_Guild_CancelApply");
        }
    }

    public static string UI_Guild_CannotBeSelf
    {
        get
        {
            return Lan("UI_Guild_CannotBeSelf");
        }
    }

    public static string UI_Guild_DefaultNotice02
    {
        get
        {
            return Lan("UI_Guild_DefaultNotice02");
        }
    }

    public static string UI_Guild_Desc
    {
        get
        {
            return Lan("UI_Guild_Desc");
        }
    }

    public static string UI_Guild_DisConfirm01
    {
        get
        {
            return Lan("UI_Guild_DisConfirm01");
        }
    }

    public static string UI_Guild_DisConfirm02
    {
        get
        {
            return Lan("UI_Guild_DisConfirm02");
        }
    }

    public static string UI_Guild_DissolveSuccess
    {
        get
        {
            return Lan("UI_Guild_DissolveSuccess");
        }
    }

    public static string UI_Guild_DontVisitYourSelf
    {
        get
        {
            return Lan("UI_Guild_DontVisitYourSelf");
        }
    }

    public static string UI_Guild_Leader
    {
        get
        {
            return Lan("UI_Guild_Leader");
        }
    }

    public static string UI_Guild_LeaveScene
    {
        get
        {
            return Lan("UI_Guild_LeaveScene");
        }
    }

    public static string UI_Guild_Level
    {
        get
        {
            return Lan("UI_Guild_Level");
        }
    }

    public static string UI_Guild_Member
    {
        get
        {
            return Lan("UI_Guild_Member");
        }
    }

    public static string UI_Guild_MemberFull
    {
        get
        {
            return Lan("UI_Guild_MemberFull");
        }
    }

    /// <summary>
    /// Padded 01 to 05; the leading zero is part of the key string.
    /// </summary>
    public static string UI_Guild_MemberNotice01
    {
        get
        {
            return Lan("UI_Guild_MemberNotice01");
        }
    }

    public static string UI_Guild_MemberNotice02
    {
        get
        {
            return Lan("UI_Guild_MemberNotice02");
        }
    }

    public static string UI_Guild_MemberNotice03
    {
        get
        {
            return Lan("UI_Guild_MemberNotice03");
        }
    }

    public static string UI_Guild_MemberNotice04
    {
        get
        {
            return Lan("UI_Guild_MemberNotice04");
        }
    }

    public static string UI_Guild_MemberNotice05
    {
        get
        {
            return Lan("UI_Guild_MemberNotice05");
        }
    }

    public static string UI_Guild_Msg_CreateConfirm
    {
        get
        {
            return Lan("UI_Guild_Msg_CreateConfirm");
        }
    }

    public static string UI_Guild_Msg_EnterConfirm
    {
        get
        {
            return Lan("UI_Guild_Msg_EnterConfirm");
        }
    }

    public static string UI_Guild_Name
    {
        get
        {
            return Lan("UI_Guild_Name");
        }
    }

    public static string UI_Guild_NoGuild
    {
        get
        {
            return Lan("UI_Guild_NoGuild");
        }
    }

    public static string UI_Guild_NotJoin
    {
        get
        {
            return Lan("UI_Guild_NotJoin");
        }
    }

    public static string UI_Guild_PickFirst
    {
        get
        {
            return Lan("UI_Guild_PickFirst");
        }
    }

    public static string UI_Guild_Rank
    {
        get
        {
            return Lan("UI_Guild_Rank");
        }
    }

    public static string UI_Guild_Tired
    {
        get
        {
            return Lan("UI_Guild_Tired");
        }
    }

    public static string UI_Guild_Tired_Content
    {
        get
        {
            return Lan("UI_Guild_Tired_Content");
        }
    }

    /// <summary>
    /// UI_Guild_War_, with the extra underscore, differs from the UI_GuildWar_ prefix above, so
    /// these keys are not found under that prefix.
    /// </summary>
    public static string UI_Guild_War_Battle_Num
    {
        get
        {
            return Lan("UI_Guild_War_Battle_Num");
        }
    }

    public static string UI_Guild_War_Kill_Num
    {
        get
        {
            return Lan("UI_Guild_War_Kill_Num");
        }
    }

    public static string UI_INVITE_STETE
    {
        get
        {
            return Lan("UI_INVITE_STETE");
        }
    }

    public static string UI_Invite_ID
    {
        get
        {
            return Lan("UI_Invite_ID");
        }
    }

    /// <summary>
    /// Upper-case suffix, matched letter for letter like every key, so the table must hold this
    /// exact spelling.
    /// </summary>
    public static string UI_Invite_ID_ERROOR
    {
        get
        {
            return Lan("UI_Invite_ID_ERROOR");
        }
    }

    public static string UI_Junlin_Limit
    {
        get
        {
            return Lan("UI_Junlin_Limit");
        }
    }

    public static string UI_KAKAOSELECT_KAKAO
    {
        get
        {
            return Lan("UI_KAKAOSELECT_KAKAO");
        }
    }

    public static string UI_KAKAO_RECOVERY
    {
        get
        {
            return Lan("UI_KAKAO_RECOVERY");
        }
    }

    public static string UI_Login_Version
    {
        get
        {
            return Lan("UI_Login_Version");
        }
    }

    public static string UI_LotCard_NoCount
    {
        get
        {
            return Lan("UI_LotCard_NoCount");
        }
    }

    public static string UI_Mail_LessThanOneMin
    {
        get
        {
            return Lan("UI_Mail_LessThanOneMin");
        }
    }

    public static string UI_NameWithKuang
    {
        get
        {
            return Lan("UI_NameWithKuang");
        }
    }

    public static string UI_RES_PRODUCE_Time
    {
        get
        {
            return Lan("UI_RES_PRODUCE_Time");
        }
    }

    public static string UI_RES_PRODUCE_Wuli
    {
        get
        {
            return Lan("UI_RES_PRODUCE_Wuli");
        }
    }

    public static string UI_RES_PRODUCE_Zhili
    {
        get
        {
            return Lan("UI_RES_PRODUCE_Zhili");
        }
    }

    public static string UI_ResProduce_LevelMax
    {
        get
        {
            return Lan("UI_ResProduce_LevelMax");
        }
    }

    /// <summary>
    /// Smirit here differs from the Smriti of the neighbouring keys; each string is its own key.
    /// </summary>
    public static string UI_Smirit_Confirm
    {
        get
        {
            return Lan("UI_Smirit_Confirm");
        }
    }

    public static string UI_Smriti_NotUse
    {
        get
        {
            return Lan("UI_Smriti_NotUse");
        }
    }

    public static string UI_Smriti_SelectWeaponL
    {
        get
        {
            return Lan("UI_Smriti_SelectWeaponL");
        }
    }

    public static string UI_Smriti_SelectWeaponLFirst
    {
        get
        {
            return Lan("UI_Smriti_SelectWeaponLFirst");
        }
    }

    public static string UI_Smriti_SelectWeaponR
    {
        get
        {
            return Lan("UI_Smriti_SelectWeaponR");
        }
    }

    public static string UI_Smriti_SelectWeaponRFirst
    {
        get
        {
            return Lan("UI_Smriti_SelectWeaponRFirst");
        }
    }

    public static string UI_Smriti_Use
    {
        get
        {
            return Lan("UI_Smriti_Use");
        }
    }

    public static string UI_Store_Comfirm
    {
        get
        {
            return Lan("UI_Store_Comfirm");
        }
    }

    public static string UI_Store_Times
    {
        get
        {
            return Lan("UI_Store_Times");
        }
    }

    public static string UI_TuituRepeatBattleResultItem_Index
    {
        get
        {
            return Lan("UI_TuituRepeatBattleResultItem_Index");
        }
    }

    public static string UI_Tuitu_Count
    {
        get
        {
            return Lan("UI_Tuitu_Count");
        }
    }

    public static string UI_Tuitu_NeedZhanli
    {
        get
        {
            return Lan("UI_Tuitu_NeedZhanli");
        }
    }

    public static string UI_Tuitu_Zhanli
    {
        get
        {
            return Lan("UI_Tuitu_Zhanli");
        }
    }

    public static string UI_Weapon
    {
        get
        {
            return Lan("UI_Weapon");
        }
    }

    public static string UI_WeaponSmritiNotice
    {
        get
        {
            return Lan("UI_WeaponSmritiNotice");
        }
    }

    public static string UI_Weapon_CurLevel
    {
        get
        {
            return Lan("UI_Weapon_CurLevel");
        }
    }

    public static string UI_Weapon_DispatchNotOpen
    {
        get
        {
            return Lan("UI_Weapon_DispatchNotOpen");
        }
    }

    public static string UI_Weapon_Exclusive
    {
        get
        {
            return Lan("UI_Weapon_Exclusive");
        }
    }

    public static string UI_Weapon_IsEquip
    {
        get
        {
            return Lan("UI_Weapon_IsEquip");
        }
    }

    public static string UI_Weapon_MaxLevel
    {
        get
        {
            return Lan("UI_Weapon_MaxLevel");
        }
    }

    public static string UI_Weapon_NextLevel
    {
        get
        {
            return Lan("UI_Weapon_NextLevel");
        }
    }

    public static string UI_Weapon_NoWeapon
    {
        get
        {
            return Lan("UI_Weapon_NoWeapon");
        }
    }

    public static string UI_Weapon_SkillDescCur
    {
        get
        {
            return Lan("UI_Weapon_SkillDescCur");
        }
    }

    public static string UI_Weapon_SkillDescNext
    {
        get
        {
            return Lan("UI_Weapon_SkillDescNext");
        }
    }

    public static string UI_Weapon_Title_Upgrade
    {
        get
        {
            return Lan("UI_Weapon_Title_Upgrade");
        }
    }

    public static string UI_Weapon_UpgradeNotice
    {
        get
        {
            return Lan("UI_Weapon_UpgradeNotice");
        }
    }

    public static string UnReset
    {
        get
        {
            return Lan("UnReset");
        }
    }

    public static string UpdateTo
    {
        get
        {
            return Lan("UpdateTo");
        }
    }

    public static string UsedAlready
    {
        get
        {
            return Lan("UsedAlready");
        }
    }

    public static string VerificationCodeError
    {
        get
        {
            return Lan("VerificationCodeError");
        }
    }

    public static string VesionError
    {
        get
        {
            return Lan("VesionError");
        }
    }

    public static string WaitingForMessage
    {
        get
        {
            return Lan("WaitingForMessage");
        }
    }

    public static string WeaponFull
    {
        get
        {
            return Lan("WeaponFull");
        }
    }

    public static string WeatherToChangeName
    {
        get
        {
            return Lan("WeatherToChangeName");
        }
    }

    public static string WhetherToContinueTheLastFight
    {
        get
        {
            return Lan("WhetherToContinueTheLastFight");
        }
    }

    public static string Worth
    {
        get
        {
            return Lan("Worth");
        }
    }

    public static string Year
    {
        get
        {
            return Lan("Year");
        }
    }

    public static string YellowBattleFatigue
    {
        get
        {
            return Lan("YellowBattleFatigue");
        }
    }

    public static string YellowBattleMilitoryInfo
    {
        get
        {
            return Lan("YellowBattleMilitoryInfo");
        }
    }

    public static string YellowBattleSuffer
    {
        get
        {
            return Lan("YellowBattleSuffer");
        }
    }

    public static string YellowBattleTotalKill
    {
        get
        {
            return Lan("YellowBattleTotalKill");
        }
    }

    /// <summary>
    /// Like every property, reading this before the dictionary is filled logs a warning and returns
    /// the key. Adding a text means adding a table entry under the exact key, plus a property in
    /// this pattern if one is wanted.
    /// </summary>
    public static string YellowBattleTotalZhanli
    {
        get
        {
            return Lan("YellowBattleTotalZhanli");
        }
    }
}
