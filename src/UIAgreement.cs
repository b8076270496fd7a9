using UnityEngine;

/// <summary>
/// The user agreement pop-up; the region picks which agreement's text it shows.
/// </summary>
public class UIAgreement : MonoBehaviour
{
    public GameObject[] m_kAgreements;

    public void OnSelectAgreementType(EAgreementType eType)
    {
        for (int i = 0; i < m_kAgreements.Length; ++i)
        {
            m_kAgreements[i].SetActive(i == (int)eType);
        }
    }
}
