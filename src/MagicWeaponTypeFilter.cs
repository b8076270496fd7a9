/// <summary>
/// Passes the weapons of the types a card can wear (CSVCard.arrWeaponType).
/// </summary>
public class MagicWeaponTypeFilter : IMagicWeaponFilter
{
    private int[] m_kTypes;

    public MagicWeaponTypeFilter(int[] kTypes)
    {
        m_kTypes = kTypes;
    }

    public bool Filter(MagicWeapon weapon)
    {
        return System.Array.IndexOf(m_kTypes, weapon.GetWeaponType()) >= 0;
    }
}
