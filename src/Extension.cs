/// <summary>
/// The values rise with quality from 0 to 4. NotSupport is 0, the default of an unset field.
/// </summary>
internal enum QualityLevel
{
    NotSupport = 0,
    Low = 1,   // 机型暂时不支持反射
    Medium = 2,
    High = 3,
    Max = 4
}

public enum RegionLanguage
{
    SimpleChinese = 0,   //简体中文
    TraditionalChinese,  //繁体中文
    Japanese,            //日语
    Korean,              //韩语
    Thailand,            //泰国语
    English,
    //特定语言枚举类型值
    CAH_America,         // 美语
}
