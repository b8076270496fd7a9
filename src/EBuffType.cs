/// <summary>
/// Buff kinds numbered implicitly: none 0, positive 1, negative 2.
/// </summary>
public enum EBuffType
{
    BT_None,
    BT_Positive,
    BT_Negative,
}
