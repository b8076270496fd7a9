/*------------侧边导航菜单listNav枚举  方便便利使用-------------------*/
public enum EBtnClickCount
{
    EBCC_ActivityBtnCount,
    EBCC_MailBtnCount,
    EBCC_ChatBtnCount,
    EBCC_ArenaBtnCount,
    EBCC_ResBtnCount,
    EBCC_ChallengeBtnCount,
    EBCC_HeroBtnCount,
    EBCC_UpgradeBtnCount,
    EBCC_FriendBtnCount,
    EBCC_GuildBtnCount,
    EBCC_NavBtnCount,
    /// <summary>
    /// EBCC_Count is 11, since the eleven members above run implicitly from 0 to 10.
    /// </summary>
    EBCC_Count,
};
