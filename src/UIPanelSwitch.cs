using UnityEngine;

/// <summary>Turns the colliders under a panel on or off, so it takes no clicks while it opens or closes.</summary>
public class UIPanelSwitch : MonoBehaviour
{
    public void SetCollider(bool bEnable)
    {
        foreach (Collider c in GetComponentsInChildren<Collider>(true))
        {
            c.enabled = bEnable;
        }
    }
}
