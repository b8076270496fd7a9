/*
 * Full-screen activity list that rebuilds its drag panel whenever SYSActivitySystem's dirty flag
 * changes. Each open activity that is marked necessary and has an open or close time becomes a
 * UIActivityItem.UIData entry. The close button shuts UI_ACTIVITY_GAME.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIActivityMain : MonoBehaviour
{
    public UT_UIDragPanel m_kDragPanl;

    public GameObject m_kBtnClose;
    public Transform m_kScrollBarFore;
    public Transform m_kScrollBarBG;

    private float mDragPercent = 0;
    private float mDragLength;

    private int mDirty = -1;


    void Start()
    {
        UIEventListener.Get(m_kBtnClose).onClick += OnBtnClose;
        // Difference between the background and foreground scroll bar heights.
        mDragLength = m_kScrollBarBG.localScale.y - m_kScrollBarFore.localScale.y;
        mDirty = SYSActivitySystem.Instance().GetDirtyFlag();
        RefreshData();
    }

    void Update()
    {
        
        if (mDirty != SYSActivitySystem.Instance().GetDirtyFlag())
        {
            mDirty = SYSActivitySystem.Instance().GetDirtyFlag();
            RefreshData();
        }
    }

    void OnBtnClose(GameObject go)
    {
        OnTitleReturn();
    }

    void OnTitleReturn()
    {
        UIManager.Instance().CloseUI(FULLSCREENUI.UI_ACTIVITY_GAME);
    }
    void OnReturn()
    {
        UIManager.Instance().CloseUI(FULLSCREENUI.UI_ACTIVITY_GAME);
    }

    void RefreshData()
    {
        List<int> activitys = SYSActivitySystem.Instance().GetOpenActivity();
        List<object> list = new List<object>();


        foreach (int act in activitys)
        {
            SYSAcivityBase sysbase = SYSActivitySystem.Instance().GetAcivity(act);
            if(sysbase == null)
            {
                continue;
            }
            if (!sysbase.m_bNeccessary)
            {
                continue;
            }
            // With both times zero, the item would have no countdown to show, so the activity is
            // left out.
            if (sysbase.m_nNextCloseTime == 0 && sysbase.m_nNextOpenTime == 0)
            {
                continue;
            }
            UIActivityItem.UIData data = new UIActivityItem.UIData();
            data.mActivityID = act;
            data.mCloseTime = sysbase.m_nNextCloseTime;
            data.mOpenTime = sysbase.m_nNextOpenTime;
            list.Add(data);
        }

        m_kDragPanl.SetData(list);
    }
}
