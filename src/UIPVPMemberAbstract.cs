/*
 * Shows one member's name, level, fighting power and head picture, looked up by member ID; the row
 * hides itself when no member is found.
 */
using UnityEngine;

/// <summary>
/// One cup-team member in the team detail: name, level, fighting power and head.
/// </summary>
public class UIPVPMemberAbstract : MonoBehaviour
{
    public UILabel m_kName;
    public UILabel m_kLevel;
    public UILabel m_kZhanli;
    public UITexture m_kHead;

    public void Fill(int nRound, int nMemberID)
    {
        SYSTeamBattleSystem.Member kMember = Singleton<SYSTeamBattleSystem>.Instance().GetMemberInfo(nMemberID);
        // The row's visibility follows the lookup, so an unknown ID hides the row instead of
        // leaving a previous member's texts on it.
        gameObject.SetActive(kMember != null);
        if (kMember == null)
        {
            return;
        }
        m_kName.text = kMember.name;
        m_kLevel.text = "Lv." + kMember.level;
        m_kZhanli.text = ConstString.Power + ":" + kMember.zhanli;
        RenderUtility.LoadUITexture(m_kHead, CSVUtility.GetHeadPath(kMember.avatar), RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED, "Essential/_Sync/UITexture/card_list/who_small");
    }
}
