/*
 * Computes world positions for the soldiers of one unit in formation. Slot 0 is the commander at
 * the local origin, followed by one local offset per row of the cavalry, spear or archer formation
 * table. Whenever the commander's position or facing is set, the first m_nPosInUse offsets are
 * rotated and translated into world space, and GetPosG reads the results.
 */
using UnityEngine;
using System.Collections.Generic;

public class Formation {
    public enum eFormationType
    {
        FT_QI,
        FT_QIANG,
        FT_GONG,
    }

    /// <summary>
    /// nPosInUse must not exceed 1 plus the table's row count, or UpdateGloabalData indexes past
    /// the lists. An unmatched type leaves only the commander slot.
    /// </summary>
    public Formation(eFormationType eType,Vector3 vPos,Vector3 vDir,int nPosInUse)
    {
        m_nPosInUse = nPosInUse;
        m_lsSoldirePosL.Add(Vector3.zero);
        m_lsSoldirePosG.Add(Vector3.zero);

        if (eType == eFormationType.FT_QI)
        {
            foreach (var item in CSVFormationCavalry.Instance().m_kItems)
            {
                CSVFormationCavalry.Item kInfo = item.Value;
                Vector3 vPos1 = new Vector3(kInfo.fX, 0, kInfo.fZ);
                m_lsSoldirePosL.Add(vPos1);
                m_lsSoldirePosG.Add(vPos1);
            }
        }
        else if (eType == eFormationType.FT_QIANG)
        {
            foreach (var item in CSVFormationSpear.Instance().m_kItems)
            {
                CSVFormationSpear.Item kInfo = item.Value;
                Vector3 vPos1 = new Vector3(kInfo.fX, 0, kInfo.fZ);
                m_lsSoldirePosL.Add(vPos1);
                m_lsSoldirePosG.Add(vPos1);
            }
        }
        else if (eType == eFormationType.FT_GONG)
        {
            foreach (var item in CSVArcherFormation.Instance().m_kItems)
            {
                CSVArcherFormation.Item kInfo = item.Value;
                Vector3 vPos1 = new Vector3(kInfo.fX, 0, kInfo.fZ);
                m_lsSoldirePosL.Add(vPos1);
                m_lsSoldirePosG.Add(vPos1);
            }
        }

        m_kCommanderPosG = vPos;
        m_kCommanderDirG = vDir;
        UpdateGloabalData();        // 初始化世界数据
    }

    public void SetCammanderPosAndDir(Vector3 kPos,Vector3 kDir)
    {
        m_kCommanderPosG = kPos;
        m_kCommanderDirG = kDir;
        UpdateGloabalData();
    }

    /// <summary>
    /// Rotates +Z onto the commander's direction, then translates by the commander's position.
    /// Example: commander at (10,0,5) facing (1,0,0) turns local (0,0,-2) into world (8,0,5). Slots
    /// beyond m_nPosInUse keep their local values.
    /// </summary>
    void UpdateGloabalData()
    {
        m_kQ.SetFromToRotation(Vector3.forward, m_kCommanderDirG);
        m_kMat.SetTRS(m_kCommanderPosG, m_kQ, Vector3.one);
        for(int i = 0; i<m_nPosInUse;i++)
        {
            m_lsSoldirePosG[i] = m_kMat.MultiplyPoint(m_lsSoldirePosL[i]);
        }
    }

    public Vector3 GetPosG(int nIndex)
    {
        return m_lsSoldirePosG[nIndex];
    }

    Vector3 m_kCommanderPosG;
    Vector3 m_kCommanderDirG;
    Matrix4x4 m_kMat = new Matrix4x4();
    Quaternion m_kQ = new Quaternion();
    int m_nPosInUse;
    List<Vector3> m_lsSoldirePosL = new List<Vector3>();
    List<Vector3> m_lsSoldirePosG = new List<Vector3>();

}
