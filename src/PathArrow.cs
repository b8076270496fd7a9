using UnityEngine;

/// <summary>The move-path arrows of the red troops: one per troop, set at its start with its path, then following the troop.</summary>
public class PathArrow : MonoBehaviour
{
    public Vector3[] m_kPositions = new Vector3[5];
    public int[] m_nPathIDs = new int[5];

    public void ShowArrow(int nIndex, Vector3 vPos, int nPathID)
    {
        if (nIndex >= 0 && nIndex < m_kPositions.Length)
        {
            m_kPositions[nIndex] = vPos;
            m_nPathIDs[nIndex] = nPathID;
        }
    }

    public void UpdateTroopPosition(int nIndex, Vector3 vPos)
    {
        if (nIndex >= 0 && nIndex < m_kPositions.Length)
        {
            m_kPositions[nIndex] = vPos;
        }
    }
}
