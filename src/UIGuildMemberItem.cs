/*
 * Shows one guild member row and reports clicks back to the member panel. SetParam fills the
 * labels from a GuildMemberInfo and activates the row. OnClick makes this row the panel's single
 * selection.
 */
using UnityEngine;
using System;
using ProtoBuf;

public class UIGuildMemberItem : MonoBehaviour
{
    public UIGuildMember         m_kMemberPanel = null;

    public UISprite              m_kChecked = null;
    public UILabel               m_kLabPost = null;  
    public UILabel               m_kLabName = null;
    public UILabel               m_kZhanli = null;
    public UILabel               m_kContribution = null;
    public UILabel               m_kLastLoginTime = null;

    private Int32                nPlayerID = 0;
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
    
    public void SetParam(GuildMemberInfo kInfo)
    {
        // GetPostName gives the title text; titles 1 and 2 are then wrapped in NGUI color tags
        // closed by [-].
        m_kLabPost.text = Singleton<SYSGuild>.Instance().GetPostName((Int32)kInfo.title);
        
        //军团长/副军团长显示为其他颜色，区别显示
        if (kInfo.title == 1)//副军团长
        {
            m_kLabPost.text = "[FFD633]" + m_kLabPost.text + "[-]";
        }
        else if (kInfo.title == 2)//军团长
        {
            m_kLabPost.text = "[FF3333]" + m_kLabPost.text + "[-]";
        }

        m_kLabName.text = kInfo.name;

        // Fighting power is shown as a tier title rather than as a number.
        int nLevel = SYSInfoSystem.Instance().GetZhanliLevel((int)kInfo.fighting);
        m_kZhanli.text = SYSInfoSystem.Instance().GetZhanliLevelTitle(nLevel);
        m_kContribution.text = kInfo.total_contribution.ToString();

        // A zero last_online_time marks a member who is online now.
        if (kInfo.last_online_time == 0)
        {
            m_kLastLoginTime.text = ConstString.UI_GuildMemberOnline;
        }
        else
        {
            DateTime elogintime = UT_TimeSystem.CTimeToDate(kInfo.last_online_time);
            // Year, month and day without zero padding.
            String lastloginTime = elogintime.Year + "/" + elogintime.Month + "/" + elogintime.Day;
            m_kLastLoginTime.text = lastloginTime;
        }

        // Truncated to Int32 to match SetPlayerID's parameter.
        nPlayerID = (Int32)kInfo.uid;

        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        // Unchecking all rows before checking this one keeps a single checkmark in the list.
        m_kMemberPanel.DisableAllItem();
        m_kMemberPanel.SetPlayerID(nPlayerID);
        m_kMemberPanel.SetPlayerName(m_kLabName.text);
        SetState(true);
    }

    public void SetState(bool flag)
    {
        if (flag == true)
        {
            m_kChecked.gameObject.SetActive(true);
        }
        else
        {
            m_kChecked.gameObject.SetActive(false);
        }
    }
}
