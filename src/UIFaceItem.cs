/*
 * One chat-face entry in the face picker. It loads the face image, remembers its ID, and forwards
 * clicks to the owning picker, which then toggles the selection marker on every entry.
 */
using UnityEngine;

public class UIFaceItem : MonoBehaviour {
    public UIFaceSelect m_kMainPanel;       //主界面
    public UITexture m_kTexFace;            //表情图片
    public GameObject m_kSelect;            //选择状态

    private int m_nFaceId;                  //表情ID

	public void SetData(int nId)
    {
        CSVChatFace.Item Item = CSVChatFace.Instance().GetItem(nId);
        // An unknown ID leaves the item's active state and stored ID unchanged.
        if (null == Item)
        {
            return;
        }
        //加载图片
        RenderUtility.LoadUITexture(m_kTexFace, Item.strPath, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
        //记录面情ID
        m_nFaceId = nId;
        gameObject.SetActive(true);
    }

    void OnClick()
    {
        //通知主界面选定成功
        m_kMainPanel.SelectFace(m_nFaceId);
    }

    //选择状态
    public void Select(bool flag)
    {
        m_kSelect.SetActive(flag);
    }

    public int GetId()
    {
        return m_nFaceId;
    }
}
