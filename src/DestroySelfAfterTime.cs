using UnityEngine;

/// <summary>
/// Removes its object m_fTime seconds after it is shown, first calling m_kLeftWork.
/// </summary>
public class DestroySelfAfterTime : MonoBehaviour
{
    public float m_fTime = 2f;
    public System.Action m_kLeftWork;
    float m_fLeft;

    void OnEnable()
    {
        m_fLeft = m_fTime;
    }

    void Update()
    {
        m_fLeft -= Time.deltaTime;
        if (m_fLeft > 0f)
        {
            return;
        }
        enabled = false;
        if (m_kLeftWork != null)
        {
            m_kLeftWork();
        }
        Destroy(gameObject);
    }
}
