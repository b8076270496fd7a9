using UnityEngine;
using System;

/// <summary>
/// One row of the audit panel: an applicant's name and the button that passes the applicant into
/// the guild.
/// </summary>
public class UIGuildAuditItem : MonoBehaviour
{
    public UILabel m_kLabName = null;
    public GameObject m_kBtnPass = null;

    private Int32 nPlayerID = 0;

    private void Start()
    {
        UIEventListener.Get(m_kBtnPass).onClick += OnPass;
    }

    public void SetParam(GuildMemberInfo kInfo)
    {
        m_kLabName.text = kInfo.name;
        nPlayerID = (Int32)kInfo.uid;
        gameObject.SetActive(true);
    }

    private void OnPass(GameObject kGo)
    {
        Singleton<SYSGuild>.Instance().OnReqPassApplicant(nPlayerID);
    }
}
