/*
 * Base type for guide overlays; the guide manager calls Show after loading one.
 */
using UnityEngine;

public class UIGuideBase : MonoBehaviour
{
    protected GameObject m_kParent;
    public virtual void Show(GameObject kParent)
    {
        Debug.LogWarning("It should not call the function in base ");
    }
}
