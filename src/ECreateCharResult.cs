public enum ECreateCharResult
{
    /// <summary>
    /// CCR_OK is 0, so a default result reads as success.
    /// </summary>
    CCR_OK, // 创建成功
    CCR_NameAlreadyExisted, // 玩家名字重复
}
