using UnityEngine;

/// <summary>
/// A toggle button: its "on" background (m_kBg) shows while it is on.
/// </summary>
public class CP_ButtonControl : MonoBehaviour
{
    public GameObject m_kBg;
    public bool m_bActive;

    public void SetBgActive(bool bActive)
    {
        m_bActive = bActive;
        m_kBg.SetActive(bActive);
    }
}
