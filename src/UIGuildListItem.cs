/*
 * One row of the guild list. It is filled by UIGuildList through SetParam, SetBtnState and
 * HideBtn. SetParam writes the labels and stores the guild id. SetBtnState stores the button state
 * and styles the button. A click on the apply button then uses the stored state and id to apply,
 * cancel or do nothing.
 */
using UnityEngine;
using sanguoprotocol;

public class UIGuildListItem : MonoBehaviour
{
    public UILabel m_LabName;
    public UILabel m_LabRank;
    public UILabel m_LabNotice;
    public UILabel m_LabLevel;
    public UILabel m_LabLeader;
    public UILabel m_LabMemberNum;
    public GameObject m_kApply;
    public UITexture m_kBtnTex;
    public UILabel m_LabApply;
    private uint nGuildId;

    /// <summary>
    /// Stores the state last given to SetBtnState, so a click can tell whether to apply, cancel or
    /// ignore.
    /// </summary>
    private EState nFlagApply = EState.ES_Free;

    //按钮状态
    private enum EState
    {
        /// <summary>
        /// The numbers match the ints UIGuildList passes: 0 not applied, 1 applied, 2 full.
        /// </summary>
        ES_Free = 0,
        ES_Applyed = 1,
        ES_Full = 2
    }

	void Start()
    {
        UIEventListener.Get(m_kApply).onClick += OnApplyGuild;        
	}

    //参数
    public void SetParam(GuildDetailInfo kInfo)
    {
        // Each label puts the field title in colour markup, closed by "[-]" before the value. The
        // name, rank, level and leader fields share this prefix.
        m_LabName.text = "[FFCC33]" + ConstString.UI_Guild_Name + ": [-]" + kInfo.name;
        m_LabRank.text = "[FFCC33]" + ConstString.UI_Guild_Rank + ": [-]" + kInfo.ranking;
        // An empty or null description shows the default notice text instead.
        if (!string.IsNullOrEmpty(kInfo.desc))
        {
            m_LabNotice.text = "[FFCC33]" + ConstString.UI_Guild_Desc + ": [-]" + kInfo.desc;
        }
        else
        {
            m_LabNotice.text = "[FFCC33]" + ConstString.UI_Guild_Desc + ": [-]" + ConstString.UI_Guild_DefaultNotice02;
        }
        m_LabLevel.text = "[FFCC33]" + ConstString.UI_Guild_Level + ": [-]" + kInfo.level;
        m_LabLeader.text = "[FFCC33]" + ConstString.UI_Guild_Leader + ": [-]" + kInfo.master_name;
        // Set before the level lookup so the row always holds the id of the guild it shows.
        nGuildId = kInfo.id;
        CSVGuildLevel.Item pkLevelData = CSVGuildLevel.Instance().GetItem((int)kInfo.level);
        if (pkLevelData == null)
        {
            // Without a level table row, only the member count is shown. Otherwise it shows
            // count/capacity.
            m_LabMemberNum.text = "[FFCC33]" + ConstString.UI_Guild_Member + ": [-]" + kInfo.mem_count;
            return;
        }
        m_LabMemberNum.text = "[FFCC33]" + ConstString.UI_Guild_Member + ": [-]" + kInfo.mem_count + "/" + pkLevelData.nMemCount;
    }

    //设置按钮状态
    public void SetBtnState(int nType)
    {
        // The cast stores any int. Values other than 0, 1 and 2 change the stored state but leave
        // the button's look unchanged.
        nFlagApply = (EState)nType;
        switch(nType)
        {
            case 0:
                m_LabApply.text = ConstString.UI_Guild_Apply;
                m_kBtnTex.color = new Color(1, 1, 1, 1);
				// Outside the American region the label is white. In the American region it is a
				// fixed dark colour in all three states.
				if (Singleton<SdkInterface>.Instance().Data.Language != RegionLanguage.CAH_America)
                {
                    m_LabApply.color = new Color(1, 1, 1, 1);
                }
                else
                {
                    m_LabApply.color = new Color(0.09019608f, 0.03529412f, 0f, 1f);
                }
                break;
            case 1:
                m_LabApply.text = ConstString.UI_Guild_CancelApply;
                m_kBtnTex.color = new Color(1, 1, 1, 1);
                if (Singleton<SdkInterface>.Instance().Data.Language != RegionLanguage.CAH_America)
                {
                    m_LabApply.color = new Color(1, 1, 1, 1);
                }
                else
                {
                    m_LabApply.color = new Color(0.09019608f, 0.03529412f, 0f, 1f);
                }
                break;
            case 2:
                m_LabApply.text = ConstString.UI_Guild_MemberFull;
                // The full state tints the button grey and semi-transparent. Its label is grey
                // too, except in the American region.
                m_kBtnTex.color = new Color(0.7f, 0.7f, 0.7f, 0.8f);
                if (Singleton<SdkInterface>.Instance().Data.Language != RegionLanguage.CAH_America)
                {
                    m_LabApply.color = new Color(0.7f, 0.7f, 0.7f, 1f);
                }
                else
                {
                    m_LabApply.color = new Color(0.09019608f, 0.03529412f, 0f, 1f);
                }
                break;
            default:
                break;
        }
    }

    //隐藏按钮
    public void HideBtn(bool bFlag)
    {
        // The button's active state equals the flag, so true shows the button and false hides it.
        m_kApply.SetActive(bFlag);
    }

    //申请加入公会
    void OnApplyGuild(GameObject kGo)
    {
        switch(nFlagApply)
        {
            case EState.ES_Free:
                {
                    // Sends an application for this row's guild. The list redraws when the server
                    // reply changes the list flag.
                    Singleton<SYSGuild>.Instance().ReqApplyGuildMsg(nGuildId);
                    break;
                }
            case EState.ES_Applyed:
                {
                    Singleton<SYSGuild>.Instance().ReqCancelApplyGuildMsg(nGuildId);
                    break;
                }
            // A full guild ignores clicks.
            case EState.ES_Full:
                return;
        }
    }
}
