/*
 * Draws a dispatch event marker on the map. SetType first hides the icon and all three weather
 * effects. It then shows nothing, a named event icon with an optional effect, or a fixed default
 * icon.
 */
using UnityEngine;

public class UIDispatchEventPosItem : MonoBehaviour
{
    public GameObject m_kFxFire;
    public GameObject m_kFxRain;
    public GameObject m_kFxFlog;
    public UITexture m_kIcon;

    /// <summary>
    /// nType 1 loads "UI/Dispatch/" plus strEventIcon and turns on one effect chosen by nFxType: 1
    /// fire, 2 rain, 3 m_kFxFlog. For example, (1, 2, "x") shows icon x with rain. Any nType other
    /// than 0 or 1 uses the default texture.
    /// </summary>
    public void SetType(int nType, int nFxType = 0, string strEventIcon = "")
    {
        m_kFxFire.SetActive(false);

        m_kFxRain.SetActive(false);

        m_kFxFlog.SetActive(false);	
		
		m_kIcon.gameObject.SetActive( false );

        if (nType == 0)
        {
			m_kIcon.gameObject.SetActive( false );
        }
        else if(nType == 1)
        {
		    RenderUtility.LoadUITexture(m_kIcon, "UI/Dispatch/" + strEventIcon);
			
			m_kIcon.gameObject.SetActive( true );

            switch (nFxType)
            {
                case 0:  //空
                    {
                        break;
                    }
                case 1:  //火
                    {
                        m_kFxFire.SetActive(true);

                        break;
                    }
                case 2:  //雨
                    {
                        m_kFxRain.SetActive(true);

                        break;
                    }
                case 3:  //雾
                    {
                        m_kFxFlog.SetActive(true);
                        
                        break;
                    }
            }

            
        }
        else
        {
            RenderUtility.LoadUITexture(m_kIcon, "UI/Dispatch/icon_event02_tex");
			
			m_kIcon.gameObject.SetActive(true);
        }

    }
}
