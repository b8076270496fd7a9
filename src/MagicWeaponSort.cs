using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Orders weapons by quality, then enhance level (highest first unless asked lowest first), then guid.
/// </summary>
public class MagicWeaponSort
{
    public void Sort(List<MagicWeapon> kWeapons, bool bSmallInFront = false)
    {
        int n = bSmallInFront ? 1 : -1;
        List<MagicWeapon> kSorted = kWeapons.OrderBy(w => n * w.GetQuality()).ThenBy(w => n * w.GetEnhanceLev()).ThenBy(w => w.Guid).ToList();
        kWeapons.Clear();
        kWeapons.AddRange(kSorted);
    }
}
