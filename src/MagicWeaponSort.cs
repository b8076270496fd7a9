using System.Collections.Generic;

/// <summary>
/// Orders weapons by quality, then enhance level (highest first unless asked lowest first), then guid.
/// </summary>
public class MagicWeaponSort
{
    private int m_nOrder = -1;

    public void Sort(List<MagicWeapon> kWeapons, bool bSmallInFront = false)
    {
        m_nOrder = bSmallInFront ? 1 : -1;
        kWeapons.Sort(Compare);
    }

    private int Compare(MagicWeapon a, MagicWeapon b)
    {
        if (a.GetQuality() != b.GetQuality())
        {
            return m_nOrder * a.GetQuality().CompareTo(b.GetQuality());
        }
        if (a.GetEnhanceLev() != b.GetEnhanceLev())
        {
            return m_nOrder * a.GetEnhanceLev().CompareTo(b.GetEnhanceLev());
        }
        return a.Guid.CompareTo(b.Guid);
    }
}
