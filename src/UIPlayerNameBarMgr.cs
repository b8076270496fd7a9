/*
 * Keeps a fixed pool of name-bar items cloned from one template, hands free ones out, takes them
 * back, and hides or shows them as other screens open and close. Awake registers the singleton and
 * builds the pool, and the template is destroyed afterward. Start subscribes to screen changes and
 * OnDestroy unsubscribes. Each frame Update either hides every bar while a screen outside the UI
 * manager's list is open, or reactivates the bars marked in use and rescales the panel and bars to
 * the current screen size.
 */
using UnityEngine;

public class UIPlayerNameBarMgr : MonoBehaviour 
{
    private static UIPlayerNameBarMgr ms_kInstance = null;
    public static UIPlayerNameBarMgr Instance { get { return ms_kInstance; } }

    /// <summary>
    /// Pool size of 51 bars; once all are in use, GetFreeNameBar logs an error and returns null.
    /// </summary>
    private const int ms_nMaxLen = 6 * 8 + 3;
    public GameObject m_kItem;
    public GameObject m_kPanel;

    private UIPlayerNameBarItem[] m_kUIItems = new UIPlayerNameBarItem[ms_nMaxLen];

    private void Awake()
    {
        if (ms_kInstance == null)
        {
            ms_kInstance = this;
        }
        else
        {
            Debug.LogError("UIPlayerNameBarMgr is a singleton!?");
        }

        _cloneItems();
    }

    private void Start()
    {
        MessageDispatcher.Instance().m_kScreenChange += OnScreenChange;
    }

    private void OnScreenChange()
    {	
		RefreshScale();
    }
	
	private void RefreshScale()
	{
		float fAuthWidth = Screen.width;
        float fAuthHeight = Screen.height;

        // Example: a 1920x1080 screen gives 2 and 1.6875; the smaller value, 1.6875, scales each
        // bar up and the panel down by its inverse, about 0.593.
        float fScaleX = fAuthWidth / 960;
        float fScaleY = fAuthHeight / 640;

        float fScaleAdaptedByMinSize = (fScaleX < fScaleY) ? fScaleX : fScaleY;

        m_kPanel.transform.localScale = new Vector3(1.0f / fScaleAdaptedByMinSize, 1.0f / fScaleAdaptedByMinSize, 1);

		for( int i=0; i<m_kUIItems.Length; ++i )
		{
            m_kUIItems[i].transform.localScale = new Vector3(fScaleAdaptedByMinSize, fScaleAdaptedByMinSize, 1);;
		}
	}

    void OnDestroy()
    {
        MessageDispatcher.Instance().m_kScreenChange -= OnScreenChange;
    }

    private void Update()
    {
		// While such a screen is open, every active bar is hidden; after it closes, the in-use
		// loop below brings them back.
		if( Singleton<UIManager>.Instance().AnyNotInListScreenOpen() )
		{
			foreach (UIPlayerNameBarItem nameBar in m_kUIItems)
			{
				if (nameBar.gameObject.activeSelf)
				{
					nameBar.gameObject.SetActive(false);
				}
			}
			return;
		}
		
        foreach (UIPlayerNameBarItem nameBar in m_kUIItems)
        {
            if (nameBar.m_bInUse)
            {
                if (!nameBar.gameObject.activeSelf)
                    nameBar.gameObject.SetActive(true);
            }
        }
		
		RefreshScale();
    }

    /// <summary>
    /// Clones are added under the template's parent and keep its scale. The template is destroyed
    /// afterward, so this must run only once, before anything else reads m_kItem.
    /// </summary>
    private void _cloneItems()
    {
        // Create item
        for (int i = 0; i < ms_nMaxLen; ++i)
        {
            GameObject item = NGUITools.AddChild(m_kItem.transform.parent.gameObject, m_kItem);
            item.transform.localScale = m_kItem.transform.localScale;

            m_kUIItems[i] = item.GetComponent<UIPlayerNameBarItem>() as UIPlayerNameBarItem;
            item.SetActive(false);
        }

        Destroy(m_kItem);
    }

    /// <summary>
    /// This does not set m_bInUse, so repeated calls return the same bar until the caller marks it
    /// as in use.
    /// </summary>
    public UIPlayerNameBarItem GetFreeNameBar()
    {
        foreach (UIPlayerNameBarItem item in m_kUIItems)
        {
            if (!item.m_bInUse)
            {
                return item;
            }
        }

        Debug.LogError("There should be item to be used");
        return null;
    }

    public void Release(UIPlayerNameBarItem kItem)
    {
        // Releasing a bar both frees it for GetFreeNameBar and hides it; Update never reactivates
        // a bar whose m_bInUse is false.
        kItem.m_bInUse = false;
        kItem.gameObject.SetActive(false);
    }

    public void ShowAll(bool bShow)
    {
        this.gameObject.SetActive(bShow);
    }

}
