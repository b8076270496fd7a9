using System.Collections.Generic;

/// <summary>
/// Random names from CSVName: a surname and a given name, a woman's for an odd character type.
/// </summary>
public class SYSNameSystem : Singleton<SYSNameSystem>
{
    public string GetRandomName(int nType)
    {
        List<string> kSurnames = new List<string>();
        List<string> kNames = new List<string>();
        foreach (CSVName.Item kItem in CSVName.Instance().m_kItems.Values)
        {
            if (!string.IsNullOrEmpty(kItem.strSurname))
            {
                kSurnames.Add(kItem.strSurname);
            }
            string strName = nType % 2 == 1 ? kItem.strFemaleName : kItem.strManName;
            if (!string.IsNullOrEmpty(strName))
            {
                kNames.Add(strName);
            }
        }
        return Pick(kSurnames) + Pick(kNames);
    }

    static string Pick(List<string> kList)
    {
        return kList.Count > 0 ? kList[UnityEngine.Random.Range(0, kList.Count)] : string.Empty;
    }
}
