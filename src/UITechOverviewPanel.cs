/*
 * Creates one UITechOverviewItem card per troop type from the m_kItem template at a fixed
 * position, and sets each card's type before activating it so its first refresh uses that type.
 */
using UnityEngine;

public class UITechOverviewPanel : MonoBehaviour {
    public GameObject m_kItem;

    /// <summary>
    /// Holds one position per card, so SOLDIER_COUNT must not exceed these three entries.
    /// </summary>
    private static Vector3[] ItemPos = new Vector3[]
    {
        new Vector3(248, 481, -25), new Vector3(553, 481, -25), new Vector3(858, 481, -25)
    };

	// Use this for initialization
	void Start () {
	    for(int i = 0; i < SoldierTechDef.SOLDIER_COUNT; ++ i)
        {
            GameObject kItem = NGUITools.AddChild(gameObject, m_kItem);
            kItem.transform.localPosition = new Vector3(ItemPos[i].x, ItemPos[i].y, ItemPos[i].z);
            kItem.GetComponent<UITechOverviewItem>().SetMilitype((EMiliType)i);
            kItem.SetActive(true);
        }
	}
}
