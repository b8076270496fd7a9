using UnityEngine;

/// <summary>
/// The help pop-up for one screen's topic (its text is the string table's under the topic's name); a tap on it or the back key closes it.
/// </summary>
public class UIHelp : MonoBehaviour
{
    public enum HelpItem
    {
        HI_AdvanceStarView,
        HI_BuZhen,
        HI_CharInfo,
        HI_Chouka,
        HI_Competitor,
        HI_Fengdi,
        HI_Friend,
        HI_GuildList,
        HI_GuildMember,
        HI_GuildTech,
        HI_GuildWarBattle,
        HI_RepeatBattle,
        HI_Resource,
        HI_ShopLaw,
        HI_SkillConfig,
        HI_Store,
        HI_TechiqueGong,
        HI_TechiqueQi,
        HI_TechiqueQiang,
        HI_Upgrade,
        HI_WeaponSmriti,
        HI_WeaponUpgrade,
        HI_YellowBattle,
    }

    public HelpItem m_eItem;
    public UILabel m_kLabText;

    public void Init(HelpItem eItem)
    {
        m_eItem = eItem;
        m_kLabText.text = ConstString.Lan(eItem.ToString());
    }

    void OnClick()
    {
        Destroy(gameObject);
    }

    void OnReturn()
    {
        Destroy(gameObject);
    }
}
