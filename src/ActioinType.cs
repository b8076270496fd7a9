/// <summary>
/// 
/// 当前动作类型
/// 角色们预制
/// 
/// 这都是当前动画对应的动作系统
/// 
/// 例如：我的当前EA类型是 等待在这个贴图的时候 挂载在这个贴图GameObject上的Action就是当前的Action对象
/// 
/// 
/// </summary>
public enum ActioinType
{
    AT_NONE,
    AT_MOVE,
    AT_ATTACK,
    AT_SKILLCAST,
    AT_SKILLAFFECT,
    AT_DEAD,
    AT_CURE,
    AT_WIN,
    AT_PK_START,
    AT_PK_END,
    AT_PASSIVE_SKILL,
    AT_IDLE,
    /// <summary>
    /// AT_TIMEOUT is 12. Values follow declared order from AT_NONE = 0.
    /// </summary>
    AT_TIMEOUT,
};
