/// <summary>
/// 
/// 用于表示角色的模式
/// 主要用于表示回放
/// </summary>
public enum EControlMode
{
    /// <summary>
    /// 控制
    /// </summary>
    CM_CONTRL,

    /// <summary>
    /// 自动
    /// </summary>
    CM_AUTO,

    /// <summary>
    /// 录制
    /// </summary>
    CM_RECORD,
}
