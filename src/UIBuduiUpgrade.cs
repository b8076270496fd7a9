using UnityEngine;

/// <summary>
/// The count of levels to upgrade at once (1 to 10), which the held + and - buttons (UIAddLevel, UIRedLevel) step.
/// </summary>
public class UIBuduiUpgrade : MonoBehaviour
{
    public UILabel m_kLabLevelNum;
    public int m_nLevelNum = 1;

    public void OnAddLv(GameObject go)
    {
        SetLevelNum(m_nLevelNum + 1);
    }

    public void OnRedLv(GameObject go)
    {
        SetLevelNum(m_nLevelNum - 1);
    }

    private void SetLevelNum(int n)
    {
        m_nLevelNum = Mathf.Clamp(n, 1, 10);
        m_kLabLevelNum.text = m_nLevelNum.ToString();
    }
}
