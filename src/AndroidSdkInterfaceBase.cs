/*
 * Implements the SDK interface for Android by calling, by name, a Java method on the current Unity
 * activity for each operation. Typed helpers read back bool, int or string results. Operations
 * that need a signed-in user check Data.IsSdkLogined first and do nothing, or return false, when
 * it is not set. Calls that open an SDK screen set InSdkView before calling. Every HasDoSomething
 * and HasKlKakao query returns false here, and subclasses such as CnAndroidSdkInterface override
 * some of them. The matching action methods still forward to Java unconditionally.
 */
using UnityEngine;

public class AndroidSdkInterfaceBase<T> : SdkInterfaceBase<T>
    where T : class, new()
{
    public AndroidSdkInterfaceBase()
    {
    }

    /// <summary>
    /// Returns false without calling Java once IsSdkInited is set. Nothing here sets that flag, so
    /// true only means SdkInit was sent.
    /// </summary>
    public override bool InitSdk()
    {
        if (Data.IsSdkInited)
        {
            return false;
        }

        _CallSdkApi("SdkInit");
        return true;
    }

    /// <summary>
    /// Does nothing when not logged in. The game server id is mapped to the SDK's own id through
    /// CSVSdkServerList, keeping the game id when the table has no row. For example, server 12 with
    /// no row is sent as "12". The id crosses to Java as a string.
    /// </summary>
    public override void EnterGame(int serverId, string playerId, string playerName)
    {
        if (!Data.IsSdkLogined)
        {
            return;
        }

        CSVSdkServerList.Item data = CSVSdkServerList.Instance().GetItem(serverId);
        int sdkServerId = null == data ? serverId : data.sdkServerID;
        _CallSdkApi("SdkEnterGame", sdkServerId.ToString(), playerId, playerName);
    }

    /// <summary>
    /// Needs no login: sets InSdkView, opens the SDK login screen and always reports true.
    /// </summary>
    public override bool ShowLoginView()
    {
        InSdkView = true;
        _CallSdkApi("SdkLogin");
        return true;
    }

    /// <summary>
    /// Synchronous Java query; the result is whatever the activity method returns.
    /// </summary>
    public override bool HasPlayerCenterView()
    {
        return _CallSdkApiReturnBool("SdkHasPlayerCenter");
    }

    public override bool HasLogoutInPlayerCenterView()
    {
        return _CallSdkApiReturnBool("SdkHasLogoutInPlayerCenter");
    }

    /// <summary>
    /// Returns false without opening anything when not logged in; otherwise marks InSdkView and
    /// opens the player center.
    /// </summary>
    public override bool ShowPlayerCenterView()
    {
        if (!Data.IsSdkLogined)
        {
            return false;
        }

        InSdkView = true;
        _CallSdkApi("SdkShowPlayerCenter");
        return true;
    }

    /// <summary>
    /// Needs login, then sets InSdkView. Every branch below sends SdkOrderGoods with the same six
    /// arguments; only the order number changes by channel. Once the call is made, the method
    /// returns true.
    /// </summary>
    public override bool OrderGoods(string orderNumber,
                         double priceInPlatformCurrency,
                         string goodsId,
                         int goodsIndex,
                         string goodsName,
                         string playerId)
    {
        if (!Data.IsSdkLogined)
        {
            return false;
        }

        InSdkView = true;

        // The channel is read from the SdkInterface singleton's data, not from this instance's
        // Data.
        switch (Singleton<SdkInterface>.Instance().Data.ChannelType)
        {
            case SdkSource.SelteNor_Korea:
            case SdkSource.SelteNor_Korea_GooglePlay:
            case SdkSource.SelteNor_Korea_TSTORE:
            case SdkSource.SelteNor_Korea_KT:
            case SdkSource.SelteNor_Korea_Naver:
            case SdkSource.SelteNor_Japan_GooglePlay:
            case SdkSource.SelteNor_Japan_Amazon:
            case SdkSource.SelteNor_Japan_NoGooglePlus:
            case SdkSource.SelteNor_Thailand:
            case SdkSource.SelteNor_Thailand_GooglePlay:
            case SdkSource.SelteNor_Thailand_ThirdParty:
                {
                    // Korea, Japan and Thailand channels append "|" and the channel's enum value
                    // as an integer. For example, order "A1" on a channel of value 20 becomes
                    // "A1|20".
                    string newOrderNumber = orderNumber + "|" + (int)Singleton<SdkInterface>.Instance().Data.ChannelType;
                    _CallSdkApi("SdkOrderGoods", newOrderNumber, priceInPlatformCurrency, goodsId, goodsIndex, goodsName, playerId);
                    break;
                }
            case SdkSource.SelteNor_HMT_Gash:
                {
                    // Gash appends a fixed "_gash" suffix and carries no channel number.
                    string newOrderNumber = orderNumber + "_gash";
                    _CallSdkApi("SdkOrderGoods", newOrderNumber, priceInPlatformCurrency, goodsId, goodsIndex, goodsName, playerId);
                    break;
                }
            case SdkSource.SelteNor_Kakao_GooglePlay:
                {
                    // Kakao channels use the currently selected game server, not a parameter. They
                    // map it to its SDK id as EnterGame does, then prefix that id and a store tag
                    // to the order number, ending with "|" and the channel value.
                    int selectServerId = SYSServerSystem.Instance().GetSelectConnectInfo().m_iGameServerID;
                    CSVSdkServerList.Item data = CSVSdkServerList.Instance().GetItem(selectServerId);
                    int selectSdkServerId = null == data ? selectServerId : data.sdkServerID;
                    // For SDK server 7 this gives "7_google#seltenor#123|" followed by the channel
                    // number.
                    string newOrderNumber = selectSdkServerId.ToString() + "_google#seltenor#" + orderNumber + "|" + (int)Singleton<SdkInterface>.Instance().Data.ChannelType;
                    _CallSdkApi("SdkOrderGoods", newOrderNumber, priceInPlatformCurrency, goodsId, goodsIndex, goodsName, playerId);
                    break;
                }
            case SdkSource.SelteNor_Kakao_TSTORE:
                {
                    int selectServerId = SYSServerSystem.Instance().GetSelectConnectInfo().m_iGameServerID;
                    CSVSdkServerList.Item data = CSVSdkServerList.Instance().GetItem(selectServerId);
                    int selectSdkServerId = null == data ? selectServerId : data.sdkServerID;
                    // Same layout as the GooglePlay branch, with the "_tstore" tag.
                    string newOrderNumber = selectSdkServerId.ToString() + "_tstore#seltenor#" + orderNumber + "|" + (int)Singleton<SdkInterface>.Instance().Data.ChannelType;
                    _CallSdkApi("SdkOrderGoods", newOrderNumber, priceInPlatformCurrency, goodsId, goodsIndex, goodsName, playerId);
                    break;
                }
            case SdkSource.SelteNor_Kakao_KT:
                {
                    int selectServerId = SYSServerSystem.Instance().GetSelectConnectInfo().m_iGameServerID;
                    CSVSdkServerList.Item data = CSVSdkServerList.Instance().GetItem(selectServerId);
                    int selectSdkServerId = null == data ? selectServerId : data.sdkServerID;
                    // The KT, Naver and Kakao shop branches differ from the others only in their
                    // tags: "_olleh", "_nstore" and "_gshop".
                    string newOrderNumber = selectSdkServerId.ToString() + "_olleh#seltenor#" + orderNumber + "|" + (int)Singleton<SdkInterface>.Instance().Data.ChannelType;
                    _CallSdkApi("SdkOrderGoods", newOrderNumber, priceInPlatformCurrency, goodsId, goodsIndex, goodsName, playerId);
                    break;
                }
            case SdkSource.SelteNor_Kakao_Naver:
                {
                    int selectServerId = SYSServerSystem.Instance().GetSelectConnectInfo().m_iGameServerID;
                    CSVSdkServerList.Item data = CSVSdkServerList.Instance().GetItem(selectServerId);
                    int selectSdkServerId = null == data ? selectServerId : data.sdkServerID;
                    string newOrderNumber = selectSdkServerId.ToString() + "_nstore#seltenor#" + orderNumber + "|" + (int)Singleton<SdkInterface>.Instance().Data.ChannelType;
                    _CallSdkApi("SdkOrderGoods", newOrderNumber, priceInPlatformCurrency, goodsId, goodsIndex, goodsName, playerId);
                    break;
                }
            case SdkSource.SelteNor_Kakao_Kakao:
                {
                    int selectServerId = SYSServerSystem.Instance().GetSelectConnectInfo().m_iGameServerID;
                    CSVSdkServerList.Item data = CSVSdkServerList.Instance().GetItem(selectServerId);
                    int selectSdkServerId = null == data ? selectServerId : data.sdkServerID;
                    string newOrderNumber = selectSdkServerId.ToString() + "_gshop#seltenor#" + orderNumber + "|" + (int)Singleton<SdkInterface>.Instance().Data.ChannelType;
                    _CallSdkApi("SdkOrderGoods", newOrderNumber, priceInPlatformCurrency, goodsId, goodsIndex, goodsName, playerId);
                    break;
                }
            default:
                // Every other channel sends the order number unchanged.
                _CallSdkApi("SdkOrderGoods", orderNumber, priceInPlatformCurrency, goodsId, goodsIndex, goodsName, playerId);
                break;
        }

        return true;
    }

    /// <summary>
    /// Needs login. The int the Java call returns is discarded here.
    /// </summary>
    public override void RequestRemainingBalance()
    {
        if (!Data.IsSdkLogined)
        {
            return;
        }

        _CallSdkApiReturnInt("SdkRequestRemainingBalance");
    }

    public override bool HasForum()
    {
        return _CallSdkApiReturnBool("SdkHasForum");
    }

    /// <summary>
    /// No login check: marks InSdkView and opens the forum.
    /// </summary>
    public override void ShowForum()
    {
        InSdkView = true;
        _CallSdkApi("SdkShowForum");
    }

    /// <summary>
    /// Passed straight through as a Java boolean, with no login check.
    /// </summary>
    public override void ShowOrHideFloatingIcon(bool visible)
    {
        _CallSdkApi("SdkShowOrHideFloatingIcon", visible);
    }

    public override void PostResumeGame()
    {
        _CallSdkApi("SdkResumeGame");
    }

    /// <summary>
    /// Returns false without calling Java when not logged in. IsSdkLogined is not cleared here.
    /// </summary>
    public override bool Logout()
    {
        if (!Data.IsSdkLogined)
        {
            return false;
        }

        _CallSdkApi("SdkLogout");
        return true;
    }

    public override void PreExit()
    {
        _CallSdkApi("SdkExit");
    }

    /// <summary>
    /// Capability query for slot 1; false here, while CnAndroidSdkInterface reports forum
    /// availability instead.
    /// </summary>
    public override bool HasDoSomething1()
    {
        return false;
    }

    public override void DoSomething1()
    {
        _CallSdkApi("SdkDoSomething1");
    }

    public override bool HasDoSomething2()
    {
        return false;
    }

    public override void DoSomething2()
    {
        _CallSdkApi("SdkDoSomething2");
    }

    public override bool HasDoSomething3()
    {
        return false;
    }

    public override void DoSomething3()
    {
        _CallSdkApi("SdkDoSomething3");
    }

    public override bool HasDoSomething4()
    {
        return false;
    }

    public override void DoSomething4()
    {
        _CallSdkApi("SdkDoSomething4");
    }

    public override bool HasDoSomething5()
    {
        return false;
    }

    public override void DoSomething5()
    {
        _CallSdkApi("SdkDoSomething5");
    }

    /// <summary>
    /// Slot 6 has no matching capability query in this class.
    /// </summary>
    public override void DoSomething6()
    {
        _CallSdkApi("SdkDoSomething6");
    }

    /// <summary>
    /// Every Kakao query below returns false whatever its arguments. The paired action methods
    /// forward their arguments to the Java method of the same name, with no login or argument
    /// check.
    /// </summary>
    public override bool HasKlKakaoCheckUserState()
    {
        return false;
    }

    public override void KlKakaoCheckUserState()
    {
        _CallSdkApi("KlKakaoCheckUserState");
    }

    public override bool HasKlKakaoUnRegister()
    {
        return false;
    }

    public override void KlKakaoUnRegister()
    {
        _CallSdkApi("KlKakaoUnRegister");
    }

    public override bool HasKlKakaoRecoveryUserInfo()
    {
        return false;
    }

    public override void KlKakaoRecoveryUserInfo()
    {
        _CallSdkApi("KlKakaoRecoveryUserInfo");
    }

    public override bool HasKlKakaoGetFriends()
    {
        return false;
    }

    public override void KlKakaoGetFriends()
    {
        _CallSdkApi("KlKakaoGetFriends");
    }

    public override bool HasKlKakaoDoGiftRequestAction(string friendId, int actionTypeCode)
    {
        return false;
    }

    public override void KlKakaoDoGiftRequestAction(string friendId, int actionTypeCode)
    {
        _CallSdkApi("KlKakaoDoGiftRequestAction", friendId, actionTypeCode);
    }

    public override bool HasKlKakaoDoGiftResponseAction(string itemId, string playerId)
    {
        return false;
    }

    public override void KlKakaoDoGiftResponseAction(string itemId, string playerId)
    {
        _CallSdkApi("KlKakaoDoGiftResponseAction", itemId, playerId);
    }

    public override bool HasKlKakaoGetGiftActions()
    {
        return false;
    }

    public override void KlKakaoGetGiftActions()
    {
        _CallSdkApi("KlKakaoGetGiftActions");
    }

    public override bool HasKlKakaoInviteFriend(string friendId)
    {
        return false;
    }

    public override void KlKakaoInviteFriend(string friendId)
    {
        _CallSdkApi("KlKakaoInviteFriend", friendId);
    }

    public override bool HasKlKakaoGetUserInfo()
    {
        return false;
    }

    public override void KlKakaoGetUserInfo()
    {
        _CallSdkApi("KlKakaoGetUserInfo");
    }

    public override bool HasKlKakaoUpdateUserInfo(bool canBeSend, bool canBeAsk)
    {
        return false;
    }

    public override void KlKakaoUpdateUserInfo(bool canBeSend, bool canBeAsk)
    {
        _CallSdkApi("KlKakaoUpdateUserInfo", canBeSend, canBeAsk);
    }

    public override bool HasKlKakaoTryGame()
    {
        return false;
    }

    public override void KlKakaoTryGame()
    {
        _CallSdkApi("KlKakaoTryGame");
    }

    public override bool HasKlKakaoSendMessage(string friendId, string message, string tempId, byte[] picture, string boostKey, string boostValue)
    {
        return false;
    }

    /// <summary>
    /// A null picture is replaced by an empty byte array, so the Java method always receives an
    /// array in that position.
    /// </summary>
    public override void KlKakaoSendMessage(string friendId, string message, string tempId, byte[] picture, string boostKey, string boostValue)
    {
        if (null != picture)
        {
            _CallSdkApi("KlKakaoSendMessage", friendId, message, tempId, picture, boostKey, boostValue);
        }
        else
        {
            _CallSdkApi("KlKakaoSendMessage", friendId, message, tempId, new byte[] { }, boostKey, boostValue);
        }
    }

    /// <summary>
    /// Used by all calls that return nothing: logs the name, fetches the activity and invokes the
    /// named void method with args as its parameters. A name or argument list the activity does not
    /// declare fails only at runtime.
    /// </summary>
    protected void _CallSdkApi(string apiName, params object[] args)
    {
        Debug.Log("Calling Android method: " + apiName);
        AndroidJavaObject ajo = _GetCurrentAndroidJavaObject();
        ajo.Call(apiName, args);
    }

    /// <summary>
    /// Same as _CallSdkApi, but reads the Java method's boolean result.
    /// </summary>
    protected bool _CallSdkApiReturnBool(string apiName, params object[] args)
    {
        Debug.Log("Calling Android method: " + apiName);
        AndroidJavaObject ajo = _GetCurrentAndroidJavaObject();
        return ajo.Call<bool>(apiName, args);
    }

    protected int _CallSdkApiReturnInt(string apiName, params object[] args)
    {
        Debug.Log("Calling Android method: " + apiName);
        AndroidJavaObject ajo = _GetCurrentAndroidJavaObject();
        return ajo.Call<int>(apiName, args);
    }

    protected string _CallSdkApiReturnString(string apiName, params object[] args)
    {
        Debug.Log("Calling Android method: " + apiName);
        AndroidJavaObject ajo = _GetCurrentAndroidJavaObject();
        return ajo.Call<string>(apiName, args);
    }

    /// <summary>
    /// Resolves UnityPlayer.currentActivity on each call, so each call goes to whichever activity
    /// is current at that moment.
    /// </summary>
    protected AndroidJavaObject _GetCurrentAndroidJavaObject()
    {
        AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    }

    /// <summary>
    /// Dispatches by enum value; values not listed are ignored. Share-link reads args[0] to args[3]
    /// and invite reads args[0], so callers must pass at least that many or indexing throws.
    /// </summary>
    public override void CallSdkMethod(SdkExtensionMethod methodName, params object[] args)
    {
        if (methodName == SdkExtensionMethod.FacebookLogin)
        {
            _CallSdkApi("FacebookLogin");
        }
        else if (methodName == SdkExtensionMethod.FacebookLogout)
        {
            _CallSdkApi("FacebookLogout");
        }
        else if (methodName == SdkExtensionMethod.FacebookShareLink)
        {
            _CallSdkApi("FacebookShareLink", args[0], args[1], args[2], args[3]);
        }
        else if (methodName == SdkExtensionMethod.FacebookAppInviteFriends)
        {
            _CallSdkApi("FacebookAppInviteFriends", args[0]);
        }
        else if (methodName == SdkExtensionMethod.GooglePlusLogin)
        {
            _CallSdkApi("GooglePlusLogin");
        }
        else if (methodName == SdkExtensionMethod.GooglePlusLogout)
        {
            _CallSdkApi("GooglePlusLogout");
        }
    }

    /// <summary>
    /// Returns false for any method other than the three status queries.
    /// </summary>
    public override bool CallSdkMethodReturnBool(SdkExtensionMethod methodName, params object[] args)
    {
        if (methodName == SdkExtensionMethod.SNSIsFacebookLogined)
        {
            return _CallSdkApiReturnBool("SNSIsFacebookLogined");
        }
        else if (methodName == SdkExtensionMethod.SNSIsGooglePlusLogined)
        {
            return _CallSdkApiReturnBool("SNSIsGooglePlusLogined");
        }
        else if (methodName == SdkExtensionMethod.SNSIsFacebookFriendInitved)
        {
            return _CallSdkApiReturnBool("SNSIsFacebookFriendInitved");
        }

        return false;
    }
}
