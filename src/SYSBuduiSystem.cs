using System.Collections.Generic;
using sanguoprotocol;

/// <summary>
/// Keeps the troop plans that the server sends back, by plan index, with a change counter.
/// </summary>
public class SYSBuduiSystem : Singleton<SYSBuduiSystem>
{
    public static int m_nQueryPlan;
    private Dictionary<int, SCDataTroops> m_kPlanTroops = new Dictionary<int, SCDataTroops>();
    private int m_nDirty;

    public void OnSCPlanTroop()
    {
        m_kPlanTroops[m_nQueryPlan] = PlayerData.Instance().GetDataObject<SCDataTroops>(DataTypeIndex.DTI_PlanBudui);
        m_nDirty++;
    }

    public SCDataTroops GetTroopData(int nPlan)
    {
        SCDataTroops kTroops;
        m_kPlanTroops.TryGetValue(nPlan, out kTroops);
        return kTroops;
    }

    /// <summary>The move path of a tactic (CSVZhanfa.nPath), 0 when the tactic is unknown.</summary>
    public static int GetPathID(int nMiliType, int nZhanfa)
    {
        CSVZhanfa.Item kItem = CSVZhanfa.Instance().GetItem(nZhanfa);
        return kItem == null ? 0 : kItem.nPath;
    }

    public int GetDirty()
    {
        return m_nDirty;
    }
}
