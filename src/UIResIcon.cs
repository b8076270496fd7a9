/*
 * Draws a resource icon as a border texture and an icon texture. Both are either looked up by
 * reward class and type through SYSInfoSystem or given directly as texture names. SetEnable tints
 * both white or grey to show an active or inactive state.
 */
using UnityEngine;

public class UIResIcon : MonoBehaviour {
	public UITexture m_kResBorder; 
	public UITexture m_kResIcon;

    public void SetRes(int iResClass, int iResType)
    {
        // The same lookup with a second argument of 10 gives the border name, and with 0 gives the
        // icon name. A null name leaves that texture unchanged.
        string strResSmBorder = Singleton<SYSInfoSystem>.Instance().GetResourceTextureName((ERewardType)iResClass, 10, iResType);
        string strResSmIcon = Singleton<SYSInfoSystem>.Instance().GetResourceTextureName((ERewardType)iResClass, 0, iResType);
        if (strResSmBorder != null)
        {
            RenderUtility.LoadUITexture(m_kResBorder, strResSmBorder, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
        }

        if (strResSmIcon != null)
        {
            RenderUtility.LoadUITexture(m_kResIcon, strResSmIcon, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
        }
    }

	/// <summary>
	/// This skips the lookup and loads the given names directly, with no null checks.
	/// </summary>
	public void SetFakeResIcon(string strborder, string strIcon)
	{
		RenderUtility.LoadUITexture(m_kResBorder, strborder, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
		RenderUtility.LoadUITexture(m_kResIcon, strIcon, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
	}

    public void SetEnable(bool bActive)
    {
        if (bActive)
        {
            m_kResBorder.color = Color.white;
            m_kResIcon.color = Color.white;            
        }
        else
        {
            // When inactive, both parts get the same 0.5 grey tint.
            m_kResBorder.color = new Color(0.5f, 0.5f, 0.5f);
            m_kResIcon.color = new Color(0.5f, 0.5f, 0.5f);            
        }
    }
}
