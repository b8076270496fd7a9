using UnityEngine;

/// <summary>
/// An archer's shot: on its model's animation event, an arrow of its side's colour flies from the
/// archer to m_kArrowTarget.
/// </summary>
public class GongAnimEvent : MonoBehaviour
{
    public BattlefieldArrowPool.eArrowColor m_eClr;
    public Vector3 m_kArrowTarget;

    void Start()
    {
        MeshAnimation kAnim = GetComponent<MeshAnimation>();
        if (kAnim != null)
        {
            kAnim.m_kCallBack += OnAnimEvent;
        }
    }

    void OnAnimEvent(int nParam)
    {
        Game.Instance().GetBattlefield().GetArrowPoolScript().Shoot(transform.position, m_kArrowTarget, m_eClr);
    }
}
