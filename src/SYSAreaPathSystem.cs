using UnityEngine;

/// <summary>
/// The hero's route across town maps: the map and NPC it goes to, and where it leaves a map.
/// </summary>
public class SYSAreaPathSystem : Singleton<SYSAreaPathSystem>
{
    public int m_kGotoDestMapID;
    public int m_iGotoDestNpcId;

    /// <summary>
    /// Where the hero leaves map nFromMapID for nToMapID: the map's portal, or the origin when the
    /// scene has none.
    /// </summary>
    public Vector3 GetEnterPos(int nFromMapID, int nToMapID)
    {
        Vector3 kPos = Vector3.zero;
        if (nFromMapID != nToMapID)
        {
            CityHelper.GetNpcPosition(CSVNpcInfo.RoleType.Equipment, ref kPos);
        }
        return kPos;
    }
}
