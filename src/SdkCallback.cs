/*
 * Receives SDK results as strings, with one public handler per SDK event, each taking a single
 * string. Most handlers first pass the string to _ParseJsonData, which returns an integer code, a
 * msg and a data object, and treat code 0 as success. Handlers then do one or more of these: write
 * login, session and channel state into Singleton<SdkInterface>.Instance().Data, broadcast a
 * MessageHelper message, or hand the payload to a SYSFriendSystemKK responder. Eleven handlers end
 * by passing the code and msg to DealErrorMsg, whatever the result.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class SdkCallback : MonoBehaviour
{
	/// 收到alert界面的返回信息
	/// <param name="msg">Message.</param>
	public void OnAlertDialogReturn(string msg)
	{
		Debug.Log(string.Format("SdkCallback - OnAlertDialogReturn: msg={0}", msg));

		// Unlike the other handlers, the message here is a bare integer string rather than JSON;
		// int.Parse throws a FormatException on any other text, and Platform.ShowAlertCallback is
		// then not reached.
		Platform.ShowAlertCallback(int.Parse(msg));
	}

    /// 收到获取音乐和音效开启状态的返回信息
    /// <summary>
    /// Raises the sdk is music enabled result event.
    /// </summary>
    /// <param name="json">Json.</param>
    public void OnSdkIsMusicEnabledResult(string json)
    {
        Debug.Log(string.Format("SdkCallback - OnSdkIsMusicEnabledResult: {0}", json));

        // 解析返回信息
        int code;
        string msg;
        JsonData retData;
        _ParseJsonData(json, out code, out msg, out retData);

        string ButtonAtlas01Name = "SwitchButton01_Atlas";
        string ButtonAtlas02Name = "SwitchButton02_Atlas";
        bool bMusicEx;
        UISprite component = new UISprite();
        UILabel component2 = new UILabel();

        // 获取当前音效开启状态
        if (code == 0)
        {
            // "false"表示关闭，其余表示开启。
            if (msg == "false")
            {
                bMusicEx = false;
            }
            else
            {
                bMusicEx = true;
            }

            // The state is stored under the sound-effect switch and then read back with a default
            // of true, so the sprite, label and volume below follow the stored value rather than
            // bMusicEx directly.
            Singleton<ConfigSystem>.Instance().SetBool(ConfigSystem.ConfigType.Effect_SoundSwitch, bMusicEx);
            bool bEffect = Singleton<ConfigSystem>.Instance().GetBool(ConfigSystem.ConfigType.Effect_SoundSwitch, true);
            
            component.spriteName = ((!bEffect) ? ButtonAtlas02Name : ButtonAtlas01Name);
            component2.text = ((!bEffect) ? ConstString.Close : ConstString.Open);
            // AudioListener.volume is Unity's global listener volume, so 0 silences every audio
            // source, music included, not only effects.
            AudioListener.volume = ((!bEffect) ? 0f : 1f);
        }
        else
        {
            // On a non-zero code the stored switch, sprite, label and volume are all left as they
            // were.
            Debug.LogError("sdk ismusicenable failed!");
        }
    }

	/// 收到初始化SDK的返回信息
	/// <summary>
	/// Raises the sdk init result event.
	/// </summary>
	/// <param name="json">Json.</param>
	public void OnSdkInitResult(string json)
	{
		Debug.Log(string.Format("SdkCallback - OnSdkInitResult: {0}", json));

		// 解析返回信息
		int code;
		string msg;
		JsonData retData;
		_ParseJsonData(json, out code, out msg, out retData);

		Debug.Log(string.Format("SdkCallback - OnSdkInitResult: code={0}, msg={1}", code, msg));

		// 设置SDK初始化成功
		if (code == 0)
		{
			Debug.Log("Init SDK succeeded.");

			// Only a zero code marks the SDK as initialised; a failed init does not touch
			// IsSdkInited.
			Singleton<SdkInterface>.Instance().Data.IsSdkInited = true;

			// A8渠道，需要获取apk更新地址
			if (Singleton<SdkInterface>.Instance().Data.SdkType == SdkSource.Android_A8)
			{
                // For this SDK type the msg string is itself JSON, so it is parsed a third time.
                // This check uses SdkType, while the login handler branches on ChannelType. A
                // reply without a string "apkurl" makes the lookup or cast throw before the URL is
                // stored.
                JsonData jd = LitJson.JsonMapper.ToObject(msg);
                string apkUrl = (string)jd["apkurl"];

                Debug.Log("apkurl " + apkUrl);

                Singleton<SdkInterface>.Instance().Data.InstallationDownloadUrl = apkUrl;
			}
		}
		else
		{
			Debug.LogError("Init SDK failed!");
		}

        // DealErrorMsg receives the code on success and failure alike, so it sees every init
        // result.
        Singleton<SYSFriendSystemKK>.Instance().DealErrorMsg(code, msg);
	}

    /// 收到SDK登录的返回信息
	/// <summary>
	/// Raises the sdk login result event.
	/// </summary>
	/// <param name="json">Json.</param>
	public void OnSdkLoginResult(string json)
	{
		Debug.Log("SdkCallback - OnSdkLoginResult");

		// 解析返回信息
		int code;
		string msg;
		JsonData retData;
		_ParseJsonData(json, out code, out msg, out retData);

		Debug.Log(string.Format("SdkCallback - OnSdkLoginResult: code={0}, msg={1}", code, msg));
        // retData is indexed only after the code is checked, so a failed login reply need not
        // carry a data object or "uid" key.
        if (code == 0)
            Debug.Log(string.Format("SdkCallback - OnSdkLoginResult: uid={0}", (string)retData["uid"]));

		// 检查登录状态
		switch (code)
		{
			// 登录成功
			case 0:
                // SetSdkInitState is set true here on login success and false in OnSdkLogout, so
                // it follows the login state rather than OnSdkInitResult.
                SYSInfoSystem.SetSdkInitState(true);

				Debug.Log("SDK login succeded.");

                // A successful reply must carry "uid" and "sid" strings. They are read and cast
                // before any Data field changes, so a malformed reply throws before IsSdkLogined
                // is set.
                string uid = (string)retData["uid"];
                string sid = (string)retData["sid"];

				Debug.Log(string.Format("SdkCallback - OnSdkLoginResult: uid={0}", (string)retData["uid"]));

				// All Data fields are written before MN_SDKLoginSuccess is broadcast below, so
				// listeners of that message can read the new uid and session id.
				Singleton<SdkInterface>.Instance().Data.IsSdkLogined = true;
				Singleton<SdkInterface>.Instance().Data.SdkUId = uid;
				Singleton<SdkInterface>.Instance().Data.SdkSessionId = sid;


				// 海外渠道，需要获取额外信息
				switch (Singleton<SdkInterface>.Instance().Data.ChannelType)
				{
					// Only the channels listed here read "klUname", "Ipv4" and "isNewUser" from
					// the reply. Other channels, including the HMT variants other than
					// SelteNor_HMT, get the fixed placeholder values in the default branch.
					case SdkSource.SelteNor_Kakao_GooglePlay:
					case SdkSource.SelteNor_Kakao_TSTORE:
					case SdkSource.SelteNor_Kakao_KT:
					case SdkSource.SelteNor_Kakao_Naver:
					case SdkSource.SelteNor_Kakao_Kakao:
					case SdkSource.SelteNor_Korea_GooglePlay:
					case SdkSource.SelteNor_Korea_TSTORE:
					case SdkSource.SelteNor_Korea_KT:
					case SdkSource.SelteNor_Korea_Naver:
					case SdkSource.SelteNor_Japan_GooglePlay:
					case SdkSource.SelteNor_Japan_Amazon:
					case SdkSource.SelteNor_Japan_NoGooglePlus:
					case SdkSource.SelteNor_Thailand_GooglePlay:
					case SdkSource.SelteNor_Thailand_ThirdParty:
					case SdkSource.SelteNor_HMT:
					case SdkSource.SelteNor_Korea:
					case SdkSource.SelteNor_Japan:
					case SdkSource.SelteNor_Thailand:
					case SdkSource.SelteNor_English:
					case SdkSource.SelteNor_English_GooglePlay:
						string sdkuname = (string)retData["klUname"];
						string sdkipv4 = (string)retData["Ipv4"];
						string sdkIsNewUser = (string)retData["isNewUser"];

						// An empty Ipv4 string falls back to the same loopback address the default
						// branch uses, so SdkIpv4 is not empty after a successful login on these
						// channels.
						if (string.IsNullOrEmpty(sdkipv4))
						{
							sdkipv4 = "127.0.0.1";
						}

						Singleton<SdkInterface>.Instance().Data.SdkUname = sdkuname;
						Singleton<SdkInterface>.Instance().Data.SdkIpv4 = sdkipv4;
						Singleton<SdkInterface>.Instance().Data.SdkIsNewUser = sdkIsNewUser;
						break;
					default:
						Singleton<SdkInterface>.Instance().Data.SdkUname = "unknown";
						Singleton<SdkInterface>.Instance().Data.SdkIpv4 = "127.0.0.1";
						Singleton<SdkInterface>.Instance().Data.SdkIsNewUser = "unknown";
						break;
				}

                Debug.Log("Broadcast message");
				MessageHelper.Broadcast(MessageName.MN_SDKLoginSuccess);
				break;
			// 返回
			case 1:
				// Code 1 means the user left the login UI. No state changes, though DealErrorMsg
				// below still receives the code.
				Debug.Log("Exit SDK login UI, back to game UI.");
				break;
			// 登录失败
			default:
				// Any other code logs an error and leaves the previous login state in Data
				// untouched.
				Debug.LogError("SDK login failed!");
				break;
		}

        Singleton<SYSFriendSystemKK>.Instance().DealErrorMsg(code, msg);
	}
	/// <summary>
	/// Handles the result of a Facebook invite. Ids the player already has on record are dropped,
	/// the rest are passed to SYSInfoSystem, and a success or failure notice is queued.
	/// </summary>
	public void onFacebookInvitedResult(string json)
	{
		Debug.Log(string.Format("SdkCallback - onFacebookInvitedResult: {0}", json));
		// 解析返回信息
		int code;
		string msg;
		JsonData retData;
		_ParseJsonData(json, out code, out msg, out retData);
		
		Debug.Log(string.Format("SdkCallback - onFacebookInvitedResult: code={0}, msg={1}", code, msg));

		if(code == 0)
		{
			List<string> ret = new List<string>();
			var friendList = SYSInfoSystem.Instance().GetFacebookInviteInfo().m_strInviteId;

			string InviteCount = (string)retData["facebookId"];
			// facebookId holds '|'-separated ids. Worked example: "a|b|c" with "b" already in
			// friendList gives ret = [a, c] and the success notice. If every id is already listed,
			// ret is empty and the failure notice is shown, yet SetFacebookSelectId and
			// SendSelectList still run.
			string[] arrInviteId = InviteCount.Split('|');
			
			bool showMessage = false;
			foreach(var item in arrInviteId)
			{
				// Only friendList is checked, so an id repeated within the reply is added to ret
				// once per occurrence. An empty facebookId splits into one empty id.
				if(friendList.Contains(item))
				{
					continue;
				}
				else
				{
					ret.Add(item);
					showMessage = true;
				}
			}
			SYSInfoSystem.Instance().SetFacebookSelectId(ret);
			Debug.Log("Initve Friend Success!");
			if(showMessage)
				SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_FacebookInviteSuccess);
			else
				SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_FacebookInviteFail);
			SYSInfoSystem.Instance().SendSelectList();
		}
		else
		{
			Debug.Log("Initve Friend Fail");
			SYSInfoSystem.Instance().AddUIMessageNotice(ConstString.UI_FacebookInviteFail);
		}
	}
	/// 收到SDK展示玩家中心的返回信息
	/// <summary>
	/// Raises the sdk player center shown event.
	/// </summary>
	/// <param name="json">Json.</param>
	public void OnSdkPlayerCenterShown(string json)
	{
		// 解析返回信息
		int code;
		string msg;
		JsonData retData;
		_ParseJsonData(json, out code, out msg, out retData);

		Debug.Log(string.Format("SdkCallback - OnSdkPlayerCenterShown: code={0}, msg={1}", code, msg));

		// 检查展示状态
		switch (code)
		{
			// The result is only logged; no state is kept for the player center.
			case 0:
				Debug.Log("Show SDK player center succeeded.");
				break;
			default:
				Debug.LogError("Show SDK player center failed!");
				break;
		}
	}

	/// 收到SDK下单的返回信息
	/// <summary>
	/// Raises the sdk order result event.
	/// </summary>
	/// <param name="json">Json.</param>
	public void OnSdkOrderResult(string json)
	{
		// 解析返回信息
		int code;
		string msg;
		JsonData retData;
		_ParseJsonData(json, out code, out msg, out retData);

		Debug.Log(string.Format("SdkCallback - OnSdkOrderResult: code={0}, msg={1}", code, msg));

		// 检查下单状态
		switch (code)
		{
			case 0:
				Debug.Log("SDK order succeeded.");
				// Only on success is msg handed to PostOrder; a failed order is only logged.
				Singleton<SdkInterface>.Instance().PostOrder(msg);
				break;
			default:
				Debug.LogError("SDK order failed!");
				break;
		}
	}

	/// 收到SDK获取玩家账户余额的返回信息
	/// <summary>
	/// Raises the sdk get remaining balance event.
	/// </summary>
	/// <param name="json">Json.</param>
	public void OnSdkGetRemainingBalance(string json)
	{
		// 解析返回信息
		int code;
		string msg;
		JsonData retData;
		_ParseJsonData(json, out code, out msg, out retData);

		Debug.Log(string.Format("SdkCallback - OnSdkGetRemainingBalance: code={0}, msg={1}", code, msg));

		// 检查获取账户余额状态
		switch (code)
		{
			case 0:
				// The balance is only logged, never stored. Any non-zero code is reported as the
				// SDK not supporting balances.
				float balance = (long)retData["balance"];
				Debug.Log("Remaining balance is " + balance);
				break;
			default:
				Debug.Log("SDK doesn't support remaining balance!");
				break;
		}
	}

	/// 收到SDK登出的返回信息
	/// <summary>
	/// Raises the sdk logout event.
	/// </summary>
	/// <param name="json">Json.</param>
	public void OnSdkLogout(string json)
	{
		// 解析返回信息
		int code;
        string msg;
		JsonData retData;
		_ParseJsonData(json, out code, out msg, out retData);

		Debug.Log(string.Format("SdkCallback - OnSdkLogout: code={0}, msg={1}", code, msg));

		// 检查登出状态
		switch (code)
		{
			case 0:
                // Logout undoes the login fields set in OnSdkLoginResult, but IsSdkInited,
                // SdkUname, SdkIpv4 and SdkIsNewUser keep their values.
                SYSInfoSystem.SetSdkInitState(false);
				Debug.Log("SDK logout succeded.");

				Singleton<SdkInterface>.Instance().Data.IsSdkLogined = false;
				Singleton<SdkInterface>.Instance().Data.SdkUId = string.Empty;
				Singleton<SdkInterface>.Instance().Data.SdkSessionId = string.Empty;
                Singleton<SYSTaskSystem>.Instance().isFirstCheck = true;
                // State is cleared and PostLogout called before MN_SDKLogoutSuccess is broadcast,
                // so listeners see an already logged-out Data.
                Singleton<SdkInterface>.Instance().PostLogout();

				MessageHelper.Broadcast(MessageName.MN_SDKLogoutSuccess);
				break;
			default:
				Debug.LogError("SDK logout failed!");
				break;
		}
        Singleton<SYSFriendSystemKK>.Instance().DealErrorMsg(code, msg);
	}

	/// 收到SDK查询用户状态返回信息
	/// <summary>
	/// Raises the sdk check user state result event.
	/// </summary>
	/// <param name="json">Json.</param>
	public void OnSdkCheckUserStateResult(string json)
	{
		// 解析返回信息
		int code;
        string msg;
		JsonData retData;
		_ParseJsonData(json, out code, out msg, out retData);

        Debug.Log(json);
		Debug.Log(string.Format("SdkCallback - OnSdkCheckUserStateResult: code={0}, msg={1}", code, msg));
		// The code is stored whatever its value, success or failure, and is also passed on to
		// DealErrorMsg.
		Singleton<SdkInterface>.Instance().Data.StatusCode = code;
        Singleton<SYSFriendSystemKK>.Instance().DealErrorMsg(code, msg);
	}

	/// 收到注销的返回信息
	/// <summary>
	/// Raises the sdk un register event.
	/// </summary>
	/// <param name="json">Json.</param>
	public void OnSdkUnRegister(string json)
	{
		// 解析返回信息
		int code;
        string msg;
		JsonData retData;
		_ParseJsonData(json, out code, out msg, out retData);

		Debug.Log(string.Format("SdkCallback - OnSdkUnRegister: code={0}, msg={1}", code, msg));

        // Unregister and recovery results go to their own SYSFriendSystemKK responders before the
        // log switch. These two handlers do not call DealErrorMsg.
        Singleton<SYSFriendSystemKK>.Instance().OnRespondUnregister(code, msg);
        // 检查注销状态
		switch (code)
		{
			case 0:
				Debug.Log("SDK unRegister succeeded.");
				break;
			default:
				Debug.LogError("SDK unRegister failed!");
				break;
		}
	}

	/// 收到转移的返回信息
	/// <summary>
	/// Raises the sdk recovery user info event.
	/// </summary>
	/// <param name="json">Json.</param>
	public void OnSdkRecoveryUserInfo(string json)
	{
		// 解析返回信息

		int code;
        string msg;
		JsonData retData;
		_ParseJsonData(json, out code, out msg, out retData);

		Debug.Log(string.Format("SdkCallback - OnSdkRecoveryUserInfo: code={0}, msg={1}", code, msg));
        
        // As with unregister, the responder gets the raw code and msg whether or not the recovery
        // succeeded.
        Singleton<SYSFriendSystemKK>.Instance().OnRespondRecovery(code, msg);

        // 检查转移状态
		switch (code)
		{
			case 0:
				Debug.Log("SDK recovery succeeded.");
				break;
			default:
				Debug.LogError("SDK recovery failed!");
				break;
		}
	}

	/// 收到获取好友信息的返回信息
	/// <summary>
	/// Raises the sdk get friends event.
	/// </summary>
	/// <param name="json">Json.</param>
	public void OnSdkGetFriends(string json)
	{
		// The raw reply is logged in pieces of at most 200 characters before parsing. Worked
		// example: a 450-character reply logs characters 0–199, then 200–399, then Substring(400),
		// which is the last 50.
		for (int i = 0; i < json.Length; i += 200)
		{
			if (i + 200 < json.Length)
			{
				Debug.Log(json.Substring(i, 200));
			}
			else
			{
				Debug.Log(json.Substring(i));
			}
		}

		// 解析返回信息
		int code;
        string msg;
		JsonData retData;
		_ParseJsonData(json, out code, out msg, out retData);

		Debug.Log(string.Format("SdkCallback - OnSdkGetFriends: code={0}, msg={1}", code, msg));

		// 检查获取好友状态
		switch (code)
		{
			case 0:
                // A successful reply must contain all four keys. The lookups run before
                // UpdateFriends, so a missing one throws and no friend data is passed on.
                JsonData appFData = retData["appfriends"];
                JsonData friendData = retData["friends"];
                JsonData giftRankInfoData = retData["giftRankInfo"];
                JsonData activeInfoData = retData["activityInfo"];

                Singleton<SYSFriendSystemKK>.Instance().UpdateFriends(friendData, appFData, giftRankInfoData, activeInfoData);

				Debug.Log("SDK get friends succeded.");
			break;
			default:
                Debug.LogError("SDK get friends failed!");
				break;
		}


        Singleton<SYSFriendSystemKK>.Instance().DealErrorMsg(code, msg);
	}

	/// 收到赠送领取体力的返回信息
	/// <summary>
	/// Raises the sdk request event.
	/// </summary>
	/// <param name="json">Json.</param>
	public void OnSdkDoGiftRequestAction(string json)
	{
		// 解析返回信息
		int code;
        string msg;
		JsonData retData;
		_ParseJsonData(json, out code, out msg, out retData);

		Debug.Log(string.Format("SdkCallback - OnSdkDoGiftRequestAction: code={0}, msg={1}", code, msg));
		Debug.Log("OnSdkDoGiftRequestAction:" + json);
        
        // friendId and actionTypeCode are read before the code is checked, so failed replies must
        // carry them too. actionTypeCode is cast to int and must be an integer JSON value.
        Singleton<SYSFriendSystemKK>.Instance().OnRespondRequestGift((string)retData["friendId"],(int)retData["actionTypeCode"], code, msg);

        // 检查赠送和领取体力状态
		switch (code)
		{
			case 0:
                Debug.Log("SDK request succeeded.");
				break;
			// Code 2 is a second success case, logged as an ask; SYSFriendSystemKK already
			// received it above.
			case 2:
				Debug.Log("SDK ask succeeded.");
				break;
			default:
				Debug.LogError("SDK request failed!");
				break;
		}
        Singleton<SYSFriendSystemKK>.Instance().DealErrorMsg(code, msg);
	}

	/// 收到请求领取体力的返回信息
	/// <summary>
	/// Raises the sdk request event.
	/// </summary>
	/// <param name="json">Json.</param>
	public void OnSdkDoGiftResponseAction(string json)
	{
		// 解析返回信息
		int code;
        string msg;
		JsonData retData;
		_ParseJsonData(json, out code, out msg, out retData);
        
		Debug.Log(string.Format("SdkCallback - OnSdkDoGiftResponseAction: code={0}, msg={1}", code, msg));
		Debug.Log("OnSdkDoGiftResponseAction:" + json);

		// playerId arrives as a JSON string and is converted with Convert.ToInt32, which throws a
		// FormatException on non-numeric text. As in the request handler, both fields are read
		// before the code is checked.
		Singleton<SYSFriendSystemKK>.Instance().OnRespondGetGift((string)retData["itemId"],System.Convert.ToInt32((string)retData["playerId"]), code, msg);

		// 检查赠送和领取体力状态
		switch (code)
		{
			case 0:
				Debug.Log("SDK response succeeded.");
				break;
			default:
				Debug.LogError("SDK response failed!");
				break;
		}
        Singleton<SYSFriendSystemKK>.Instance().DealErrorMsg(code, msg);
	}

	/// 收到获取体力消息的返回信息
	/// <summary>
	/// Raises the sdk get gift actions event.
	/// </summary>
	/// <param name="json">Json.</param>
	public void OnSdkGetGiftActions(string json)
	{
		for (int i = 0; i < json.Length; i += 200)
		{
			if (i + 200 < json.Length)
			{
				Debug.Log(json.Substring(i, 200));
			}
			else
			{
				Debug.Log(json.Substring(i));
			}
		}

		// 解析返回信息
		int code;
        string msg;
		JsonData retData;
		_ParseJsonData(json, out code, out msg, out retData);

		Debug.Log(string.Format("SdkCallback - OnSdkGetGiftActions: code={0}, msg={1}", code, msg));

		// 检查获取礼物状态
		switch (code)
		{
			case 0:
				Debug.Log("SDK get gifts succeded.");
				// The gift list sits under a "data" key inside the already unwrapped data object,
				// one level deeper than code and msg.
				Singleton<SYSFriendSystemKK>.Instance().UpdateGifts(retData["data"]);
				break;
			default:
				Debug.LogError("SDK get gifts failed!");
				break;
		}

        Singleton<SYSFriendSystemKK>.Instance().DealErrorMsg(code, msg);
	}

	/// 收到邀请好友的返回信息
	/// <summary>
	/// Raises the sdk invite friend event.
	/// </summary>
	/// <param name="json">Json.</param>
	public void OnSdkInviteFriend(string json)
	{
		// 解析返回信息
		int code;
        string msg;
		JsonData retData;
		_ParseJsonData(json, out code, out msg, out retData);
		Debug.Log("OnSdkInviteFriend:" + json);

		Debug.Log(string.Format("SdkCallback - OnSdkInviteFriend: code={0}, msg={1}", code, msg));

        // friendId is read whatever the code, so an invite reply without it throws before the
        // responder or DealErrorMsg is reached.
        Singleton<SYSFriendSystemKK>.Instance().OnRespondInviteFriend((string)retData["friendId"], code, msg);

		// 检查邀请状态
		switch (code)
		{
			case 0:
				Debug.Log("SDK invite friend succeeded.");
				break;
			default:
				Debug.LogError("SDK invite friend failed!");
				break;
		}

        Singleton<SYSFriendSystemKK>.Instance().DealErrorMsg(code, msg);
	}

	/// 收到获取好友个人信息的返回信息
	/// <summary>
	/// Raises the sdk get user info event.
	/// </summary>
	/// <param name="json">Json.</param>
	public void OnSdkGetUserInfo(string json)
	{
		for (int i = 0; i < json.Length; i += 200)
		{
			if (i + 200 < json.Length)
			{
				Debug.Log(json.Substring(i, 200));
			}
			else
			{
				Debug.Log(json.Substring(i));
			}
		}

		// 解析返回信息
		int code;
        string msg;
		JsonData retData;
		_ParseJsonData(json, out code, out msg, out retData);

		Debug.Log(string.Format("SdkCallback - OnSdkGetUserInfo: code={0}, msg={1}", code, msg));

		// 检查获取好友个人信息状态
		switch (code)
		{
			case 0:
				Debug.Log("SDK get userinfo succeded.");
                // As with gifts, the user info is the nested "data" object of the unwrapped reply.
                Singleton<SYSFriendSystemKK>.Instance().UpdateUserInfo(retData["data"]);
				break;
			default:
				Debug.LogError("SDK get userinfo failed!");
				break;
		}

        Singleton<SYSFriendSystemKK>.Instance().DealErrorMsg(code, msg);
	}

	/// 收到发送消息的返回信息
	/// <summary>
	/// Raises the sdk send message event.
	/// </summary>
	/// <param name="json">Json.</param>
	public void OnSdkSendMessage(string json)
	{
		// 解析返回信息
		int code;
        string msg;
		JsonData retData;
		_ParseJsonData(json, out code, out msg, out retData);
        
		Debug.Log(string.Format("SdkCallback - OnSdkSendMessage: code={0}, msg={1}", code, msg));
		Debug.Log("OnSdkSendMessage:" + json);
        // The responder gets every result; the switch below only logs.
        Singleton<SYSFriendSystemKK>.Instance().OnRespondMessage(code, msg);

		// 检查发送信息状态
		switch (code)
		{
			case 0:
				Debug.Log("SDK send message succeeded.");
				break;
			default:
				Debug.LogError("SDK send message failed!");
				break;
		}
        Singleton<SYSFriendSystemKK>.Instance().DealErrorMsg(code, msg);
	}

    public void OnSdkExit(string json)
    { 
        // When the SDK has its own exit flow, the game quits only if that flow returns code 0, so
        // any other code keeps it running. Without such a flow it quits at once and the json is
        // not parsed.
        if (Singleton<SdkInterface>.Instance().SdkHasExit())
        {
            // 解析返回信息
            int code;
            string msg;
            JsonData retData;
            _ParseJsonData(json, out code, out msg, out retData);
            
            Debug.Log(string.Format("SdkCallback - OnSdkExit: code={0}, msg={1}", code, msg));
            
            if (code == 0)
            {
                Application.Quit();
            }
        }
        else
        {
            Application.Quit();
        }
    }

    // 解析JSON数据
    private void _ParseJsonData(string json, out int code, out string msg, out JsonData data)
	{
		// Every reply is JSON nested twice: the outer object holds an integer "code" and a "data"
		// field whose string value is itself JSON, which is parsed again. Worked example:
		// {"code":0,"data":"{\"msg\":\"ok\",\"uid\":\"7\"}"} gives code 0, msg "ok" and a data
		// object whose "uid" is "7". The explicit casts need "code" to be a JSON integer and
		// "data" and "msg" to be strings. When the inner parse yields null, msg becomes empty.
		JsonData wrap = LitJson.JsonMapper.ToObject(json);

		// 获取返回状态
		code = (int)wrap["code"];
		
		// 解析返回数据
		data = LitJson.JsonMapper.ToObject((string)wrap["data"]);

		// 如果返回信息为空
        msg = data == null ? string.Empty : (string)data["msg"];
	}

}
