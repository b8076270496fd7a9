using UnityEngine;

/// <summary>
/// A unit's flat shadow quad: attached under the feet (town characters) or laid on the corners
/// that the unit gives each frame (battle units); hidden with the unit.
/// </summary>
public class FakeShadow : MonoBehaviour
{
    public ShadowPool.SHADOWTYPE m_eShadowType = ShadowPool.SHADOWTYPE.ST_CORNERS;

    EMiliType m_eMiliType;
    Vector3[] m_kCorners = new Vector3[4];
    bool m_bHidden;

    public void SetMiliType(EMiliType eMiliType)
    {
        m_eMiliType = eMiliType;
    }

    public void SetPositions(Vector3 A, Vector3 B, Vector3 C, Vector3 D)
    {
        m_kCorners[0] = A;
        m_kCorners[1] = B;
        m_kCorners[2] = C;
        m_kCorners[3] = D;
        m_bHidden = false;
    }

    public void HideShadow()
    {
        m_bHidden = true;
    }

    void LateUpdate()
    {
        if (m_eShadowType == ShadowPool.SHADOWTYPE.ST_ATTACH_FEET)
        {
            Vector3 p = transform.position;
            SetPositions(p + new Vector3(-0.5f, 0f, -0.5f), p + new Vector3(0.5f, 0f, -0.5f), p + new Vector3(0.5f, 0f, 0.5f), p + new Vector3(-0.5f, 0f, 0.5f));
        }
    }
}
