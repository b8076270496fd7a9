/// <summary>Indexes of the limit values (PlayerData.GetIndexLimitValue) that the troops read.</summary>
public enum TROOP_DATA_INDEX
{
    TDI_MAX_NUM_TROOP = ELimitIntIndex.LII_TroopCount,
}
