/*
 * Shows the guild tech panel. Start requests the tech list, and Update redraws when the
 * DTI_GuildTech dirty flag moves. InitUI reads the guild's tech level and looks up the CSV rows
 * for that level and the next. It then fills four columns, each with a name and level, the current
 * value, and either the upgrade value or a max-level notice.
 */
using UnityEngine;
using System;
using ProtoBuf;

public class UIGuildTech : MonoBehaviour
{
    //UI部件
    public UILabel[]    m_kArrLabTechName = null;     //军团科技名称列表
    public UILabel[]    m_kArrLabCurTechDesc = null;  //军团科技当前描述列表
    public UILabel[]    m_kArrLabNextTechDesc = null; //军团科技消费描述列表

    public GameObject   m_kClose = null;
    public GameObject   m_kHelp = null;

    //公用参数
    private Int32       m_nTechLevel = 0;

    /// <summary>
    /// Captured when the component is created, so the first redraw waits for the response to the
    /// request sent in Start.
    /// </summary>
    Int32 m_nTechFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildTech);

    private void Start()
    {
        UIEventListener kElClose = UIEventListener.Get(m_kClose);
        kElClose.onClick += OnClose;

        UIEventListener kElHelp = UIEventListener.Get(m_kHelp);
        kElHelp.onClick += OnHelp;

        Singleton<SYSGuild>.Instance().OnReqTechList();
    }

    private void Update()
    {
        Int32 sFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_GuildTech);
        if (m_nTechFlag != sFlag)
        {
            InitUI();
            m_nTechFlag = sFlag;
        }
    }

    private void InitUI()
    {
        SCGetGuildTech kGuildTech = Singleton<SYSGuild>.Instance().GetTechList();
        if (kGuildTech == null)
            return;
        
        m_nTechLevel = (Int32)kGuildTech.guild_tech_level;

        CSVGuildTech.Item kGuildTechItem1 = CSVGuildTech.Instance().GetItem(m_nTechLevel);
        // Without a row for the current level, no label is updated.
        if (kGuildTechItem1 == null)
            return;

        // Each label array needs at least four entries. Slots 0 to 3 line up with
        // nResourcePercentCount, nPlunderPercentCount, nCardDecPercentCount and nJunlingValue.
        m_kArrLabTechName[0].text = ConstString.UI_GuildTechName01 + " Lv " + m_nTechLevel;
        m_kArrLabTechName[1].text = ConstString.UI_GuildTechName02 + " Lv " + m_nTechLevel;
        m_kArrLabTechName[2].text = ConstString.UI_GuildTechName03 + " Lv " + m_nTechLevel;
        m_kArrLabTechName[3].text = ConstString.UI_GuildTechName04 + " Lv " + m_nTechLevel;

        m_kArrLabCurTechDesc[0].text = ConstString.UI_GuildTechCur + ": " + ConstString.UI_GuildTechDesc01 + kGuildTechItem1.nResourcePercentCount + "%";
        m_kArrLabCurTechDesc[1].text = ConstString.UI_GuildTechCur + ": " + ConstString.UI_GuildTechDesc02 + kGuildTechItem1.nPlunderPercentCount + "%";
        m_kArrLabCurTechDesc[2].text = ConstString.UI_GuildTechCur + ": " + ConstString.UI_GuildTechDesc03 + kGuildTechItem1.nCardDecPercentCount + "%";
        m_kArrLabCurTechDesc[3].text = ConstString.UI_GuildTechCur + ": " + ConstString.UI_GuildTechDesc04 + kGuildTechItem1.nJunlingValue;

        CSVGuildTech.Item kGuildTechItem2 = CSVGuildTech.Instance().GetItem(m_nTechLevel + 1);
        // A missing row for the next level is treated as max level.
        if (kGuildTechItem2 == null)
        {
            m_kArrLabNextTechDesc[0].text = ConstString.UI_GuildTechMaxLevel;
            m_kArrLabNextTechDesc[1].text = ConstString.UI_GuildTechMaxLevel;
            m_kArrLabNextTechDesc[2].text = ConstString.UI_GuildTechMaxLevel;
            m_kArrLabNextTechDesc[3].text = ConstString.UI_GuildTechMaxLevel;
        }
        else
        {
            // For CAH_America the text shows current and next values. For example, values 10 and
            // 15 give UI_GuildTechNext + ": 10% -> 15%". Other languages show the description with
            // only the next value.
            if (Singleton<SdkInterface>.Instance().Data.Language == RegionLanguage.CAH_America)
            {
                m_kArrLabNextTechDesc[0].text = ConstString.UI_GuildTechNext + ": " + kGuildTechItem1.nResourcePercentCount + "% -> " + kGuildTechItem2.nResourcePercentCount + "%";
                m_kArrLabNextTechDesc[1].text = ConstString.UI_GuildTechNext + ": " + kGuildTechItem1.nPlunderPercentCount + "% -> " + kGuildTechItem2.nPlunderPercentCount + "%";
                m_kArrLabNextTechDesc[2].text = ConstString.UI_GuildTechNext + ": " + kGuildTechItem1.nCardDecPercentCount + "% -> " + kGuildTechItem2.nCardDecPercentCount + "%";
                m_kArrLabNextTechDesc[3].text = ConstString.UI_GuildTechNext + ": " + kGuildTechItem1.nJunlingValue + " -> " + kGuildTechItem2.nJunlingValue;
            }
            else
            {
                m_kArrLabNextTechDesc[0].text = ConstString.UI_GuildTechNext + ": " + ConstString.UI_GuildTechDesc01 + kGuildTechItem2.nResourcePercentCount + "%";
                m_kArrLabNextTechDesc[1].text = ConstString.UI_GuildTechNext + ": " + ConstString.UI_GuildTechDesc02 + kGuildTechItem2.nPlunderPercentCount + "%";
                m_kArrLabNextTechDesc[2].text = ConstString.UI_GuildTechNext + ": " + ConstString.UI_GuildTechDesc03 + kGuildTechItem2.nCardDecPercentCount + "%";
                m_kArrLabNextTechDesc[3].text = ConstString.UI_GuildTechNext + ": " + ConstString.UI_GuildTechDesc04 + kGuildTechItem2.nJunlingValue;
            }
        }
    }

    private void OnClose(GameObject kGo)
    {
        Singleton<UIManager>.Instance().CloseGuildTech();
    }
    
    private void OnHelp(GameObject kGo)
    {
        var helpDlg = Singleton<UIManager>.Instance().ShowHelpUI(UIHelp.HelpItem.HI_GuildTech);
        // Adds this panel's local position plus -1 on z to the help dialog's own position.
        helpDlg.transform.localPosition += gameObject.transform.localPosition + new Vector3(0f, 0f, -1f);
    }
}
