/*
 * Attaches one badge per UI object, keyed by that object in a static dictionary, and forwards a
 * flag or a count to the badge's UIPrompt. The first call for an object loads the prompt prefab,
 * parents it to the object and offsets it by a third of the collider size on x and y. Later calls
 * reuse the stored badge, so its position is set only once. The object must carry a BoxCollider.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Attention: for the UIPrompt must be place behind the UIButton child, if not, UIButton child can not receive the OnClick Event
/// </summary>
public class UIPromptManager
{

    static Dictionary<GameObject, GameObject> m_dictPrompt = new Dictionary<GameObject, GameObject>();

    public static void BindPrompt(GameObject go, bool bShow)
    {
        GameObject goPrompt;
        if (false == m_dictPrompt.ContainsKey(go))
        {
            goPrompt = ResourceMgr.LoadUIResources("UI/UI_Prompt_Prefab");

			UIManager.AddChild(go, goPrompt);
			
			m_dictPrompt.Add(go, goPrompt);

            Vector3 localPos = Vector3.zero;
            Vector3 goSize = go.GetComponent<BoxCollider>().size;
            // Example: a 90x60 collider places the badge at (30, 20, -5).
            localPos.x = goSize.x / 3;
            localPos.y = goSize.y / 3;
            localPos.z = -5;

            goPrompt.transform.localPosition = localPos;//not under Button's child ,Or Button-Child can't be selected
        }
        else
        {
            if (false == m_dictPrompt.TryGetValue(go, out goPrompt))
            {
                return;
            }
        }
        UIPrompt kPrompt = goPrompt.GetComponent<UIPrompt>();
        // A prefab without a UIPrompt still leaves its dictionary entry in place, so later calls
        // for the same object also return here.
        if (null == kPrompt)
        {
            return;
        }
        kPrompt.SetData(bShow);
    }

    /// <summary>
    /// Uses the same lookup and placement as the flag overload, then ends in the count form of
    /// SetData.
    /// </summary>
    public static void BindPrompt(GameObject go, int nCount)
    {
        GameObject goPrompt;
        if (false == m_dictPrompt.ContainsKey(go))
        {
            goPrompt = ResourceMgr.LoadUIResources("UI/UI_Prompt_Prefab");

			UIManager.AddChild(go, goPrompt);
			
			m_dictPrompt.Add(go, goPrompt);

            Vector3 localPos = Vector3.zero;
            Vector3 goSize = go.GetComponent<BoxCollider>().size;
            localPos.x = goSize.x / 3;
            localPos.y = goSize.y / 3;
            localPos.z = -5;

            goPrompt.transform.localPosition = localPos;//not under Button's child ,Or Button-Child can't be selected
        }
        else
        {
            if (false == m_dictPrompt.TryGetValue(go, out goPrompt))
            {
                return;
            }
        }
        var kPrompt = goPrompt.GetComponent<UIPrompt>();
        if (null == kPrompt)
        {
            return;
        }
        kPrompt.SetData(nCount);
    }
}
