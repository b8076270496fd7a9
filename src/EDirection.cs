/// <summary>
/// 方向枚举
/// </summary>
public enum EDirection
{
    /// <summary>
    /// 无方向
    /// </summary>
    None = 1,
    /// <summary>
    /// 前
    /// </summary>
    Forward = 2,
    /// <summary>
    /// 后
    /// </summary>
    Backward = 4,
    /// <summary>
    /// 上
    /// </summary>
    Up = 8,
    /// <summary>
    /// 下
    /// </summary>
    Down = 16,
    /// <summary>
    /// 左
    /// </summary>
    Left = 32,
    /// <summary>
    /// 右
    /// </summary>
    Right = 64,
}
