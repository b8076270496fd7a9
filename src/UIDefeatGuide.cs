/*
 * Runs a horizontally scrolled defeat-guide panel with one item per open guide type. Update polls
 * SYSDefeatGuideSystem's dirty flag; when the flag changes, refreshUI rebuilds the items 447 units
 * apart and the spring panel centres on the system's top type. The arrow buttons step one item
 * from the item nearest the centre, and updateArrow hides each arrow at its end of the scroll.
 * Close buttons go through UIManager, and return buttons switch back to the main panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIDefeatGuide : MonoBehaviour {
	public bool m_bShowFrontUI = false;
	public GameObject m_kFrontUI;
	public SpringPanel m_kSpringPanel;
	public GameObject m_kDragPanel;
	public GameObject m_kGrid;
	public GameObject m_kItemSeed;
	public GameObject m_kClose;
	public UIDefeatRes m_kRes;
	public GameObject m_kArrowLeft;
	public GameObject m_kArrowRight;
	
	public GameObject m_kMainPanel;
	public GameObject m_kResPanel;
	public GameObject m_kResPanelReturn;
	public GameObject m_kResPanelClose;
	public GameObject m_kStrategyPanel;
	public GameObject m_kStrategyPanelReturn;
	public GameObject m_kStrategyPanelClose;
	/// <summary>
	/// Starts at -1, so the first Update rebuilds the items unless the system's flag is also -1.
	/// </summary>
	int m_nDefeatShowDirtyflag = -1;
	void Awake()
	{
		UIEventListener.Get(m_kResPanelClose).onClick += onClose;
		UIEventListener.Get(m_kStrategyPanelClose).onClick += onClose;
		UIEventListener.Get(m_kResPanelReturn).onClick += onReturn;
		UIEventListener.Get(m_kStrategyPanelReturn).onClick += onReturn;
		UIEventListener.Get(m_kArrowLeft).onClick += onArrow;
		UIEventListener.Get(m_kArrowRight).onClick += onArrow;
		
		m_kRes.Init();
	}
	
	void OnReturn()
	{
		onClose(null);
	}
	
	void onArrow(GameObject kGo)
	{
		int nCurIndex = getCurIndex();
		if (kGo == m_kArrowLeft)
		{
			nCurIndex--;
		}
		else if (kGo == m_kArrowRight)
		{
			nCurIndex++;
		}
		
		centerToIndex(nCurIndex);
	}

	/// <summary>
	/// The front UI is shown while this panel is enabled and hidden while it is disabled; OnDestroy
	/// shows it again.
	/// </summary>
	void OnEnable () 
	{
		if(m_kFrontUI != null)
		{
			m_kFrontUI.SetActive(true);
		}
	}
	
	void OnDisable()
	{
		if(m_kFrontUI != null)
		{
			m_kFrontUI.SetActive(false);
		}
	}
	
	void OnDestroy()
	{
		if(m_kFrontUI != null)
		{
			m_kFrontUI.SetActive(true);
		}
	}
	
	void Update()
	{
		if (m_nDefeatShowDirtyflag != Singleton<SYSDefeatGuideSystem>.Instance().GetShowDirtyflag())
		{
			// Destroy in clearItem is deferred to the end of the frame, so the old items are still
			// inactive children when CenterToType runs next; it skips them by checking activeSelf.
			refreshUI();
			CenterToType(Singleton<SYSDefeatGuideSystem>.Instance().GetTopItemType());
			m_nDefeatShowDirtyflag = Singleton<SYSDefeatGuideSystem>.Instance().GetShowDirtyflag();
		}
		
		updateArrow();
	}
	
	void refreshUI()
	{
		clearItem();
		
		List<EBattleGuideType> openList = Singleton<SYSDefeatGuideSystem>.Instance().GetDefeatGuideOpenList();
		for (int i = 0; i < openList.Count; ++i)
		{
			GameObject go = NGUITools.AddChild(m_kGrid, m_kItemSeed);
			go.SetActive(true);
			go.GetComponent<UIDefeatGuideItem>().SetGuideType(openList[i]);
			go.transform.localPosition = new Vector3(i * 447, go.transform.localPosition.y, go.transform.localPosition.z);
		}
	}
	
	void updateArrow()
	{
		int nSize = m_kGrid.transform.childCount;
		// Panel x runs from 0 at the first item to -(n-1)*447 at the last, with a 5-unit margin at
		// each end. With 3 items, the right arrow hides below -889 and the left arrow hides above
		// -5.
		float fMax = -((nSize - 1) * 447);
		float fPosX = m_kDragPanel.transform.localPosition.x;
		
		if (fPosX < fMax + 5)
		{
			m_kArrowRight.SetActive(false);
		}
		else
		{	
			m_kArrowRight.SetActive(true);
		}
		
		if (fPosX > -5)
		{
			m_kArrowLeft.SetActive(false);
		}
		else
		{
			m_kArrowLeft.SetActive(true);
		}
	}
	
	void clearItem()
	{
		for (int i = 0; i < m_kGrid.transform.childCount; ++i)
		{
			m_kGrid.transform.GetChild(i).gameObject.SetActive(false);
			GameObject.Destroy(m_kGrid.transform.GetChild(i).gameObject);
		}
	}
	
	void onClose(GameObject kGo)
	{
		// m_bShowFrontUI is passed to UIManager.CloseDefeatUI; the return buttons call
		// SetMainPanel instead.
		Singleton<UIManager>.Instance().CloseDefeatUI(m_bShowFrontUI);
	}
	
	void onReturn(GameObject kGo)
	{
		SetMainPanel();
	}
	
	public void SetMainPanel()
	{
		m_kMainPanel.SetActive(true);
		m_kResPanel.SetActive(false);
		m_kStrategyPanel.SetActive(false);
	}
	
	public void SetResPanel()
	{
		m_kMainPanel.SetActive(false);
		m_kResPanel.SetActive(true);
		m_kStrategyPanel.SetActive(false);
	}
	
	public void SetStrategyPanel()
	{
		m_kMainPanel.SetActive(false);
		m_kResPanel.SetActive(false);
		m_kStrategyPanel.SetActive(true);
	}

	void Start()
	{
		UIEventListener.Get(m_kClose).onClick += onClose;
	}
	
	public void CenterToType(EBattleGuideType eType)
	{
		for (int j = 0; j < m_kGrid.transform.childCount; ++j)
		{
			UIDefeatGuideItem kItem = m_kGrid.transform.GetChild(j).gameObject.GetComponent<UIDefeatGuideItem>();
			if (kItem.gameObject.activeSelf && kItem.GetGuideType() == eType)
			{
				// The panel is offset by the negative of the item's x so that the item sits at the
				// centre.
				m_kSpringPanel.target = new Vector3(-kItem.transform.localPosition.x, kItem.transform.localPosition.y, kItem.transform.localPosition.z);
				m_kSpringPanel.enabled = true;
				break;
			}
		}
	}
	
	void centerToIndex(int nIndex)
	{
		// Clamps the index into the child range, so an arrow pressed past either end stays on the
		// first or last item.
		if (nIndex < 0)
		{
			nIndex = 0;
		}
		if (nIndex >= m_kGrid.transform.childCount)
		{
			nIndex = m_kGrid.transform.childCount - 1;
		}
		
		float fPosX = m_kGrid.transform.GetChild(nIndex).localPosition.x;
		m_kSpringPanel.target.x = -fPosX;
		m_kSpringPanel.enabled = true;
	}
	
	/// <summary>
	/// Returns the index of the item nearest the visible centre, which is -panel x. For example, a
	/// panel at -500 with items at 0, 447 and 894 gives 1. Ties keep the lower index, and no
	/// children gives 0.
	/// </summary>
	int getCurIndex()
	{
		Vector3 kPos = m_kSpringPanel.transform.localPosition;
		float fCenter = -kPos.x;
		
		int nResultIndex = 0;
		
		float fDelta = 100000;
		for (int i = 0; i < m_kGrid.transform.childCount; ++i)
		{
			UIDefeatGuideItem kItem = m_kGrid.transform.GetChild(i).gameObject.GetComponent<UIDefeatGuideItem>(); 
			float __fDelta = Mathf.Abs(kItem.transform.localPosition.x - fCenter);
			if (__fDelta < fDelta)
			{
				fDelta = __fDelta;
				nResultIndex = i;
			}
		}
		
		return nResultIndex;
	}
}
