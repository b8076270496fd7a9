using UnityEngine;

/// <summary>
/// The town scene's NPCs (placed in the scene in the editor): each CSVNPC row of the current map
/// as a tagged, tappable object at its place, known to CityHelper while the scene lasts.
/// </summary>
public class CityNpcs : MonoBehaviour
{
    void Awake()
    {
        int nMapID = (int)Game.Instance().GetCurScene();
        foreach (CSVNPC.Item kItem in CSVNPC.Instance().m_kItems.Values)
        {
            if (kItem.iMapID != nMapID)
            {
                continue;
            }
            GameObject kGo = new GameObject(CityHelper.GetNpcKey(kItem.id));
            kGo.transform.parent = transform;
            kGo.transform.position = new Vector3(kItem.fX, kItem.fY, kItem.fZ);
            kGo.tag = "NPC";
            kGo.layer = 12;
            kGo.AddComponent<BoxCollider>();
            kGo.AddComponent<CP_ConversationNpc>().m_nNpcId = kItem.id;
        }
        CityHelper.InitialiseNpc();
    }

    void OnDestroy()
    {
        CityHelper.DeinitialiseNpc();
    }
}
