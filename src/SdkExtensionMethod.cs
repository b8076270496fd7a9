/// <summary>
/// Identifies SDK extension operations by integer codes. Values 1 to 32 are written out directly,
/// and from HasTestin on each member is defined as the previous member plus one, so the chain gives
/// 33 through 51.
/// </summary>
public enum SdkExtensionMethod
{
	FlGamePayStatistics = 1,

	// testin ext method
	Testin_Included = 2,

	Testin_InitCrashHelper = 3,

	// play.counter sdk
	HasGoogleService = 4,
	IsGoogleServiceAvailable = 5,
	DisplayAchievement = 6,
	UnlockAchievement = 7,
    /// <summary>
    /// Listed here but valued 52, just past the chained run that ends at GooglePlusLogout = 51.
    /// </summary>
    IsGameCenterLogined = 52,

    SdkInheritInput = 8, // 继承input系统

    SdkInheritSet = 9, //继承

    SdkCustomEvent1 = 10, //活动流程统计接口
    SdkCustomEvent2 = 11,  

    SdkCustomEvent3 = 12, //新手引导关卡统计接口
    SdkCustomEvent4 = 13,
    SdkCustomEvent5 = 14,

    SdkCustomEvent6 = 15,

    //facebook ext
    HasFacebook = 16,
    FacebookPublishFeed = 17,
    FacebookSendRequest = 18,

    //Kakao
    KlKakaoCheckUserState=19,
    KlKakaoUnRegister=20,
    KlKakaoRecoveryUserInfo=21,
    KlKakaoGetFriends=22,
    KlKakaoDoGiftRequestAction=23,
    KlKakaoDoGiftResponseAction=24,
    KlKakaoGetGiftActions=25,
    KlKakaoInviteFriend=26,
    KlKakaoGetUserInfo=27,
    KlKakaoUpdateUserInfo=28,
    KlKakaoTryGame=29,
    KlKakaoSendMessage=30,
    InitAppStorePayment=31,
    SdkOnDestroy = 32,
    /// <summary>
    /// HasTestin is 33, and the chain ends at GooglePlusLogout = 51; one more link would be 52 and
    /// would share IsGameCenterLogined's value, which C# accepts without error.
    /// </summary>
    HasTestin = SdkOnDestroy + 1,
    TestinInit = HasTestin + 1,
    HideNavigationbar = TestinInit + 1,
    ShowNavigationbar = HideNavigationbar + 1,
    SNSBindFacebook = ShowNavigationbar + 1,
    SNSBindGooleplus = SNSBindFacebook + 1,
    SNSIsGooglePlusLogined = SNSBindGooleplus + 1,
    SNSIsFacebookLogined = SNSIsGooglePlusLogined + 1,
    SNSIsFacebookFriendInitved = SNSIsFacebookLogined + 1,
    FacebookLogin = SNSIsFacebookFriendInitved + 1,
    FacebookLogout = FacebookLogin + 1,
    FacebookShareLink = FacebookLogout + 1,
    FacebookAppInviteFriends = FacebookShareLink + 1,
    SdkFacebookGameInviteFriends = FacebookAppInviteFriends + 1,
    SdkGetFacebookIdLength = SdkFacebookGameInviteFriends + 1,
    SdkFacebookGameInviteResult = SdkGetFacebookIdLength + 1,
    SdkLogout = SdkFacebookGameInviteResult + 1,
    GooglePlusLogin = SdkLogout + 1,
    GooglePlusLogout = GooglePlusLogin + 1,
}
