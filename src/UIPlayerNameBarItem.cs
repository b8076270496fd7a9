using UnityEngine;

/// <summary>
/// A town character's name bar: name and zhanli level, kept over the character it names.
/// </summary>
public class UIPlayerNameBarItem : MonoBehaviour
{
    public bool m_bInUse;
    public UILabel m_kLabName;
    public UILabel m_kLabLevel;

    Transform m_kTarget;

    public void SetName(string strName, Transform kTarget, int nZhanliLevel)
    {
        m_bInUse = true;
        m_kTarget = kTarget;
        m_kLabName.text = strName;
        m_kLabLevel.text = nZhanliLevel.ToString();
    }

    void LateUpdate()
    {
        if (m_kTarget != null && Camera.main != null)
        {
            Vector3 kPos = Camera.main.WorldToScreenPoint(m_kTarget.position + Vector3.up * 2f);
            transform.localPosition = new Vector3(kPos.x - Screen.width / 2f, kPos.y - Screen.height / 2f, 0f);
        }
    }
}
