/************************************************************************/
/* E20(名将操作)                                                        */
/************************************************************************/
public enum ECardOperation
{
    /// <summary>
    /// 添加弟子
    /// </summary>
    CO_Add = 0,
    /// <summary>
    /// 删除弟子
    /// </summary>
    CO_Delete = 1,
    /// <summary>
    /// 强化弟子
    /// </summary>
    CO_Upgrade = 2,
    /// <summary>
    /// 弟子进阶
    /// </summary>
    CO_Advanced = 3,
    /// <summary>
    /// 弟子收集
    /// </summary>
    CO_Collect = 4,
    /// <summary>
    /// 升级宝石
    /// </summary>
    CO_StoneLevel = 5,
    /// <summary>
    /// 升级宝石星级
    /// </summary>
    CO_StoneStar = 6,
    /// <summary>
    /// 增加宝石孔
    /// </summary>
    CO_StoneCount = 7,
    /// <summary>
    /// 弟子升星
    /// </summary>
    CO_AdvStar = 8,
    /// <summary>
    /// 弟子合成
    /// </summary>
    CO_Compound = 9,
}
