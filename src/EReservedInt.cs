/// <summary>
/// Indexes of the player's reserved int values (PlayerData.GetReservedInt32Value).
/// </summary>
public enum EReservedInt
{
    EReservedInt_Zhanli = EReservedData32Type.RDT32_Zhanli_Max,
}
