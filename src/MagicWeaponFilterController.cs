using System.Collections.Generic;

/// <summary>
/// Runs weapon filters in the order added: a kept filter keeps the weapons it passes, another removes them.
/// </summary>
public class MagicWeaponFilterController
{
    private List<KeyValuePair<IMagicWeaponFilter, bool>> m_kFilters = new List<KeyValuePair<IMagicWeaponFilter, bool>>();

    public void AddFilter(IMagicWeaponFilter kFilter, bool bKeep)
    {
        m_kFilters.Add(new KeyValuePair<IMagicWeaponFilter, bool>(kFilter, bKeep));
    }

    public void Run(List<MagicWeapon> kWeapons)
    {
        foreach (KeyValuePair<IMagicWeaponFilter, bool> k in m_kFilters)
        {
            kWeapons.RemoveAll(w => k.Key.Filter(w) != k.Value);
        }
    }
}
