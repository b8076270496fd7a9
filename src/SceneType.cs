/// <summary>
/// 场景类型
/// </summary>
public enum SceneType
{
    /// <summary>
    /// ST_CITY is 0, the default of an unset SceneType. ST_NONE is 5, not 0.
    /// </summary>
    ST_CITY,
    ST_BATTLEFIELD,
    ST_OTHER,
    ST_Guild,
    ST_Guild_War,
    ST_NONE
}
