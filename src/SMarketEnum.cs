/// <summary>
/// 市场商品类别
/// </summary>
public enum ESMarketCommodityType
{
    //request commondity
    ESMCT_All = -1,  //所有的全部请求下来
    /// <summary>
    /// ESMCT_All = -1 makes ESMCT_Zhanjia 0 and ESMCT_Count 2.
    /// </summary>
    ESMCT_Zhanjia ,  //战甲
    ESMCT_Jinjia ,   //金甲
    ESMCT_Count,
}


public enum ESMarketCostType
{
    /// <summary>
    /// ESMCT_Gold starts at 1, so this ESMCT_Count is 3.
    /// </summary>
    ESMCT_Gold = 1,  //金钱
    ESMCT_Diamond,  //钻石
    ESMCT_Count,
}




public enum ESMarketErrorType
{
    ESMET_None,
    ESMET_CommodityFull,
    ESMET_TimeError,
    ESMET_TypeError,
    ESMET_Over,
}

//每个界面记录的数据
public enum ESMarketDataType 
{
    ESMDT_Card,
    ESMDT_CardSoul,
    ESMDT_Junling,
    ESMDT_Weapon,
    ESMDT_WeaponMaterial,

}
