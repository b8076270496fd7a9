/*
 * Lists the events recorded for dispatched cards, with expandable rows. Each time the panel is
 * enabled it asks the dispatch system for the record. Update redraws when the record's dirty flag
 * changes. ShowDetail lets a row that opens or closes push the rows below it down or back up.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDispatchEventRecord : MonoBehaviour
{
    public GameObject m_kItem;
    public GameObject m_kGrid;
    public GameObject m_kClose;
    
    List<UIDispatchEventRecordItem> kList = new List<UIDispatchEventRecordItem>();

    /// <summary>
    /// The flag is captured while the component is built; later changes are caught by Update.
    /// </summary>
    int m_nEventFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_DispatchEventRecord);

    // Use this for initialization
    void Awake()
    {
        InitUI();
    }

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(m_kClose).onClick += OnClose;
    }

	void OnEnable()
	{
		// The request is sent on every enable, so reopening the panel fetches a fresh record.
		SysDispatch.Instance().OnReqDispatchEventRecord();
	}

    void Update()
    {
        int nEventFlag = PlayerData.Instance().GetDataDirtyFlag(DataTypeIndex.DTI_DispatchEventRecord);
        if(m_nEventFlag != nEventFlag)
        {
            RefreshUI();

            m_nEventFlag = nEventFlag;
        }
	}

    void InitUI()
    { 
        // The template is hidden before cloning, so every clone starts inactive until RefreshUI
        // fills it.
        int nCount = SysDispatch.Instance().GetMaxEventRecordCount();

        m_kItem.SetActive(false);

        for (int i = 0; i < nCount; ++i)
        {
            GameObject item = NGUITools.AddChild(m_kGrid, m_kItem);

            kList.Add(item.GetComponent<UIDispatchEventRecordItem>());
        }
        RefreshUI();
    }

    public void RefreshUI()
    {
        foreach (var data in kList)
        {
            data.gameObject.SetActive(false);
        }

        sanguoprotocol.SCAccreditEventList pkEventRecord = SysDispatch.Instance().GetDispatchEventRecord();
        if (pkEventRecord == null || pkEventRecord.events == null)
        {
            return;
        }
        
        // Event i goes into row i along with its index, which the row later passes back to
        // ShowDetail.
        for(int i = 0; i < pkEventRecord.events.Count; i++)
        {
            kList[i].SetData((int)pkEventRecord.events[i], i);

            kList[i].gameObject.SetActive(true);
        }
        m_kGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    void OnClose(GameObject kGo)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Rows after nIndex move down by offset; a negative offset moves them back up. For example,
    /// nIndex 2 and offset 101 lower rows 3 onward by 101.
    /// </summary>
    public void ShowDetail(int nIndex, float offset)
    {
        for( int i = 0; i< kList.Count; i ++ )
        {
            if (i > nIndex)
            {
                kList[i].transform.localPosition -= new Vector3(0, offset, 0);
            }
        }
    }
}
