/*
 * Wraps Unity's PlayerPrefs as a typed settings store keyed by the ConfigType enum. The
 * constructor fills two arrays indexed by the enum value: one holds the expected data type and the
 * other the PlayerPrefs key string. Each getter and setter first checks that the accessor matches
 * the declared type. On a mismatch it logs an error and returns a zero-like value or writes
 * nothing. On top of this, the CharacterInfo setting holds a JSON object mapping an account key to
 * an avatar ID, which UpdateLocalCharInfo reads, extends and writes back.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class ConfigSystem : Singleton<ConfigSystem> {
	/// <summary>
	/// Each member's integer value is its index into configTypes and configNames, so the order of
	/// members decides which array slots they use.
	/// </summary>
	public enum ConfigType {
		Accout_UID,
		Account_AID,
		Account_SDKAID,
		Account_PID,
		Account_MacID,
		Account_GameServerID,
		Account_IP,
		Account_port,
		Account_ConnectName,
		Account_ConnectType,
		Account_DeviceID,
		Account_Version,
		Toggle_Aipai,
		Effect_SoundSwitch,
		Effect_Volume,
		Effect_Speed,
		Effect_Quality,
		Resource_UabListVersion,
		CommandHelper_Flag,
		Logic_EvaluateFlag,
		Game_NoticeManager,
		AchievementIndex01,
		AchievementIndex02,
		AchievementIndex03,
		AchievementIndex04,
		AchievementIndex05,
		CharacterInfo,         // 玩家用ID：SDK类型|SDK用UID|ServerID， 角色用ID：角色AvatarID
		AdvStar_Guide,
		SDK_UID,
		SDK_UNAME,
		SDK_PWD,
		HashedPushToken,
		AudioMessageSwitch,
        BattleErrorDay,        // 上次战报中出错时间
		TimeZone,
		/// <summary>
		/// Count must stay the last member because it sizes both arrays; a new setting goes before
		/// it and needs both a type and a name assigned in the constructor.
		/// </summary>
		Count,
	}

	/// <summary>
	/// Int is the zero value of this enum, which matters for any configTypes slot the constructor
	/// leaves unset.
	/// </summary>
	private enum DataType {
		Int,
		Float,
		String,
		Bool,
	}
	
	/// <summary>
	/// Declared type per setting; a slot not assigned in the constructor keeps the default
	/// DataType.Int.
	/// </summary>
	private DataType[] configTypes = new DataType[(int)ConfigType.Count];
	/// <summary>
	/// PlayerPrefs key per setting; changing one of these strings leaves values saved under the old
	/// key unread.
	/// </summary>
	private string[] configNames = new string[(int)ConfigType.Count];
	
	public ConfigSystem () {
		configTypes[(int)ConfigType.Accout_UID] = DataType.Int;
		configTypes[(int)ConfigType.Account_AID] = DataType.Int;
		configTypes[(int)ConfigType.Account_SDKAID] = DataType.String;
		configTypes[(int)ConfigType.Account_PID] = DataType.Int;
		configTypes[(int)ConfigType.Account_MacID] = DataType.String;
		configTypes[(int)ConfigType.Account_GameServerID] = DataType.Int;
		configTypes[(int)ConfigType.Account_IP] = DataType.String;
		configTypes[(int)ConfigType.Account_port] = DataType.Int;
		configTypes[(int)ConfigType.Account_ConnectName] = DataType.String;
		configTypes[(int)ConfigType.Account_ConnectType] = DataType.Int;
		configTypes[(int)ConfigType.Account_DeviceID] = DataType.String;
		configTypes[(int)ConfigType.Account_Version] = DataType.String;
		configTypes[(int)ConfigType.AchievementIndex01] = DataType.Bool;
		configTypes[(int)ConfigType.AchievementIndex02] = DataType.Bool;
		configTypes[(int)ConfigType.AchievementIndex03] = DataType.Bool;
		configTypes[(int)ConfigType.AchievementIndex04] = DataType.Bool;
		configTypes[(int)ConfigType.AchievementIndex05] = DataType.Bool;
		configTypes[(int)ConfigType.Toggle_Aipai] = DataType.Bool;
		configTypes[(int)ConfigType.Effect_SoundSwitch] = DataType.Bool;
		configTypes[(int)ConfigType.Effect_Volume] = DataType.Float;
		configTypes[(int)ConfigType.Effect_Speed] = DataType.Float;
		configTypes[(int)ConfigType.Effect_Quality] = DataType.Int;
		configTypes[(int)ConfigType.Resource_UabListVersion] = DataType.Int;
		configTypes[(int)ConfigType.CommandHelper_Flag] = DataType.Bool;
		configTypes[(int)ConfigType.Logic_EvaluateFlag] = DataType.Int;
		configTypes[(int)ConfigType.CharacterInfo] = DataType.String;
		configTypes[(int)ConfigType.AdvStar_Guide] = DataType.Int;
		configTypes[(int)ConfigType.SDK_UID] = DataType.Int;
		configTypes[(int)ConfigType.SDK_UNAME] = DataType.String;
		configTypes[(int)ConfigType.SDK_PWD] = DataType.String;
		configTypes[(int)ConfigType.HashedPushToken] = DataType.String;
		configTypes[(int)ConfigType.AudioMessageSwitch] = DataType.Int;
        configTypes[(int)ConfigType.BattleErrorDay] = DataType.String;
		configTypes[(int)ConfigType.TimeZone] = DataType.Int;

		configNames[(int)ConfigType.Accout_UID] = "UID";
		configNames[(int)ConfigType.Account_AID] = "AID";
		configNames[(int)ConfigType.Account_SDKAID] = "SDKAID";
		configNames[(int)ConfigType.Account_PID] = "PID";
		configNames[(int)ConfigType.Account_MacID] = "MacID";
		configNames[(int)ConfigType.Account_GameServerID] = "GameServerID";
		configNames[(int)ConfigType.Account_IP] = "IP";
		configNames[(int)ConfigType.Account_port] = "port";
		configNames[(int)ConfigType.Account_ConnectName] = "ConnectName";
		configNames[(int)ConfigType.Account_ConnectType] = "ConnectType";
		configNames[(int)ConfigType.Account_DeviceID] = "DeviceID";
		configNames[(int)ConfigType.Account_Version] = "Version";
		configNames[(int)ConfigType.Toggle_Aipai] = "GameAipai";
		configNames[(int)ConfigType.Effect_SoundSwitch] = "SoundSwitch";
		configNames[(int)ConfigType.Effect_Speed] = "Speed";
		configNames[(int)ConfigType.Effect_Volume] = "Volume";
		configNames[(int)ConfigType.Effect_Quality] = "Quality";
		configNames[(int)ConfigType.Resource_UabListVersion] = "UabListVersion";
		configNames[(int)ConfigType.CommandHelper_Flag] = "CommandHelperFlag";
		configNames[(int)ConfigType.Logic_EvaluateFlag] = "EvaluateFlag";
		configNames[(int)ConfigType.CharacterInfo] = "CharacterInfo";
		configNames[(int)ConfigType.AdvStar_Guide] = "AdvStarGuide";
		// The three SDK settings are stored under keys with a WP_ prefix, so their key strings
		// differ from their enum names.
		configNames[(int)ConfigType.SDK_UID] = "WP_UID";
		configNames[(int)ConfigType.SDK_UNAME] = "WP_UNAME";
		configNames[(int)ConfigType.SDK_PWD] = "WP_PWD";
		configNames[(int)ConfigType.HashedPushToken] = "HashedPushToken";
		configNames[(int)ConfigType.AudioMessageSwitch] = "AudioMessageSwitch";
        configNames[(int)ConfigType.BattleErrorDay] = "BattleErrorDay";
		configNames[(int)ConfigType.TimeZone] = "TimeZone";
	}
	
	/// <summary>
	/// When the key is absent, PlayerPrefs returns 0.
	/// </summary>
	public int GetInt (ConfigType configType) {
		if (configTypes[(int)configType] != DataType.Int) {
			Debug.LogError("输出类型错误！");
			return 0;
		}

		return PlayerPrefs.GetInt(configNames[(int)configType]);
	}
	
	/// <summary>
	/// On a type mismatch this returns 0, not defaultValue; defaultValue is used only when the key
	/// is absent.
	/// </summary>
	public int GetInt (ConfigType configType, int defaultValue) {
		if (configTypes[(int)configType] != DataType.Int) {
			Debug.LogError("输出类型错误！");
			return 0;
		}
		
		return PlayerPrefs.GetInt(configNames[(int)configType], defaultValue);
	}
	
	/// <summary>
	/// An absent key yields an empty string from PlayerPrefs, and a type mismatch also yields an
	/// empty string.
	/// </summary>
	public string GetString (ConfigType configType) {
		if (configTypes[(int)configType] != DataType.String) {
			Debug.LogError("输出类型错误！");
			return string.Empty;
		}
		
		return PlayerPrefs.GetString(configNames[(int)configType]);
	}
	
	public string GetString (ConfigType configType, string defaultValue) {
		if (configTypes[(int)configType] != DataType.String) {
			Debug.LogError("输出类型错误！");
			return string.Empty;
		}
		
		return PlayerPrefs.GetString(configNames[(int)configType], defaultValue);
	}
	
	/// <summary>
	/// A type mismatch and an absent key both yield 0.
	/// </summary>
	public float GetFloat (ConfigType configType) {
		if (configTypes[(int)configType] != DataType.Float) {
			Debug.LogError("输出类型错误！");
			return 0;
		}
		
		return PlayerPrefs.GetFloat(configNames[(int)configType]);
	}
	
	public float GetFloat (ConfigType configType, float defaultValue) {
		if (configTypes[(int)configType] != DataType.Float) {
			Debug.LogError("输出类型错误！");
			return 0;
		}
		
		return PlayerPrefs.GetFloat(configNames[(int)configType], defaultValue);
	}
	
	/// <summary>
	/// Booleans are kept as ints, and this accessor has no overload without a default.
	/// </summary>
	public bool GetBool (ConfigType configType, bool defaultValue) {
		if (configTypes[(int)configType] != DataType.Bool) {
			Debug.LogError("输出类型错误！");
			return false;
		}
		
		// Any stored nonzero value reads as true: a stored 2 gives true, and an absent key with
		// defaultValue true returns the substituted 1, which also gives true.
		return PlayerPrefs.GetInt(configNames[(int)configType], defaultValue ? 1 : 0) == 0 ? false : true;
	}
	
	/// <summary>
	/// A mismatched type logs an error and leaves the stored value untouched; the same holds for
	/// every setter below.
	/// </summary>
	public void SetInt (ConfigType configType, int value) {
		if (configTypes[(int)configType] != DataType.Int) {
			Debug.LogError("输入类型错误！");
			return;
		}
		
		PlayerPrefs.SetInt(configNames[(int)configType], value);
	}
	
	public void SetString (ConfigType configType, string value) {
		if (configTypes[(int)configType] != DataType.String) {
			Debug.LogError("输入类型错误！");
			return;
		}
		
		PlayerPrefs.SetString(configNames[(int)configType], value);
	}
	
	public void SetFloat (ConfigType configType, float value) {
		if (configTypes[(int)configType] != DataType.Float) {
			Debug.LogError("输入类型错误！");
			return;
		}
		
		PlayerPrefs.SetFloat(configNames[(int)configType], value);
	}
	
	public void SetBool (ConfigType configType, bool value) {
		if (configTypes[(int)configType] != DataType.Bool) {
			Debug.LogError("输入类型错误！");
			return;
		}
		
		// true is stored as 1 and false as 0, matching how GetBool decodes it.
		PlayerPrefs.SetInt(configNames[(int)configType], value ? 1 : 0);
	}

	/// <summary>
	/// Serializes the dictionary as one JSON object and stores it under a String-typed setting's
	/// key, replacing whatever text was there.
	/// </summary>
	public void SetCharInfo (ConfigType configType, Dictionary<string, string> value) {
		if (configTypes[(int)configType] != DataType.String) {
			Debug.LogError("输入类型错误！");
			return;
		}

		string json = string.Empty;
		JsonData jdata = new JsonData();

		// Each pair becomes a string field, so a dictionary holding key 2|abc|7 with value 1001 is
		// written as a JSON object with that field set to the string "1001".
		foreach(var kv in value) {
			jdata[kv.Key] = new JsonData();
			jdata[kv.Key] = kv.Value;
		}
		json = jdata.ToJson();

		PlayerPrefs.SetString(configNames[(int)configType], json);
	}

	/// <summary>
	/// Returns the stored JSON text unparsed; UpdateLocalCharInfo parses it with JsonMapper.
	/// </summary>
	public string GetCharInfo (ConfigType configType) {
		if (configTypes[(int)configType] != DataType.String) {
			Debug.LogError("输出类型错误！");
			return string.Empty;
		}
		
		return PlayerPrefs.GetString(configNames[(int)configType]);
	}

	/// <summary>
	/// Records the current SDK account and game server against the current character's avatar ID in
	/// the CharacterInfo map. It adds an entry only for an account key that is not yet present.
	/// </summary>
	public void UpdateLocalCharInfo () {
		int sdkTypeInt = (int)Singleton<SdkInterface>.Instance().Data.SdkType;
		string sdkUId = Singleton<SdkInterface>.Instance().Data.SdkUId;
		int gameServerId = Singleton<ConfigSystem>.Instance().GetInt(ConfigType.Account_GameServerID);
		// Without an SDK user ID no account key can be built, so nothing is stored.
		if (sdkUId.Length < 1) {
			return;
		}

		// For SDK type 2, user ID abc and server 7, the key is 2|abc|7.
		string actID = sdkTypeInt.ToString() +"|"+ sdkUId +"|"+ gameServerId.ToString();
		int avatarId = PlayerData.Instance().GetCharAvatarID();
		string avatarA = avatarId.ToString();

		string strOldCharInfo = Singleton<ConfigSystem>.Instance().GetCharInfo(ConfigType.CharacterInfo);
		Debug.LogWarning("strOldCharInfo = " + strOldCharInfo);
		Dictionary<string,string> dicCharInfo = new Dictionary<string, string>();
		// No stored map yet, so a new map is started holding just this account.
		if (strOldCharInfo == null || strOldCharInfo.Length < 1) {
			Debug.LogWarning("FishTest first time update charinfo");
			dicCharInfo.Add(actID, avatarA);
			SetCharInfo(ConfigType.CharacterInfo, dicCharInfo);
		}
		else {
			// The stored text must be a JSON object of string values for this parse to fill the
			// dictionary.
			dicCharInfo = JsonMapper.ToObject<Dictionary<string,string>>(strOldCharInfo);
			// An account already present keeps its first avatar ID; a later character on the same
			// account and server does not replace it.
			if (!dicCharInfo.ContainsKey(actID)) {
				Debug.LogWarning("FishTest insert new charinfo");
				dicCharInfo.Add(actID, avatarA);
				SetCharInfo(ConfigType.CharacterInfo, dicCharInfo);
			}
			Debug.LogWarning("FishTest has charinfo");
		}
	}
}
