/*
 * Holds the labels, sprites and texture for one target entry and maps small integer codes to
 * sprite names. Country codes 1 to 4 select a card back and a country icon, quality codes 1 to 4
 * an outline, state codes 1 to 3 a text sprite, and weapon codes 0 to 2 a weapon icon. Each
 * mapping returns an empty string for any other code and only returns a name, without assigning
 * any sprite.
 */
using UnityEngine;

public class UIResPlunderTargetItem : MonoBehaviour {
    public UILabel      m_kLabLevel;
    public UILabel      m_kLabSkillName;
    public UILabel      m_kLabZhanliNum;


	public UISprite     m_kSprCountryColor;
    public UISprite     m_kSprCountryName;
    public UISprite     m_kSprQualityColor;    
    public UISprite     m_kSprSkillBG;
    public UISprite     m_kSprState;
    public UISprite     m_kSprWeapons;

    public UITexture    m_kWarriorIconTexture;

	// Use this for initialization
	void Start () {
	}

    /// <summary>
    /// This uses the same codes, 1 to 4, as GetCountryNameImageString, so one country code picks
    /// both the background and the icon.
    /// </summary>
    string GetCountryColorImageString(int iCountryType)
    {
        switch(iCountryType)
        {
            case 1:
                return "red_cardbak_s";

            case 2:
                return "green_cardbak_s";

            case 3:
                return "blue_cardbak_s";

            case 4:
                return "black_cardbak_s";

            default:
                return string.Empty;
        }
    }

    string GetCountryNameImageString(int iCountryType)
    {
        switch(iCountryType)
        {
            case 1:
                return "wei_country_icon_s";

            case 2:
                return "shu_country_icon_s";

            case 3:
                return "wu_country_icon_s";

            case 4:
                return "qun_country_icon_s";

            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Quality codes run from 1 to 4, so 0 or 5 give an empty name.
    /// </summary>
    string GetQualityColorImageString(int iQualityType)
    {
        switch(iQualityType)
        {
            case 1:
                return "white_cardoutline_s";

            case 2:
                return "black_cardoutline_s";

            case 3:
                return "silvery_cardoutline_s";

            case 4:
                return "golden_cardoutline_s";

            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// State codes run only from 1 to 3; 4 gives an empty name.
    /// </summary>
    string GetStateImageString(int iStateType)
    {
        switch(iStateType)
        {
            case 1:
                return "zhengTXT_s";

            case 2:
                return "guiTXT_s";

            case 3:
                return "shengTXT_s";

            default:
                return string.Empty;
        }
    }

	/// <summary>
	/// Unlike the other mappings, weapon codes start at 0, so code 0 gives a sprite name here but
	/// an empty string everywhere else.
	/// </summary>
	string GetWeaponImageString(int iWeaponType)
    {
        switch(iWeaponType)
        {
			case 0:
                return "bow_cardicon_s";

			case 1:
                return "spear_cardicon_s";

			case 2:
                return "horse_cardicon_s";

            default:
                return string.Empty;
        }
    }
}
