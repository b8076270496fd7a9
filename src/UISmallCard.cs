/*
 * Holds the widgets of a small card view with a face panel and a back panel, and offers static
 * lookups from country, quality, state and weapon enum values to sprite names. Other components
 * fill the widgets; this one only flips the visible side and maps values to names.
 */
using System;
using UnityEngine;

public class UISmallCard : MonoBehaviour
{
    #region
    /// <summary>
    /// Selects which panel is visible; SetSurface shows one and hides the other.
    /// </summary>
    public enum CARD_UI_SURFACE
    {
        CUF_FACE = 0,
        CUF_BACK,
    };

    #endregion

	public UILabel		m_kLabLevel;
	public UILabel		m_kLabZhanliNum;
	public UISprite		m_kSprCountryColor;
	public UISprite		m_kSprQualityColor;
	public UISprite		m_kSprWeapons;
	public UITexture	m_kWarriorIconTexture;
	public UISprite		m_kStateOutline;
	public UILabel		m_kStateDesc;
	public UILabel		m_kPrefixName;
	public UILabel		m_kName;
	
	public GameObject	m_kPanelFace;
	public GameObject	m_kPanelBack;

    public void TurnAround()
    {
        // The face panel's active state decides the current side, so when both panels are hidden
        // the card turns to the face.
        if (m_kPanelFace.activeSelf)
        {
            SetSurface(CARD_UI_SURFACE.CUF_BACK);
        }
        else
        {
            SetSurface(CARD_UI_SURFACE.CUF_FACE);
        }
    }

    public void SetSurface(CARD_UI_SURFACE eSurface)
    {
        // Values other than the two members change nothing.
        switch (eSurface)
        {
            case CARD_UI_SURFACE.CUF_FACE:
                {
                    m_kPanelFace.SetActive(true);
                    m_kPanelBack.SetActive(false);
                    break;
                }
            case CARD_UI_SURFACE.CUF_BACK:
                {
                    m_kPanelFace.SetActive(false);
                    m_kPanelBack.SetActive(true);
                    break;
                }
        }
    }

    #region statics
    /// <summary>
    /// Each country value maps to a card background sprite name; ECountry_Max and any unlisted
    /// value give an empty string. Example: (int)ECountry.ECountry_Shu gives "green_cardbak_s".
    /// </summary>
    public static string GetCountryColorImageString(int iCountryType)
    {
        switch (iCountryType)
        {
            case (int)ECountry.ECountry_Wei:
                return "red_cardbak_s";
            case (int)ECountry.ECountry_Shu:
                return "green_cardbak_s";
            case (int)ECountry.ECountry_Wu:
                return "blue_cardbak_s";
            case (int)ECountry.ECountry_Other:
                return "black_cardbak_s";
            case (int)ECountry.ECountry_Max:
            default:
                return String.Empty;
        }
    }

    /// <summary>
    /// Takes the same keys as the color lookup but returns the country's small icon sprite; unknown
    /// values give an empty string.
    /// </summary>
    public static string GetCountryNameImageString(int iCountryType)
    {
        switch (iCountryType)
        {
            case (int)ECountry.ECountry_Wei:
                return "wei_country_icon_s";
            case (int)ECountry.ECountry_Shu:
                return "shu_country_icon_s";
            case (int)ECountry.ECountry_Wu:
                return "wu_country_icon_s";
            case (int)ECountry.ECountry_Other:
                return "qun_country_icon_s";
            case (int)ECountry.ECountry_Max:
            default:
                return String.Empty;
        }
    }

    /// <summary>
    /// Maps quality to an outline sprite name; CQ_Gold and CQ_Diamond share the golden outline, and
    /// unlisted values give an empty string.
    /// </summary>
    public static string GetQualityColorImageString(int iQualityType)
    {
        switch (iQualityType)
        {
            case (int)ECardQuality.CQ_White:
                return "white_cardoutline_s";
            case (int)ECardQuality.CQ_Black:
                return "black_cardoutline_s";
            case (int)ECardQuality.CQ_Silver:
                return "silvery_cardoutline_s";
            case (int)ECardQuality.CQ_Gold:
                return "golden_cardoutline_s";
            case (int)ECardQuality.CQ_Diamond:
                return "golden_cardoutline_s";
            default:
                return String.Empty;
        }
    }

    /// <summary>
    /// Each state value maps to a text sprite name; ECS_Max and any other value give an empty
    /// string.
    /// </summary>
    public static string GetStateImageString(int iStateType)
    {
        switch (iStateType)
        {
            case (int)ECardState.ECS_Zheng:
                return "zhengTXT_s";
            case (int)ECardState.ECS_Gui:
                return "guiTXT_s";
            case (int)ECardState.ECS_Sheng:
                return "shengTXT_s";
            case (int)ECardState.ECS_Max:
            default:
                return String.Empty;
        }
    }

    /// <summary>
    /// Spearman, archer and cavalry each map to their own icon name; the max marker and unknown
    /// types give an empty string.
    /// </summary>
    public static string GetWeaponImageString(int iWeaponType)
    {
        switch (iWeaponType)
        {
            case (int)EWarriorType.EWarrior_SpearMan:
                return "spear_cardicon_s";
            case (int)EWarriorType.EWarrior_Archer:
                return "bow_cardicon_s";
            case (int)EWarriorType.EWarrior_Cavalry:
                return "horse_cardicon_s";
            case (int)EWarriorType.EWarrior_MaxType:
            default:
                return string.Empty;
        }
    }

    #endregion
}
