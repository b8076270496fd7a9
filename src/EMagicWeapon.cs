/// <summary>
/// 法宝位置
/// </summary>
public enum EMWPlace
{
    MWP_First,
    MWP_Second,
    MWP_Third,
    /// <summary>
    /// MWP_Count is 3, the number of weapon places above it.
    /// </summary>
    MWP_Count,
}

/// <summary>
/// 法宝升级的类型
/// </summary>
public enum EMWLevelUpType
{
    /// <summary>
    /// 消耗金钱
    /// </summary>
    MWLUT_Money,
    /// <summary>
    /// 消耗钻石
    /// </summary>
    MWLUT_Diamond,
    MWLUT_Count,
}

/// <summary>
/// 法宝充卡可充材料的ID(应从服务器下载)
/// </summary>
public class MagicWeaponMaterialChargeID
{
    /// <summary>
    /// Fixed material IDs, one per weapon slot, for the plain charge and for the money charge.
    /// </summary>
    public const int MW1Charge = 22007;
    public const int MW2Charge = 22008;
    public const int MW3Charge = 22009;
    public const int MW1ChargeMoney = 22010;
    public const int MW2ChargeMoney = 22101;
    public const int MW3ChargeMoney = 22102;
};

public enum EMagicWeaponModel
{
    CharacterBonus = 0,
    CoupleBonus,
    EMW_Count,
};

public enum MagicWeaponType
{
    MW_Fire = 0,
    MW_Lighting,
    MW_Ice,
    /// <summary>
    /// MW_Total is 3, after the three single types, and MW_TypeCount is 4, counting MW_Total too.
    /// </summary>
    MW_Total,
    MW_TypeCount,
};
