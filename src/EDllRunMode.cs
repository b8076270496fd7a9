/// <summary>
/// 
/// 运行模式。
/// 
/// </summary>
public enum EDllRunMode
{
    /// <summary>
    /// 限制模式，效果是时间限制。
    /// </summary>
    RM_TIMELIMIT = 0x0001,

    /// <summary>
    /// 操作模式。
    /// </summary>
    RM_MANUAL = 0x0002,

    /// <summary>
    /// 自动模式。
    /// </summary>
    RM_AUTO = 0x0004,

    /// <summary>
    /// 回放模式。
    /// </summary>
    RM_REPLAY = 0x0008,

    /// <summary>
    /// 验证模式。
    /// </summary>
    RM_VERIFY = 0x0010,

    RM_DETERMINISTIC = 0x0020,

    RM_LIMIT_ROUND = 0x0040,
};
