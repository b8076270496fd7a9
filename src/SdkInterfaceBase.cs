/*
 * Provides default behaviour for a platform SDK layer, with one singleton per derived type T.
 * Every member is virtual, and most defaults return false, -1 or an empty string, or do nothing,
 * so a derived class overrides only what its channel supports. Capabilities come as HasX queries
 * next to X actions. Data is never assigned here; a derived class must set it before Version,
 * InitSdk, IsLogined or HasVideoRecorder are used, because each of them dereferences it.
 */
using UnityEngine;
using System;
using System.Collections;

public class SdkInterfaceBase<T> : Singleton<T>
    where T : class, new()
{
    /// <summary>
    /// Reads through Data, so it throws while Data is null.
    /// </summary>
    public string Version { get { return Data.Version; } }
    public SdkDataBase Data { get; protected set; }
    /// <summary>
    /// Only InitSdk writes it in this class.
    /// </summary>
    public bool InSdkView { get; set; }

    /// <summary>
    /// 初始化Sdk api
    /// </summary>
    /// <returns>return true if succeed</returns>
    public virtual bool InitSdk()
    {
        // The base setup cannot fail: it clears InSdkView, flags Data as inited and returns true.
        InSdkView = false;
        Data.IsSdkInited = true;
        return true;
    }

    /// <summary>
    /// 判断是否有登入逻辑
    /// </summary>
    public virtual bool HasLogin()
    {
        // Defaults to true, although ShowLoginView shows nothing and returns false here.
        return true;
    }

    /// <summary>
    /// 判断用户是否已经登录过SDK
    /// </summary>
    public virtual bool IsLogined()
    {
        // Reflects whatever the derived class recorded in Data.IsSdkLogined.
        return Data.IsSdkLogined;
    }

    /// <summary>
    /// 显示登入界面
    /// </summary>
    public virtual bool ShowLoginView()
    {
        return false;
    }

    /// <summary>
    /// 判断有没有个人中心
    /// </summary>
    public virtual bool HasPlayerCenterView()
    {
        // Defaults to true, while ShowPlayerCenterView returns false until it is overridden.
        return true;
    }

    /// <summary>
    /// 判断个人中心有没有登出
    /// </summary>
    public virtual bool HasLogoutInPlayerCenterView()
    {
        return false;
    }

    /// <summary>
    /// 显示个人中心界面
    /// </summary>
    public virtual bool ShowPlayerCenterView()
    {
        return false;
    }

    /// <summary>
    /// 进入游戏处理
    /// </summary>
    public virtual void EnterGame(int serverId, string playerId, string playerName)
    {
    }

    /// <summary>
    /// 在SDK中做订单处理
    /// </summary>
    public virtual bool OrderGoods(string orderNumber, double priceInPlatformCurrency, string goodsId, int goodsIndex, string goodsName, string playerId)
    {
        //do nothing
        return false;
    }

    public virtual void PostOrder(string orderNumber)
    {
        //do nothing
    }

    public virtual void RequestRemainingBalance()
    {
        //do nothing
    }

    public virtual bool HasForum()
    {
        return false;
    }

    public virtual void ShowForum()
    {

    }

    public virtual void ShowOrHideFloatingIcon(bool visible)
    {
        //do nothing
    }

    public virtual void PostResumeGame()
    {
        //do nothing
    }

    public virtual bool Logout()
    {
        //do nothing
        return false;
    }

    public virtual void PostLogout()
    {
        // Does nothing on the start scene; otherwise it stops the scene music, disconnects and
        // then loads the start scene.
        if (Game.Instance().GetCurScene() != ELevel.LVL_Start)
        {
            AudioPlayer.Instance().Stop(AUDIO_TYPE.AT_SCENE_BGM);
            Game.Instance().Disconnect();
            Game.Instance().LoadScene(ELevel.LVL_Start, true, true, 0);
        }
    }

    public virtual bool SdkHasExit()
    {
        return false;
    }

    public virtual void PreExit()
    {
    }

    public virtual void InstallNewGame()
    {
        // Only logs an error when the channel opts out of the default dialog; it still opens the
        // link and quits.
        if (!ShouldUseDefaultUpgradingDialog())
        {
            Debug.LogError("The Channel should not call InstallNewGame function, but it called");
        }
        
        // Reads the URL from the SdkInterface singleton rather than this instance's Data, so every
        // T uses the same URL.
        if (!string.IsNullOrEmpty(Singleton<SdkInterface>.Instance().Data.InstallationDownloadUrl))
        {
            Application.OpenURL(Singleton<SdkInterface>.Instance().Data.InstallationDownloadUrl);
            Debug.Log(Singleton<SdkInterface>.Instance().Data.InstallationDownloadUrl);
        }
        else
        {
            Debug.LogError("use our own mechnism of upgrading, however, the downloadUrl is null or empty");
        }

        // Quits whether or not a URL was opened.
        Application.Quit();
    }

    public virtual bool ShouldUseDefaultUpgradingDialog()
    {
        // The true default lets InstallNewGame run without its error log.
        return true;
    }

    /// <summary>
    /// Six numbered HasDoSomething/DoSomething pairs are generic slots; by default each query
    /// returns false and each action does nothing.
    /// </summary>
    public virtual bool HasDoSomething1()
    {
        return false;
    }

    public virtual void DoSomething1()
    {
        //do nothing
    }

    public virtual bool HasDoSomething2()
    {
        return false;
    }

    public virtual void DoSomething2()
    {
        //do nothing
    }

    public virtual bool HasDoSomething3()
    {
        return false;
    }

    public virtual void DoSomething3()
    {
        //do nothing
    }

    public virtual bool HasDoSomething4()
    {
        return false;
    }

    public virtual void DoSomething4()
    {
        //do nothing
    }

    public virtual bool HasDoSomething5()
    {
        return false;
    }

    public virtual void DoSomething5()
    {
        //do nothing
    }

    public virtual bool HasDoSomething6()
    {
        return false;
    }

    public virtual void DoSomething6()
    {
        //do nothing
    }

    public virtual bool HasVideoRecorder()
    {
        // Comes from Data rather than a fixed default.
        return Data.HasVideoRecorder;
    }

    public virtual void ShowAipaiToolbar()
    {
        // Calls RecNow directly, enabling the toolbar before showing it; HideAipaiToolbar disables
        // it before hiding it.
        RecNow.EnableToolbar();
        RecNow.ShowToolbar();
    }

    public virtual void HideAipaiToolbar()
    {
        RecNow.DisableToolbar();
        RecNow.HideToolbar();
    }

    /// <summary>
    /// kl services
    /// </summary>
    public virtual bool HasKlKakaoCheckUserState()
    {
        // Each Kl query returns false by default; the arguments of those that take them are
        // ignored.
        return false;
    }

    public virtual void KlKakaoCheckUserState()
    {
    }

    public virtual bool HasKlKakaoUnRegister()
    {
        return false;
    }

    public virtual void KlKakaoUnRegister()
    {
    }

    public virtual bool HasKlKakaoRecoveryUserInfo()
    {
        return false;
    }

    public virtual void KlKakaoRecoveryUserInfo()
    {
    }

    public virtual bool HasKlKakaoGetFriends()
    {
        return false;
    }

    public virtual void KlKakaoGetFriends()
    {
    }

    public virtual bool HasKlKakaoDoGiftRequestAction(string friendId, int actionTypeCode)
    {
        return false;
    }

    public virtual void KlKakaoDoGiftRequestAction(string friendId, int actionTypeCode)
    {
    }

    public virtual bool HasKlKakaoDoGiftResponseAction(string itemId, string playerId)
    {
        return false;
    }

    public virtual void KlKakaoDoGiftResponseAction(string itemId, string playerId)
    {
    }

    public virtual bool HasKlKakaoGetGiftActions()
    {
        return false;
    }

    public virtual void KlKakaoGetGiftActions()
    {
    }

    public virtual bool HasKlKakaoInviteFriend(string friendId)
    {
        return false;
    }

    public virtual void KlKakaoInviteFriend(string friendId)
    {
    }

    public virtual bool HasKlKakaoGetUserInfo()
    {
        return false;
    }

    public virtual void KlKakaoGetUserInfo()
    {
    }

    public virtual bool HasKlKakaoUpdateUserInfo(bool canBeSend, bool canBeAsk)
    {
        return false;
    }

    public virtual void KlKakaoUpdateUserInfo(bool canBeSend, bool canBeAsk)
    {
    }

    public virtual bool HasKlKakaoTryGame()
    {
        return false;
    }

    public virtual void KlKakaoTryGame()
    {
    }

    public virtual bool HasKlKakaoSendMessage(string friendId, string message, string tempId, byte[] picture, string boostKey, string boostValue)
    {
        return false;
    }

    public virtual void KlKakaoSendMessage(string friendId, string message, string tempId, byte[] picture, string boostKey, string boostValue)
    {
    }

    /// <summary>
    /// OBB
    /// </summary>
    public virtual bool HasObb()
    {
        // Defaults to no OBB.
        return false;
    }

    /// <summary>
    /// Generic calls keyed by SdkExtensionMethod; the defaults yield no result: nothing, false, -1
    /// or an empty string.
    /// </summary>
    public virtual void CallSdkMethod(SdkExtensionMethod methodName, params object[] args)
    {
    }

    public virtual bool CallSdkMethodReturnBool(SdkExtensionMethod methodName, params object[] args)
    {
        return false;
    }

    public virtual int CallSdkMethodReturnInt(SdkExtensionMethod methodName, params object[] args)
    {
        return -1;
    }

    public virtual string CallSdkMethodReturnString(SdkExtensionMethod methodName, params object[] args)
    {
        return string.Empty;
    }

    public virtual void CallSdkMethodFacebookGameInvite()
    {
    }

    /// <summary>
    /// Returns -1, the same default as CallSdkMethodReturnInt.
    /// </summary>
    public virtual int CallSdkMethodReturnFacebookIdInt()
    {
        return -1;
    }

    /// <summary>
    /// Leaves outHello unchanged by default.
    /// </summary>
    public virtual void CallSdkMethodFacebookGameInviteResult(System.Text.StringBuilder outHello)
    {
    }

    public virtual void CallSdkMethodLogout()
    {
    }

    /// <summary>
    /// add for receive bonus
    /// </summary>
    public virtual IEnumerator ApplyAward()
    {
        // Finishes after one frame, so a caller yielding on it resumes on the next frame.
        yield return null;
    }
}
