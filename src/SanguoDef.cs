/// <summary>Battle constants and helpers: global warrior IDs are side * 5 + index (red 0-4, blue 5-9, neutral 10-14).</summary>
public static class SanguoDef
{
    public const int INVALID_CHARID = -1;
    public const int INVALID_CARD_GUID = 0;
    public const int MAX_SOLDIRE_QIBING = 16;
    public const int MAX_SOLDIRE_QIANGBING = 20;
    public const int MAX_SOLDIRE_GONGBING = 20;
    public static float ms_fMinAttackDist = 1.5f;

    public static ESide GetSide(int nGlobalID)
    {
        return (ESide)(nGlobalID / 5);
    }

    public static ESide GetOppositeSide(ESide eSide)
    {
        return eSide == ESide.SIDE_Red ? ESide.SIDE_Blue : ESide.SIDE_Red;
    }

    public static bool HasBit(int nValue, ESkillTypeBit eBit)
    {
        return (nValue & (int)eBit) != 0;
    }

    public static bool canTouch()
    {
#if UNITY_ANDROID || UNITY_IPHONE
        return true;
#else
        return false;
#endif
    }
}
