/*
 * Builds the remote player list once in Start. For every non-robot entry from
 * SYSRemotePlayerSystem it clones the template item under the grid and fills it, then destroys the
 * template. The grid is repositioned every frame. Closing plays the panel animation backwards and
 * asks UIManager to close the UI 0.3 seconds later.
 */
using UnityEngine;

public class UIRemotePlayers : MonoBehaviour {
    public GameObject   m_kBtnClose;    

    public GameObject   m_kGridBase;
    public GameObject   m_kRemotePlayerBaseItem;
    public UIRemotePlayerDetailedInfo   m_panRemotePlayerDetailedInfo;

    public GameObject m_kAnimationPanel;

    void Awake()
    {
    }
    private const int m_nMaxRemotePlayers = 50;
    /// <summary>
    /// Rows are stored in creation order and robots are skipped, so an index counts only the
    /// players shown.
    /// </summary>
    private UIRemotePlayerBaseItem[] m_kRemotePlayerBaseItems = new UIRemotePlayerBaseItem[m_nMaxRemotePlayers];

	// Use this for initialization
	void Start () {
        UIEventListener.Get(m_kBtnClose).onClick += OnClose;

        m_panRemotePlayerDetailedInfo.gameObject.SetActive(false);

        System.Collections.Generic.Dictionary<uint, SYSRemotePlayerSystem.RemotePlayer> kDict = Singleton<SYSRemotePlayerSystem>.Instance().GetRemotePlayerInfo();
        int iIndex = 0;
        foreach (var remotePlayerItem in kDict)
        {
            if (remotePlayerItem.Value.bRobot)
            {
                continue;
            }
            GameObject kNewItem = NGUITools.AddChild(m_kGridBase.gameObject, m_kRemotePlayerBaseItem);
            m_kRemotePlayerBaseItems[iIndex] = kNewItem.GetComponent<UIRemotePlayerBaseItem>();
            m_kRemotePlayerBaseItems[iIndex].FillRemotePlayerBaseItem(remotePlayerItem.Value);
            m_kRemotePlayerBaseItems[iIndex].gameObject.SetActive(true);
            ++iIndex;                
        }

        // The template is destroyed only after every clone has been made from it.
        Destroy(m_kRemotePlayerBaseItem);
	}

    void Update()
    {
        UIGrid kUIGrid = m_kGridBase.GetComponent<UIGrid>();
        if (kUIGrid != null)
        {
            kUIGrid.Reposition();
        }
    }

    void OnClose(GameObject go)
    {
        // CloseUI is invoked by name after the reversed animation starts, so renaming that method
        // stops the panel from closing.
        Invoke("CloseUI", 0.3f);
        ResourceMgr.ReplayAnimatioinBackwards(m_kAnimationPanel, 1.5f);
    }

    private void CloseUI()
    {
        Singleton<UIManager>.Instance().CloseRemotePlayerUI();
    }

    private void OnReturn()
    {
        OnClose(null);
    }
}
