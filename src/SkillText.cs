/// <summary>
/// Skill text kinds numbered from 0; ST_COUNT, at 15, equals the number of members before it.
/// </summary>
public enum SKILLTEXT
{
    ST_NONE = 0,
    ST_QIANGHUA,
    ST_RUOHUA,
    ST_HUIFU,
    ST_HUOJI,
    ST_LUOLEI,
    ST_HAOLING,
    ST_QIANGHUA_SUPER,
    ST_DUJI,
    ST_JUYAN,
    ST_FENGZHEN,
    ST_XUANBING,
    ST_BINGJIANG,
    ST_YUANJUNJI,
    ST_TIANBIAN,
    ST_COUNT
}
