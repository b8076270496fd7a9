public enum EClientLogType
{
    ECLT_NetwordState,          //网络状态
    ECLT_DownLoadActivity,       //正在下载的活动
    ECLT_HasDownActivitySuccessed, //已经下载成功的活动

    ECLT_BrokenReason,          //网游中间断开的原因
    ECLT_ClickBtnCount,         //最大化各按钮的点击数量

    ECLT_ErrorLog,              //项目运行中的error
    ECLT_LoadingTime,           //打包的时候使用

    ECLT_DownLoad,              //下载资源的时候使用的网络状态

    ECLT_BattleVerify,          //快速模式客户端战斗模拟
    ECLT_SdkOrderLog,          //记录Sdk的订单
    /// <summary>
    /// ECLT_Count is 10, and the members above it run 0 to 9.
    /// </summary>
    ECLT_Count,
}
