/// <summary>
/// Orders cards by an ability; with a commander, by what each card gives as that commander's retinue
/// (its ability plus the cooperation bonus).
/// </summary>
public class CardAbilityComparer : CardKeyComparer
{
    public enum ABILITY_SORT_TYPE
    {
        ZST_BIG_IN_FRONT
    }

    public CardAbilityComparer(ECardAbility eAbility, ABILITY_SORT_TYPE eType, int nCommanderGuid = SYSCardSystem.INVALID_GUID)
        : base(eType == ABILITY_SORT_TYPE.ZST_BIG_IN_FRONT, n => Ability(n, eAbility, nCommanderGuid))
    {
    }

    private static int Ability(int nGuid, ECardAbility eAbility, int nCommanderGuid)
    {
        int nValue;
        Singleton<SYSCardSystem>.Instance().GetCardAbility(nGuid, null, eAbility, out nValue, null, 0);
        if (nCommanderGuid != SYSCardSystem.INVALID_GUID)
        {
            nValue += (int)Singleton<SYSCardSystem>.Instance().GetCoopBonusByGuid(nCommanderGuid, nGuid, eAbility);
        }
        return nValue;
    }
}
