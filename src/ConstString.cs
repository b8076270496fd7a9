/*
 * Gives code a named property for each localized UI string and builds the table those strings are
 * read from. Each property passes a key to Lan. Two loaders fill the static m_allStrings from a
 * CSV text asset. InitialiseLocalText loads a bundled resource synchronously. Initialise is a
 * coroutine that loads an external asset through AssetLoader, then sets Initialized and calls
 * UTF8String.Initialise. Both loaders accept the text either plain or masked, and both read it the
 * same way: skip three rows, take column 1 as the key and column 2 as the value.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

public static partial class ConstString
{
    /// <summary>
    /// Each getter calls Lan on every read rather than caching the result. In every property here
    /// the literal equals the property name, including spellings such as Conqure and Crad, so
    /// renaming a property does not change the key it looks up.
    /// </summary>
    public static string UI_GuildWar_Have_No_Battle_Count
	{
		get
		{
			return Lan("UI_GuildWar_Have_No_Battle_Count");
		}
	}
	public static string UI_GuildWar_NoAction_Move
	{
		get
		{
			return Lan("UI_GuildWar_NoAction_Move");
		}
	}
	public static string UI_GuildWar_NoAction_Fight
	{
		get
		{
			return Lan("UI_GuildWar_NoAction_Fight");
		}
	}
	public static string UI_GuildWar_CmdInCD
	{
		get
		{
			return Lan("UI_GuildWar_CmdInCD");
		}
	}
	public static string UI_GuildWar_CannotBuy
	{
		get
		{
			return Lan("UI_GuildWar_CannotBuy");
		}
	}
	public static string UI_GuildWar_BtnDefence
	{
		get
		{
			return Lan("UI_GuildWar_BtnDefence");
		}
	}
	public static string UI_GuildWar_BtnCheck
	{
		get
		{
			return Lan("UI_GuildWar_BtnCheck");
		}
	}
	public static string UI_GuildWarFight_ConqureProgress
	{
		get
		{
			return Lan("UI_GuildWarFight_ConqureProgress");
		}
	}
	public static string UI_GuildWarMember_Out
	{
		get
		{
			return Lan("UI_GuildWarMember_Out");
		}
	}
	public static string UI_GuildWar_BtnFight
	{
		get
		{
			return Lan("UI_GuildWar_BtnFight");
		}
	}
	public static string UI_GuildWar_BtnFocus
	{
		get
		{
			return Lan("UI_GuildWar_BtnFocus");
		}
	}
	public static string UI_GuildWar_BtnMove
	{
		get
		{
			return Lan("UI_GuildWar_BtnMove");
		}
	}
	public static string UI_GuildWar_JoinTitle01
	{
		get
		{
			return Lan("UI_GuildWar_JoinTitle01");
		}
	}
	public static string UI_GuildWar_JoinTitle02
	{
		get
		{
			return Lan("UI_GuildWar_JoinTitle02");
		}
	}
	public static string UI_GuildWar_JoinTitle03
	{
		get
		{
			return Lan("UI_GuildWar_JoinTitle03");
		}
	}
	public static string UI_Budui_TroopLimit
	{
		get
		{
			return Lan("UI_Budui_TroopLimit");
		}
	}
	public static string UI_GuildWar_BackUp
	{
		get
		{
			return Lan("UI_GuildWar_BackUp");
		}
	}
	public static string UI_GuildWar_EnterFightPrompt
	{
		get
		{
			return Lan("UI_GuildWar_EnterFightPrompt");
		}
	}
	public static string UI_Tip_FormatDesc
	{
		get
		{
			return Lan("UI_Tip_FormatDesc");
		}
	}
	public static string UI_Weapon_Recast01
	{
		get
		{
			return Lan("UI_Weapon_Recast01");
		}
	}
	public static string UI_Disconnect_Notice01
	{
		get
		{
			return Lan("UI_Disconnect_Notice01");
		}
	}
	public static string UI_Disconnect_Notice02
	{
		get
		{
			return Lan("UI_Disconnect_Notice02");
		}
	}
	public static string UI_Card_Detail_Title01
	{
		get
		{
			return Lan("UI_Card_Detail_Title01");
		}
	}
	public static string UI_Card_Detail_Title02
	{
		get
		{
			return Lan("UI_Card_Detail_Title02");
		}
	}
	public static string UI_Smirit_Static_02
	{
		get
		{
			return Lan("UI_Smirit_Static_02");
		}
	}
	public static string UI_Smirit_Static_01
	{
		get
		{
			return Lan("UI_Smirit_Static_01");
		}
	}
    /// <summary>
    /// These properties follow the same pattern as those above: a literal key passed to Lan, with
    /// nothing stored in the property itself.
    /// </summary>
    public static string YellowBattleCountNotEnough
    {
        get
        {
            return Lan("YellowBattleCountNotEnough");
        }
    }

    public static string YellowBattleBeginConfirm
    {
        get
        {
            return Lan("YellowBattleBeginConfirm");
        }
    }

    public static string AllTechBought
    {
        get
        {
            return Lan("AllTechBought");
        }
    }

    public static string Label_SelectCard
    {
        get
        {
            return Lan("Label_SelectCard");
        }
    }

    public static string Label_GuideAdvance_SelectCard
    {
        get
        {
            return Lan("Label_GuideAdvance_SelectCard");
        }
    }

    public static string Label_GuideAdvance_SelectAdvanceIcon
    {
        get
        {
            return Lan("Label_GuideAdvance_SelectAdvanceIcon");
        }
    }

    public static string Label_GuideAdvance_CradDescription
    {
        get
        {
            return Lan("Label_GuideAdvance_CradDescription");
        }
    }

    public static string Label_GuideAdvance_SkillDescription
    {
        get
        {
            return Lan("Label_GuideAdvance_SkillDescription");
        }
    }

    public static string Label_GuideAdvance_SelectVictimCards
    {
        get
        {
            return Lan("Label_GuideAdvance_SelectVictimCards");
        }
    }

    public static string UI_Activity_TimeLeftOpen
    {
        get
        {
            return Lan("UI_Activity_TimeLeftOpen");
        }
    }

    public static string UI_Activity_TimeLeftClose
    {
        get
        {
            return Lan("UI_Activity_TimeLeftClose");
        }
    }

    public static string UI_GuideSiShengShi_Ancient
    {
        get
        {
            return Lan("UI_GuideSiShengShi_Ancient");
        }
    }

    public static string UI_GuideSiShengShi_Upgrade
    {
        get
        {
            return Lan("UI_GuideSiShengShi_Upgrade");
        }
    }

    public static string UI_GuideSiShengShi_Runes
    {
        get
        {
            return Lan("UI_GuideSiShengShi_Runes");
        }
    }

    public static string UI_GuideSiShengShi_Runes_Confirm
    {
        get
        {
            return Lan("UI_GuideSiShengShi_Runes_Confirm");
        }
    }

    public static string Label_GuideUpgrade_CradDescription
    {
        get
        {
            return Lan("Label_GuideUpgrade_CradDescription");
        }
    }

    public static string store_Title_Diamond
    {
        get
        {
            return Lan("store_Title_Diamond");
        }
    }

    public static string UI_ACTIVITY_TITLE
    {
        get
        {
            return Lan("UI_ACTIVITY_TITLE");
        }
    }

    public static string UI_ACTIVITY_LEFT_DAY
    {
        get
        {
            return Lan("UI_ACTIVITY_LEFT_DAY");
        }
    }

    public static string UI_ACTIVITY_LEFT_HOUR
    {
        get
        {
            return Lan("UI_ACTIVITY_LEFT_HOUR");
        }
    }

    public static string UI_ACTIVITY_OVER_DAY
    {
        get
        {
            return Lan("UI_ACTIVITY_OVER_DAY");
        }
    }

    public static string UI_ACTIVITY_KAIQI
    {
        get
        {
            return Lan("UI_ACTIVITY_KAIQI");
        }
    }

    public static string UI_ACTIVITY_OVER_HOUR
    {
        get
        {
            return Lan("UI_ACTIVITY_OVER_HOUR");
        }
    }

    public static string UI_ACTIVITY_JOIN
    {
        get
        {
            return Lan("UI_ACTIVITY_JOIN");
        }
    }

    public static string UI_Activity_JoinZhanli
    {
        get
        {
            return Lan("UI_Activity_JoinZhanli");
        }
    }

    public static string UI_GiftPackageTitle
    {
        get
        {
            return Lan("UI_GiftPackageTitle");
        }
    }

    public static string UI_RewardMsgTitle_GiftPackage
    {
        get
        {
            return Lan("UI_RewardMsgTitle_GiftPackage");
        }
    }

    public static string GiftPackageBought
    {
        get
        {
            return Lan("GiftPackageBought");
        }
    }

    public static string UI_CardType_Res
    {
        get
        {
            return Lan("UI_CardType_Res");
        }
    }

    public static string UI_Guide_Budui_SwitchCard
    {
        get
        {
            return Lan("UI_Guide_Budui_SwitchCard");
        }
    }

    public static string UI_Add_Detail_NotSelected
    {
        get
        {
            return Lan("UI_Add_Detail_NotSelected");
        }
    }

    public static string UI_Add_Detail_AddSelfNotice
    {
        get
        {
            return Lan("UI_Add_Detail_AddSelfNotice");
        }
    }

    public static string UI_Add_Detail_BeFriend
    {
        get
        {
            return Lan("UI_Add_Detail_BeFriend");
        }
    }

    public static string UI_Add_Detail_CannotAddMore
    {
        get
        {
            return Lan("UI_Add_Detail_CannotAddMore");
        }
    }

    public static string UI_Add_Detail_Button_Add
    {
        get
        {
            return Lan("UI_Add_Detail_Button_Add");
        }
    }

    public static string UI_Add_Detail_Button_Detail
    {
        get
        {
            return Lan("UI_Add_Detail_Button_Detail");
        }
    }

    public static string UI_Arena_RecordNotice01
    {
        get
        {
            return Lan("UI_Arena_RecordNotice01");
        }
    }

    public static string UI_Arena_RecordNotice02
    {
        get
        {
            return Lan("UI_Arena_RecordNotice02");
        }
    }

    public static string GiftPackageReceive
    {
        get
        {
            return Lan("GiftPackageReceive");
        }
    }

    public static string UI_YellowBattlePurchaseNotice
    {
        get
        {
            return Lan("UI_YellowBattlePurchaseNotice");
        }
    }

    public static string UI_USA_Notice01
    {
        get
        {
            return Lan("UI_USA_Notice01");
        }
    }

    public static string UI_USA_Notice02
    {
        get
        {
            return Lan("UI_USA_Notice02");
        }
    }

    public static string UI_USA_Notice03
    {
        get
        {
            return Lan("UI_USA_Notice03");
        }
    }

    public static string UI_USA_Notice04
    {
        get
        {
            return Lan("UI_USA_Notice04");
        }
    }

    public static string UI_USA_Notice05
    {
        get
        {
            return Lan("UI_USA_Notice05");
        }
    }

    public static string UI_USA_Notice06
    {
        get
        {
            return Lan("UI_USA_Notice06");
        }
    }

    public static string UI_USA_Notice07
    {
        get
        {
            return Lan("UI_USA_Notice07");
        }
    }

    public static string UI_USA_Notice08
    {
        get
        {
            return Lan("UI_USA_Notice08");
        }
    }

    public static string UI_USA_Notice09
    {
        get
        {
            return Lan("UI_USA_Notice09");
        }
    }

    public static string UI_USA_Notice10
    {
        get
        {
            return Lan("UI_USA_Notice10");
        }
    }

    public static string UI_USA_Notice11
    {
        get
        {
            return Lan("UI_USA_Notice11");
        }
    }

    public static string UI_USA_Notice12
    {
        get
        {
            return Lan("UI_USA_Notice12");
        }
    }

    public static string UI_USA_Notice13
    {
        get
        {
            return Lan("UI_USA_Notice13");
        }
    }

    public static string UI_USA_Notice14
    {
        get
        {
            return Lan("UI_USA_Notice14");
        }
    }

    public static string UI_USA_Notice15
    {
        get
        {
            return Lan("UI_USA_Notice15");
        }
    }

    public static string UI_USA_Notice16
    {
        get
        {
            return Lan("UI_USA_Notice16");
        }
    }

    public static string UT_TIME_LEFT_DAY
    {
        get
        {
            return Lan("UT_TIME_LEFT_DAY");
        }
    }

    public static string UT_TIME_LEFT_HOUR
    {
        get
        {
            return Lan("UT_TIME_LEFT_HOUR");
        }
    }

    public static string UT_TIME_LEFT_MINUTE
    {
        get
        {
            return Lan("UT_TIME_LEFT_MINUTE");
        }
    }

    public static string UT_TIME_LEFT_SECOND
    {
        get
        {
            return Lan("UT_TIME_LEFT_SECOND");
        }
    }

    public static string UI_ChatNotice01
    {
        get
        {
            return Lan("UI_ChatNotice01");
        }
    }

    public static string UI_ChatNotice02
    {
        get
        {
            return Lan("UI_ChatNotice02");
        }
    }

    public static string UI_ChatNotice05
    {
        get
        {
            return Lan("UI_ChatNotice05");
        }
    }

    public static string UI_ChatNotice06
    {
        get
        {
            return Lan("UI_ChatNotice06");
        }
    }

    public static string UI_ChatNotice09
    {
        get
        {
            return Lan("UI_ChatNotice09");
        }
    }

    public static string UI_ChatNotice10
    {
        get
        {
            return Lan("UI_ChatNotice10");
        }
    }

    public static string UI_ChatNotice11
    {
        get
        {
            return Lan("UI_ChatNotice11");
        }
    }

    public static string UI_ChatNotice12
    {
        get
        {
            return Lan("UI_ChatNotice12");
        }
    }

    public static string UI_Chat_Title01
    {
        get
        {
            return Lan("UI_Chat_Title01");
        }
    }

    public static string UI_Chat_Error01
    {
        get
        {
            return Lan("UI_Chat_Error01");
        }
    }

    public static string UI_CardTip_Notice01
    {
        get
        {
            return Lan("UI_CardTip_Notice01");
        }
    }

    public static string UI_FaceSelect
    {
        get
        {
            return Lan("UI_FaceSelect");
        }
    }

    public static string UI_GiftPackageMoney
    {
        get
        {
            return Lan("UI_GiftPackageMoney");
        }
    }

    public static string UI_GameCenterLogoutNotice
    {
        get
        {
            return Lan("UI_GameCenterLogoutNotice");
        }
    }

    public static string DownloadUabNetworkFailure
    {
        get
        {
            return Lan("DownloadUabNetworkFailure");
        }
    }

    public static string DownloadUabOther
    {
        get
        {
            return Lan("DownloadUabOther");
        }
    }

    public static string DownloadUabRetryBtn
    {
        get
        {
            return Lan("DownloadUabRetryBtn");
        }
    }

    public static string DownloadSpeed
    {
        get
        {
            return Lan("DownloadSpeed");
        }
    }

    public static string FirstDownloadTips
    {
        get
        {
            return Lan("FirstDownloadTips");
        }
    }

    public static string Downloading_Compress_List
    {
        get
        {
            return Lan("Downloading_Compress_List");
        }
    }

    public static string Downloading_Compress_File
    {
        get
        {
            return Lan("Downloading_Compress_File");
        }
    }

    public static string Decompressing
    {
        get
        {
            return Lan("Decompressing");
        }
    }

    public static string Decompressed
    {
        get
        {
            return Lan("Decompressed");
        }
    }

    public static string UI_Evaluate_Goto
    {
        get
        {
            return Lan("UI_Evaluate_Goto");
        }
    }

    public static string UI_Evaluate_Take
    {
        get
        {
            return Lan("UI_Evaluate_Take");
        }
    }

    public static string UI_Evaluate_title
    {
        get
        {
            return Lan("UI_Evaluate_title");
        }
    }

    public static string UI_Evaluate_Desc
    {
        get
        {
            return Lan("UI_Evaluate_Desc");
        }
    }

    public static string UI_CradTip_Min
    {
        get
        {
            return Lan("UI_CradTip_Min");
        }
    }

    public static string UI_CradTip_Max
    {
        get
        {
            return Lan("UI_CradTip_Max");
        }
    }

    public static string UI_CradTip_Desc
    {
        get
        {
            return Lan("UI_CradTip_Desc");
        }
    }

    public static string UI_FacebookSelectOneFriend
    {
        get
        {
            return Lan("UI_FacebookSelectOneFriend");
        }
    }

    public static string UI_FacebookInviteTitle
    {
        get
        {
            return Lan("UI_FacebookInviteTitle");
        }
    }

    public static string UI_FacebookSelectTitle
    {
        get
        {
            return Lan("UI_FacebookSelectTitle");
        }
    }

    public static string UI_FacebookMaxSelect
    {
        get
        {
            return Lan("UI_FacebookMaxSelect");
        }
    }

    public static string UI_FacebookInviteSuccess
    {
        get
        {
            return Lan("UI_FacebookInviteSuccess");
        }
    }

    public static string UI_FacebookInviteFail
    {
        get
        {
            return Lan("UI_FacebookInviteFail");
        }
    }

    public static string UI_FacebookShareTitle
    {
        get
        {
            // This is the last key-forwarding property. Below it are the loaders that fill the
            // table and an escape helper.
            return Lan("UI_FacebookShareTitle");
        }
    }

    /// <summary>
	///  Initialises the local text.
	/// </summary>
	public static void InitialiseLocalText ()
	{
		// Loads the bundled copy synchronously. On failure it logs and returns without touching
		// m_allStrings, so any table loaded earlier stays in use.
		TextAsset asset = ResourceMgr.SyncLoadResource<TextAsset>("UTF8String/LocalUTF8Strings", true);
		if (asset == null) {
			Debug.LogError ("Load InitialiseLocalText Error");
			return;
		}
		
		string text = asset.text;
		// Only the first tenth of the text is searched for the marker key. For a 5000-character
		// text, that is the first 500 characters. If the marker is found, the text is used as is.
		// Otherwise it is treated as masked. Text shorter than 10 characters yields an empty
		// prefix, so it is always treated as masked.
		bool decode = text.Substring(0, text.Length / 10).IndexOf("ActivityGoldCardPercentDescFormat") == -1;
		if (decode) {
			// Unmasking starts again from the raw bytes rather than from asset.text. Each char
			// except 0x00 and 0xFF has its low 8 bits flipped, so 0x0F becomes 0xF0.
			char[] cs = Encoding.UTF8.GetChars(asset.bytes);
			for (int j = 0; j < cs.Length; j++) {
				if (cs[j] == 0xff || cs[j] == 0x00) {
					continue;
				}
				cs[j] ^= (char)0xff;
			}
			string s = new string(cs);
			text = s;
		}
		
		// The text is re-encoded so a StreamReader can split it into lines, which handles both \n
		// and \r\n endings.
		byte[] btext = Encoding.UTF8.GetBytes(text);
		
		MemoryStream ms = new MemoryStream(btext);
		StreamReader str = null;
		try
		{
			str = new StreamReader(ms, Encoding.UTF8);
			List<string> lstStrings = new List<string>();
			string t = "";
			while ((t = str.ReadLine()) != null)
			{
				lstStrings.Add(t);
			}
			str.Close();
			str.Dispose();

			// The table is cleared only after every line has been read. However, an exception
			// during the row loop below leaves it partly filled.
			m_allStrings.Clear();
			// Rows 0 to 2 are skipped. A row is kept only if both its key and its value are
			// non-empty before trimming. The key is stored trimmed, but the value is stored
			// untrimmed.
			for (int i = 3; i < lstStrings.Count; i++)
			{
				string oneStr = lstStrings[i];
				string[] splitArray = CSVReader.SplitCsvLine(oneStr);
				
				if (splitArray[1].Length > 0 && splitArray[2].Length > 0)
				{
					// Duplicates are compared on the trimmed key. The first row with a key wins,
					// and later ones are logged and ignored.
					if (m_allStrings.ContainsKey(splitArray[1].Trim()))
					{
						Debug.LogError("Utf8 strings duplicated key:" + splitArray[1]);
						continue;
					}
					m_allStrings[splitArray[1].Trim()] = splitArray[2];
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogError(string.Format("{0} load Local failed", ASSET_PATH_NAME));
			Debug.LogError(e.Message);
			str.Close();
			str.Dispose();
		}
	}

	/// <summary>
	/// Initialise the str from CSV file
	/// </summary>
	public static IEnumerator Initialise()
	{
		// _asset is static, so a second call made while a load is pending reuses that request
		// instead of starting another one.
		if (_asset == null)
		{
			_asset = Singleton<AssetLoader>.Instance().TryLoadExternalAsset(ASSET_PATH_NAME);
		}

		if (_asset == null)
		{
			Debug.LogError(string.Format("fail to load ExteranlAsset {0}", ASSET_PATH_NAME));
			yield break;
		}

		// Waits one frame at a time. The loop also ends if _asset is set to null, which is how a
		// parallel call signals that it has already finished.
		while(_asset != null && !_asset.IsLoaded)
		{
			yield return null;
		}

		// Another call waiting on the same request has already parsed and released it.
		if (_asset == null)
		{
			yield break;
		}

		// The as cast turns a non-text asset into null, which is then logged. The method leaves
		// before the try block, so Initialized stays false.
		TextAsset asset = _asset.Asset as TextAsset;
		if (asset == null)
		{
			Debug.LogError(string.Format("textAsset is null while initialising {0}", ASSET_PATH_NAME));
			yield break;
		}
		string text = asset.text;
		
		// Same marker test and unmasking as in InitialiseLocalText. Keep the two copies identical
		// so both sources of the table are read the same way.
		bool decode = text.Substring(0, text.Length / 10).IndexOf("ActivityGoldCardPercentDescFormat") == -1;
		if (decode) {
			char[] cs = Encoding.UTF8.GetChars(asset.bytes);
			for (int j = 0; j < cs.Length; j++) {
				if (cs[j] == 0xff || cs[j] == 0x00) {
					continue;
				}
				cs[j] ^= (char)0xff;
			}
			string s = new string(cs);
			text = s;
		}
		
		byte[] btext = Encoding.UTF8.GetBytes(text);
		
		MemoryStream ms = new MemoryStream(btext);
		StreamReader str = null;
		try
		{
			str = new StreamReader(ms, Encoding.UTF8);
			List<string> lstStrings = new List<string>();
			string t = "";
			while ((t = str.ReadLine()) != null)
			{
				lstStrings.Add(t);
			}
			str.Close();
			str.Dispose();

			m_allStrings.Clear();
			for (int i = 3; i < lstStrings.Count; i++)
			{
				string oneStr = lstStrings[i];
				string[] splitArray = CSVReader.SplitCsvLine(oneStr);
				
				if (splitArray[1].Length > 0 && splitArray[2].Length > 0)
				{
					if (m_allStrings.ContainsKey(splitArray[1].Trim()))
					{
						Debug.LogError("Utf8 strings duplicated key:" + splitArray[1]);
						continue;
					}
					m_allStrings[splitArray[1].Trim()] = splitArray[2];
				}
			}
			// Initialized is set only after the whole table is built, and UTF8String.Initialise
			// runs after that. Any code it calls therefore sees the full table.
			Initialized = true;
			UTF8String.Initialise();
		}
		catch (Exception e)
		{
			// On any exception the player sees a message naming the asset path, and Initialized
			// keeps its previous value.
			Singleton<UIManager>.Instance().ShowMessageUI(string.Format("Initialize timeout, Error Code: {0}", ASSET_PATH_NAME));
			Debug.LogError(string.Format("{0} load failed", ASSET_PATH_NAME));
			Debug.LogError(e.Message);
			str.Close();
			str.Dispose();
		}
		finally
		{
			// Runs on both success and failure. It releases the external asset and clears the
			// shared field, which lets other waiting calls leave at the null check.
			_asset.Unload();
			_asset = null;
		}
	}
	
	/// <summary>
	/// Turns the two-character sequences backslash-n, backslash-r, backslash-t and backslash-v into
	/// the matching control characters. Any other backslash is left as it is. For example, a
	/// backslash followed by n between "a" and "b" becomes "a", a newline, then "b". The IndexOf
	/// test skips all four Replace calls when the text has no backslash. A null content throws at
	/// IndexOf.
	/// </summary>
	public static string TransferEscapeCharater(string content)
	{
		int i = content.IndexOf('\\');
		
		if (i >= 0)
		{
			content = content.Replace("\\n", "\n");
			content = content.Replace("\\r", "\r");
			content = content.Replace("\\t", "\t");
			content = content.Replace("\\v", "\v");
		}
		
		return content;
	}
}
