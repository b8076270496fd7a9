/*
 * Loads and tears down tutorial overlays by guide type. Show stores the type and parent, then
 * schedules Run after half a second. Run maps the type to a prefab name under "UI/", destroys any
 * overlay already loaded and loads the new one. It then finds the first UIGuideBase in the
 * prefab's children and calls its Show. Close raises the finish event, destroys the overlay,
 * clears references, unloads unused assets, forces a collection and resets the type.
 */
using System;
using UnityEngine;

public class UIGuideManager : MonoBehaviour
{
    public delegate void FinishGuide();

    /// <summary>
    /// -1 means no guide is active; Show with the active type does nothing while its overlay loads or shows.
    /// </summary>
    private int m_eGuideType = -1;
    
    /// <summary>
    /// Set true when Run starts and false in Close, even if the type was unknown and nothing
    /// loaded.
    /// </summary>
    public bool m_bRunning = false;

    private GameObject m_kParent;

    private UIGuideBase m_kGuideScript;
    private GameObject m_kGuide;

    public event FinishGuide m_kFinishGuide;


    public void Show(int eGuideType, GameObject kParent)
    {
        // A repeat Show for the same type is ignored while its overlay exists or its Run is
        // pending. Any other type schedules a new Run.
        if (m_eGuideType == eGuideType && (m_kGuide != null || IsInvoking("Run")))
            return;

        m_eGuideType = eGuideType;
        m_kParent = kParent;
        Invoke("Run", 0.5f);
    }

    public void Close()
    {
        if (m_kFinishGuide != null)
        {
            m_kFinishGuide();
        }

        GameObject.Destroy(m_kGuide);
        m_kGuide = null;
        m_kGuideScript = null;
        m_kParent = null;

        m_bRunning = false;

        // Runs after the overlay is destroyed so its assets can be freed.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        // Reset last, so a later Show with the same type is accepted again.
        m_eGuideType = -1;
    }

    private void Run()
    {
        string strName = null;
        m_bRunning = true;

        switch (m_eGuideType)
        {
            case (int)GuideType.GuideType_Story:
                strName = "UI_GuideStory_Prefab";
                break;
            case (int)GuideType.GuideType_Technology:
                strName = "UI_GuideTechnology_Prefab";
                break;
            case (int)GuideType.GuideType_BuZhen:
                strName = "UI_GuideBuZhen_Prefab";
                break;
            case (int)GuideType.GuideType_Restraint:
                strName = "UI_GuideRestraint_Prefab";
                break;
            case (int)GuideType.GuideType_ActiveSkill:
                strName = "UI_GuideSkill_Prefab";
                break;
            case (int)GuideType.GuideType_ResProd:
                strName = "UI_GuideResProd_Prefab";
                break;
            case (int)GuideType.GuideType_Plunder:
                strName = "UI_GuidePlunder_Prefab";
                break;

            case (int)GuideType.GuideType_BuZhen2:
                strName = "UI_GuideBuZhen2_Prefab";
                break;
            case (int)GuideType.GuideType_Weapon:
                strName = "UI_GuideWeapon_Prefab";
                break;
            case (int)GuideType.GuideType_Budui:
                strName = "UI_GuideBudui_Prefab";
                break;
            case (int)GuideType.GuideType_Advance:
                strName = "UI_GuideAdvance_Prefab";
                break;
            case (int)GuideType.GuideType_SiShengShi:
                strName = "UI_GuideSiShengShi_Prefab";
                break;
            case (int)GuideType.GuideType_Upgrade:
                strName = "UI_GuideUpgrade_Prefab";
                break;
            default:
                // Unknown types leave strName null, so nothing is loaded.
                Debug.LogError(string.Format("The guide type is not found: {0}", m_eGuideType));
                break;
        }

        if (strName != null)
        {
            if (m_kGuide != null)
            {
                GameObject.Destroy(m_kGuide);
            }
            m_kGuide = null;
            m_kGuide = ResourceMgr.LoadUIResources("UI/" + strName);
            m_kGuideScript = m_kGuide.GetComponentInChildren<UIGuideBase>();
            // For the weapon type, Show is not called on the loaded overlay.
            if ((int)GuideType.GuideType_Weapon != m_eGuideType)
                m_kGuideScript.Show(m_kParent);
        }
    }
}
