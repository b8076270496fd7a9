/*
 * Creates and owns fifteen HP bars cloned from one template, giving each its array index as its
 * global index. It forwards show, hide, in-use and skill-target calls to the bars by index. Awake
 * clones first and scales second, because scaling walks the filled array.
 */
using System;
using UnityEngine;

public class UIHPBarMgr : MonoBehaviour 
{
    private const int ms_nMaxLen = 15;

    public UnityEngine.GameObject m_kItem;
    public UnityEngine.GameObject m_kPanel;

    private UIHPBarItem[] m_kUIItems = new UIHPBarItem[ms_nMaxLen];

	void Awake () 
	{
        cloneItems();
        setPanelScale();
	}

    private void setPanelScale() 
    {
        float fScreenWidth = Screen.width;
        float fScreenHeight = Screen.height;
        float fScale;
        // Fits a 960×640 reference to the screen using the smaller ratio. On 1920×1080 the ratios
        // are 2 and 1.6875, so fScale is 1.6875; the panel gets the inverse and each bar gets
        // fScale.
        if (fScreenWidth / 960 < fScreenHeight / 640)
            fScale = fScreenWidth / 960;
        else
            fScale = fScreenHeight / 640;

        m_kPanel.transform.localScale = new Vector3(1/fScale, 1/fScale,1);


        foreach (UIHPBarItem item in m_kUIItems)
        {
            item.gameObject.transform.localScale = new Vector3(fScale, fScale, 1f);
        }
             
    
    }

    private void cloneItems()
    {
        for (int i = 0; i < ms_nMaxLen; ++i)
        {
            GameObject go = NGUITools.AddChild(m_kItem.transform.parent.gameObject, m_kItem);

            go.transform.localScale = m_kItem.transform.localScale;
            m_kUIItems[i] = go.GetComponent<UIHPBarItem>();
            m_kUIItems[i].SetGlobalIndex(i);

            // Only the first ten clones are activated here; the rest keep the template's active
            // state.
            if (i < 10)
            {
                go.SetActive(true);
            }
        }

        GameObject.Destroy(m_kItem);
    }

    public void HideAll()
    {
        foreach(UIHPBarItem item in m_kUIItems)
        {
            item.LogicHide();
        }
    }
	
    public void OnDestroy()
    {
        foreach(UIHPBarItem item in m_kUIItems)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }

        UnityEngine.Object.Destroy(gameObject);
    }

    /// <summary>
    /// nGID is used as the array index without a check, so it must be 0–14.
    /// </summary>
    public void Show(int nGID, bool bShow)
    {
        if(bShow)
        {
            m_kUIItems[nGID].LogicShow();
        }
        else
        {
            m_kUIItems[nGID].LogicHide();
        }
    }

    public void ShowAll()
    {
        foreach(UIHPBarItem item in m_kUIItems)
        {
            item.LogicShow();
        }
    }

    public void SetNotInUse(int nIndex)
    {
        if(nIndex >=0 && nIndex < ms_nMaxLen)
        {
            m_kUIItems[nIndex].SetInUse(false);
        }
    }

    public void ClearSkillTargetFlag()
    {
        foreach(UIHPBarItem kItem in m_kUIItems)
        {
            kItem.ShowSkillTargetFlag(false, UIHPBarItem.COLOR.RED);
        }
    }

    public void ShowSkillTagetFlag(ESide side, int nIndex, bool bShow, UIHPBarItem.COLOR eClr)
    {
        // Red-side indexes are used as they are and other sides are shifted by five: blue index 2
        // targets bar 7.
        int nFinalIndex = (side == ESide.S_Red ? nIndex : nIndex + 5);
        m_kUIItems[nFinalIndex].ShowSkillTargetFlag(bShow, eClr);
    }

    public void ShowAllSkillTargetFlags(bool bShow, UIHPBarItem.COLOR eClr)
    {
        foreach(UIHPBarItem kItem in m_kUIItems)
        {
            kItem.ShowSkillTargetFlag(bShow, eClr);
        }
    }
}
