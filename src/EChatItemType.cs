/// <summary>
/// Chat item kinds: none 0, card 1, weapon 2.
/// </summary>
public enum EChatItemType
{
    ECIT_None,
    ECIT_Card,
    ECIT_Weapon,
}
