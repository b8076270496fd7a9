/// <summary>
/// Values are implicit, so inserting a member renumbers every later one. Count stays last and is
/// 25.
/// </summary>
public enum DataBaseEventType
{
    StartGame,          //开始游戏
    ServerListStart,    //serverlist开始
    ServerListEnd,      //serverlist结束
    UTF8Start,          //utf8开始
    UTF8UpdateStart,    //utf8开始下载
    UTF8End,            //utf8结束
    
    UABInfoStart,       //开始获取uab文件
    UABInfoEnd,         //结束获取uab文件

    SDKStart,           //开始sdk验证
    SDKEnd,             //结束sdk验证(包括成功和失败)

    EssentialStart,     //开始获取Essential文件
    EssentialState,     //修改当前Essential的下载状态
    EssentialEnd,       //结束获取Essential文件

    CSVStart,           //开始获取ccsv文件
    CSVEnd,             //结束获取ccsv文件

    LoginEvent,        //这个在版署的时候可以获取到,登录的时候,定mark点,当前进度
    ServiceEvent,      //主界面,和服务器连接点的mark点


    ActivityEvent,     //活动的点,正在游戏的任意界面都存在,翻到最后,一轮后轮空:从登录记录游戏开始,做一个统计,活动点 

    QuitGame,          //退出游戏

    FirstEnterGame,    //第一次进去描绘界面的时候的时间点打印.

    XuZhangComplete,   //序章播放完的 mark点
    CreateRoleComplete, //第一次创建角色会打印该mark点，第二次以后不会

    PurchaseStart,      //SDKClient.EBI_CreateChargeRequest开始
    PurchaseEnd,        //SDKClient.ECM_ChargeResult_OverSea结束

    LoginSucess,        //登录验证成功

    Count,
}

//添加这个框架的目的就是为了统计游戏过程中产生的异常，目前就两个出现什么问题
public enum DataBaseException
{
    /// <summary>
    /// Count is 4, the number of failure kinds above it.
    /// </summary>
    ServerListFailed,   //ServerList失败
    UTF8Failed,         //UTF8失败
    EssentialFailed,    //Essential失败
    CSVFailed,          //CSV失败
    Count,
}


//游戏的记录，由于这里出现大量有条理的描述，所以定义成一个个字母
public enum DataBaseLogType
{
    /// <summary>
    /// Each letter stands for its log kind only through these comments. Inserting a letter shifts
    /// the later values, and Count is 12.
    /// </summary>
    A,              //替换Essential的时候，先记录原Essetial中的全部文件
    B,              //替换Essential的时候，记录删除了那些文件

    C,              //替换Essential的时候，记录新增了那些文件
    D,              //替换Essential的时候，记录新的文件的版本

    E,              //" updateutf8 utf8 state"; utf8下载的状态
    F,

    G,              //Update.cs与账号系统跳转SDK发现是旧客户端弹出
    H,              //Error.cs判定服务器是否开启
    
    I,              //ServerlistManager中http下载的返回

    J,              //versionlist文件中， 包含各个文件版本信息
    K,              //CSV文件异常,csv文件中缺失必须的文件

    L,              //非主干依赖文件是否已经下载到了本地

    Count,
}
