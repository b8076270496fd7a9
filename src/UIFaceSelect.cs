/*
 * Builds a chat-face picker from every face config entry and tracks one selected face. On confirm,
 * it raises the selection event with a one-element ID list and then destroys itself. Closing
 * destroys the picker without raising the event.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFaceSelect : MonoBehaviour {

    public GameObject m_kBtnClose;              //关闭界面
    public GameObject m_kBtnConfirm;            //确认按钮
    public UIFaceItem m_kItem;                  //表情项模板
    public UIGrid m_kGrid;                      //节点

    private int m_nSelectId;                    //选择的表情ID
    private List<UIFaceItem> m_kFaceItemList = new List<UIFaceItem>();//表情列表项

    public event OnListItemSelect m_eventOnFaceSelect;
	// Use this for initialization
	void Start () 
    {
        foreach (KeyValuePair<int, CSVChatFace.Item> item in CSVChatFace.Instance().m_kItems)
        {
            CSVChatFace.Item Item = item.Value;
            GameObject gameObject = NGUITools.AddChild(m_kGrid.gameObject, m_kItem.gameObject);
            UIFaceItem itemTemplate = gameObject.GetComponent<UIFaceItem>();
            // A clone missing the item component ends setup here, so later faces and both button
            // listeners are never added.
            if (null == itemTemplate)
            {
                return;
            }
            itemTemplate.SetData(Item.id);
            m_kFaceItemList.Add(itemTemplate);
        }

        //监听关闭事件
        UIEventListener.Get(m_kBtnClose).onClick                += OnClose;

        //监听确认按钮
        UIEventListener.Get(m_kBtnConfirm).onClick              += OnConfirm;

    }

    //监听界面关闭
    void OnClose(GameObject kGo)
    {
        Destroy(gameObject);
    }

    //监听表情选定
    void OnConfirm(GameObject kGo)
    {
        List<int> list = new List<int>();
        // If nothing was selected, this sends the default value 0.
        list.Add(m_nSelectId);
        if (null != m_eventOnFaceSelect)
        {
            m_eventOnFaceSelect(list);
        }

        //关闭界面
        Destroy(gameObject);
    }

    //选定表情
    public void SelectFace(int nId)
    {
        // Only entries with a matching ID are highlighted. If none match, all entries are cleared
        // and the previous selection ID is kept.
        for (int i = 0; i < m_kFaceItemList.Count; ++i)
        {
            if (m_kFaceItemList[i].GetId() == nId)
            {
                m_nSelectId = nId;
                m_kFaceItemList[i].Select(true);
            }
            else
            {
                m_kFaceItemList[i].Select(false);
            }
        }
    }
}
