/*
 * Keeps the stone slots in step with the card system: SetCardData stores the guid and the system's
 * dirty flag and fills slot i with (guid, i), and Update does the same again whenever that flag
 * has moved.
 */
using UnityEngine;

/// <summary>
/// The card screen's stone tab: one slot per EGemType (UICardStoneItem).
/// </summary>
public class UICardStone : MonoBehaviour
{
    public UICardStoneItem[] m_kStoneBtn;
    private int m_nDirtyFlag = -1;
    private int m_nGuid = SYSCardSystem.INVALID_GUID;

    void Update()
    {
        if (m_nDirtyFlag != Singleton<SYSCardSystem>.Instance().GetDirtyFlag())
        {
            SetCardData(m_nGuid);
        }
    }

    public void SetCardData(int nGuid)
    {
        m_nGuid = nGuid;
        m_nDirtyFlag = Singleton<SYSCardSystem>.Instance().GetDirtyFlag();
        for (int i = 0; i < m_kStoneBtn.Length; i++)
        {
            m_kStoneBtn[i].SetData(nGuid, i);
        }
    }
}
