/// <summary>
/// Passes the one weapon of a guid.
/// </summary>
public class MagicWeaponGuidFilter : IMagicWeaponFilter
{
    private int m_nGuid;

    public MagicWeaponGuidFilter(int nGuid)
    {
        m_nGuid = nGuid;
    }

    public bool Filter(MagicWeapon weapon)
    {
        return weapon.Guid == m_nGuid;
    }
}
