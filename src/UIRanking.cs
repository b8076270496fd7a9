/*
 * Shows a horizontally dragged strip of ranking titles, one per CSVTopList row, and tells a
 * UIRankingItem which ranking to display. Every frame Refresh measures each title's horizontal
 * offset from the drag panel, then scales, raises and colors the title by how close it is. The
 * title within half a cell becomes the current type, and Update forwards each change once through
 * SetType. Press and drag events on titles separate taps from drags, and a tap springs the strip
 * to the tapped title.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIRanking : MonoBehaviour 
{
	public UIDraggablePanel	m_kDragPanelTitle;
	public UIRankingItem	m_kItem;
	public UIGrid			m_kGrid;
	public GameObject		m_kBtnClose;
	public GameObject		m_kTitle;
	public SpringPanel		m_kSp;
	public Vector3			LableSmallSize;
	public Color			LableSmallColor;
	public Vector3			LableNormalSize;
	public Color			LableNormalColor;
	public float			m_fTitleNormalYPos;
	public float			m_fTitleSmallYPos;
	
	private List<CSVTopList.Item>			m_CSVRankingItems	= new List<CSVTopList.Item>();			//排行榜引用
	private Dictionary<int, UITexture>      m_TitleRank			= new Dictionary<int, UITexture>();		//所有标题
	private int m_curRankType = -1;															//当前标题
	private bool m_bTypeChanged = false;
    private bool m_bDragged = false;
    
	const string titleFilePath = "UI/Ranking/";
	
	void Awake()
	{
	    foreach (var v in CSVTopList.Instance().m_kItems)
		{
			m_CSVRankingItems.Add(v.Value);
			// Each title is a clone of the template under the grid. Its texture is keyed by the
			// CSV row key, which is the ranking type later sent to SetType.
			GameObject title = NGUITools.AddChild(m_kGrid.gameObject, m_kTitle);
            UIEventListener.Get(title).onDrag += OnNameDrag;
            UIEventListener.Get(title).onPress += OnNamePress;
            UITexture tex = title.GetComponentInChildren<UITexture>();
            RenderUtility.LoadUITexture(tex, titleFilePath + v.Value.strTexName, RenderUtility.MATERIALTYPE.MT_UNLIT_TRANSPARENT_COLORED);
			m_TitleRank.Add(v.Key, tex);
		}
        Destroy(m_kTitle);
		m_kTitle = null;
		UIEventListener.Get(m_kBtnClose).onPress += OnClose;
	}
	
	// Use this for initialization
	void Start ()
	{
		//转到起始位置
		m_kGrid.transform.localPosition = new Vector3(-m_kGrid.cellWidth, 0, 0);
    }


	void OnClose(GameObject go, bool press)
	{
		if (!press)
		{
			Singleton<UIManager>.Instance().CloseRanking();
		}
	}

	void OnReturn()
    {
        Singleton<UIManager>.Instance().CloseRanking();
    }
	
	// Update is called once per frame
	void Update() 
	{
		Refresh();
		if (m_bTypeChanged)
		{
			 m_bTypeChanged = false;
			 m_kItem.SetType(m_curRankType);
		}
	}
	
	
	/// <summary>
    /// 每帧刷新,标签居中效果(位置 + 大小 + 颜色)
    /// </summary>
	void Refresh()
	{
		int curType = -1;
		foreach (var v in m_TitleRank)
		{
			UITexture label = v.Value;
			Vector3 relYaxisPosition = Utility.CalcRelationPostion(m_kDragPanelTitle.transform, label.transform.parent);
			float dis = 0.0f;
			//计算出最终值
			if (Mathf.Abs(relYaxisPosition.x) > m_kGrid.cellWidth)
			{
				dis = 0.0f;
			}
			else
			{
			    // Example: with a cellWidth of 200 and an offset of 50, dis is 0.75, so size and
			    // height blend three quarters of the way from small to normal.
			    dis = 1.0f - Mathf.Abs(relYaxisPosition.x) / m_kGrid.cellWidth;
			}
			//插入距离
			Vector3 sizeResult = Vector3.Lerp(LableSmallSize, LableNormalSize, dis);
			//插值Y坐标
			float yResult = m_fTitleSmallYPos + dis * (m_fTitleNormalYPos - m_fTitleSmallYPos);
			label.transform.localScale = sizeResult;
			label.transform.localPosition = new Vector3(label.transform.localPosition.x, yResult, label.transform.localPosition.z);
			//颜色
			if (Mathf.Abs(relYaxisPosition.x) < m_kGrid.cellWidth * 0.5f)
			{
				// Only a title within half a cell counts as current. If none is, curType stays -1,
				// and that value is also forwarded as a change.
				curType = v.Key;
				label.color = LableNormalColor;
			}
			else
			{
				label.color = LableSmallColor;
			}
		}
		//TYPE改变一次
		if (curType != m_curRankType)
		{
			m_bTypeChanged = true;
			m_curRankType = curType;							
		}
	}
	
	void OnNameClick(GameObject go)
    {
        int i = 0;
        int childIndex = -1;
		int fixedType = -1;
        foreach (var v in m_TitleRank)
        {
            // childIndex is the title's position in m_TitleRank's enumeration, and it is used as
            // the title's slot in the grid.
            if (v.Value.transform.parent.gameObject == go)
            {
                childIndex = i;
				fixedType = v.Key;
                break;
            }
            i++;
        }
		
		//计算出SpringPanel的X值
		if (m_curRankType == fixedType || fixedType == -1)
		{
			return;
		}
		float x = (childIndex - 1) * m_kGrid.cellWidth;//原因是再向前滚一位
		// Example: a childIndex of 3 with a cellWidth of 200 sets the spring target to -400.
		m_kSp.target.x = -x;
		m_kSp.enabled = true;
    }
	
	void OnNamePress(GameObject go, bool bPress)
    {
        m_kDragPanelTitle.Press(bPress);
        // A release counts as a tap only if no drag arrived since the press; both events are also
        // passed on to the drag panel.
        if (bPress == true)
        {
            m_bDragged = false;
        }
        else
        {
            if (!m_bDragged)
            {
                OnNameClick(go);
            }
        }
    }
	
	void OnNameDrag(GameObject go, Vector2 fDelta)
    {
        m_bDragged = true;
        m_kDragPanelTitle.Drag();
    }
}
