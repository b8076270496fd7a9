/// <summary>Indexes of the player's reserved int values (ReservedDataAsset.Int32Data).</summary>
public enum EReservedInt32ValueIndex
{
    EPD_Combat_Force = 0,
}
