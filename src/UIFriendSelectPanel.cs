/*
 * Holds a fixed pool of 20 select rows under a grid. Init creates and binds them, Reset hides them
 * and clears the selection, and AddItem fills them in order. Row clicks arrive through
 * SetSelectFriend. OK passes the selected player ID to the handler set by SetSelectFriendFunc and
 * hides the panel; close only hides it.
 */
using UnityEngine;

public class UIFriendSelectPanel : MonoBehaviour {
    public GameObject m_kBtnClose;
    public GameObject m_kBtnOK;
    public bool m_bShowAddBtn = false;
    int m_iSelectPlayerID = 0;

    public GameObject m_kGirdBase;
    public GameObject m_kUIFriendSelectItem;
    /// <summary>
    /// Sized to match ms_nMaxReqFriendItemCount.
    /// </summary>
    UIFriendSelectItem[] m_kBaseItems = new UIFriendSelectItem[20];
    const int ms_nMaxReqFriendItemCount = 20;
    /// <summary>
    /// Index of the next row AddItem fills; Reset sets it back to 0.
    /// </summary>
    int m_iShowIndex = 0;

    public delegate void FuncSelectFriend(int iPlayerID);
    public event FuncSelectFriend m_kHandlerFunc;

    void Start()
    {
    }

    public void Init()
    {
        for(int i = 0; i < ms_nMaxReqFriendItemCount; ++i)
        {
            GameObject kTempGo = NGUITools.AddChild(this.m_kGirdBase.gameObject, this.m_kUIFriendSelectItem);
            this.m_kBaseItems[i] = kTempGo.GetComponent<UIFriendSelectItem>();
            if (this.m_kBaseItems[i] != null)
            {
                this.m_kBaseItems[i].Init(this, i, m_bShowAddBtn);
                this.m_kBaseItems[i].gameObject.SetActive(false);
            }
            
        }
        // The template is hidden so only the clones show.
        this.m_kUIFriendSelectItem.SetActive(false);

        UIEventListener.Get(this.m_kBtnClose).onClick += this.OnBtnCloseClick;
        UIEventListener.Get(this.m_kBtnOK).onClick += this.OnBtnOKClick;
    }

    public void SetSelectFriendFunc(FuncSelectFriend Func)
    {
        // Assigning replaces any earlier handler instead of adding another.
        this.m_kHandlerFunc = Func;
    }

    public void Reset()
    {
        for (int i = 0; i < ms_nMaxReqFriendItemCount; ++i)
        {
            if (this.m_kBaseItems[i] != null)
            {
                this.m_kBaseItems[i].gameObject.SetActive(false);
                this.m_kBaseItems[i].SetSelectData(false);
            }
        }
        this.m_iShowIndex = 0;
        this.m_iSelectPlayerID = 0;
    }

    public void AddItem(sanguoprotocol.FriendData rData)
    {
        // Records past the twentieth are dropped without notice.
        if (this.m_iShowIndex >= ms_nMaxReqFriendItemCount)
        {
            return;
        }

        // A slot with no row component is not filled and the index does not advance, so that
        // record is not shown.
        if (this.m_kBaseItems[this.m_iShowIndex] != null)
        {
            this.m_kBaseItems[this.m_iShowIndex].gameObject.SetActive(true);
            this.m_kBaseItems[this.m_iShowIndex].SetData(rData);
            m_iShowIndex++;
        }
    }

    void OnBtnCloseClick( GameObject go )
    {
        this.CloseUI();
    }

    void OnEnable()
    {
        // Each time the panel is shown, its opening animation replays and the grid lays out again.
        ResourceMgr.ReplayAnimatioinForwards(this.gameObject, 1.5f);

        var garid = this.m_kGirdBase.GetComponent<UIGrid>();
        if (garid != null)
        {
            garid.repositionNow = true;
        }
    }

    void CloseUI()
    {
        this.gameObject.SetActive(false);
    }

    void OnBtnOKClick(GameObject go)
    {
        if (this.m_kHandlerFunc != null)
        {
            // Passes 0 when no row has been selected since the last Reset.
            this.m_kHandlerFunc(this.m_iSelectPlayerID);
        }

        this.gameObject.SetActive(false);
    }

    public void SetSelectFriend(int iPlayerID, int iIndex)
    {
        for (int i = 0; i < ms_nMaxReqFriendItemCount; ++i)
        {
            if (this.m_kBaseItems[i] != null)
            {
                this.m_kBaseItems[i].SetSelectData(iIndex == i);
            }
        }
        this.m_iSelectPlayerID = iPlayerID;
    }
}
