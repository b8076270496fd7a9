using UnityEngine;
using System;

/// <summary>
/// The guild manager's audit panel: one row for each player who applied to the guild (SYSGuild's
/// applicants); a row's pass button takes that player in. The rows follow the applicant list.
/// </summary>
public class UIGuildAudit : MonoBehaviour
{
    public GameObject m_kGrid = null;
    public GameObject m_kItem = null;
    public GameObject m_kBtnClose = null;

    Int32 m_nSApplyFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildApplyList);

    private void Start()
    {
        UIEventListener.Get(m_kBtnClose).onClick += OnClose;
    }

    private void OnEnable()
    {
        RefreshUI();
        Singleton<SYSGuild>.Instance().OnReqApplyList();
    }

    private void Update()
    {
        Int32 nFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildApplyList);
        if (m_nSApplyFlag != nFlag)
        {
            RefreshUI();
            m_nSApplyFlag = nFlag;
        }
    }

    /// <summary>
    /// Hides every row, adds rows while there are fewer than applicants, then fills one row per
    /// applicant.
    /// </summary>
    private void RefreshUI()
    {
        for (Int32 i = 0; i < m_kGrid.transform.childCount; i++)
        {
            m_kGrid.transform.GetChild(i).gameObject.SetActive(false);
        }
        SCReqGuildMemberList kApplicants = Singleton<SYSGuild>.Instance().GetApplicants();
        if (kApplicants == null)
            return;

        for (Int32 i = m_kGrid.transform.childCount; i < kApplicants.members.Count; i++)
        {
            NGUITools.AddChild(m_kGrid, m_kItem);
        }
        for (Int32 i = 0; i < kApplicants.members.Count; i++)
        {
            m_kGrid.transform.GetChild(i).GetComponent<UIGuildAuditItem>().SetParam(kApplicants.members[i]);
        }
        m_kGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    private void OnClose(GameObject kGo)
    {
        gameObject.SetActive(false);
    }
}
