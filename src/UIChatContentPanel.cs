/*
 * Keeps a pool of up to 30 chat rows, cloned from a template under the grid, and fills them from a
 * message list. RefreshMsg builds the pool on first use, gives message i to row i, stacks the
 * active rows upward by each row's offset, and springs the clipped panel so that the last filled
 * row lands at its origin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIChatContentPanel : MonoBehaviour
{
	public struct ChatInfo
	{
		public string strContent;

		public bool type;

		public int headCardID;
	}

	public SpringPanel m_kSpring;

	public GameObject m_kGrid;

	public GameObject m_kContentItem;

	public UIPanel m_kPanelClipped;

	public UIGlobalPlayerInfo m_kUIGlobalPlayerInfo;

	private List<UIChatContentItem> m_kContentList = new List<UIChatContentItem>();

	private int m_iMaxCount = 30;

	private void Start()
	{
	}

	private void InitUI()
	{
		m_kContentItem.SetActive(false);
		// Cloning stops at the first clone that has no UIChatContentItem, which leaves a shorter
		// pool.
		for (int i = 0; i < m_iMaxCount; i++)
		{
			GameObject gameObject = NGUITools.AddChild(m_kGrid, m_kContentItem);
			UIChatContentItem component = gameObject.GetComponent<UIChatContentItem>();
			if (component == null)
			{
				return;
			}
			m_kContentList.Add(component);
		}
	}

	public void RefreshMsg(List<ChatMessage> kList)
	{
		if (m_kContentList == null || m_kContentList.Count < 1)
		{
			InitUI();
		}
		UIDraggablePanel component = m_kPanelClipped.GetComponent<UIDraggablePanel>();
		if (component == null)
		{
			return;
		}
		int num = -1;
		// Messages beyond the pool size are not shown, and rows with no message are hidden.
		for (int i = 0; i < m_kContentList.Count; i++)
		{
			if (i >= kList.Count)
			{
				m_kContentList[i].gameObject.SetActive(false);
				continue;
			}
			m_kContentList[i].SetData(kList[i], i);
			num = i;
		}
		// Stacking stops at the first inactive row. Row 0 sits at y 0, and a row 1 with height 50
		// sits at 0 + 50 + 40 = 90.
		for (int j = 0; j < m_kContentList.Count; j++)
		{
			if (!m_kContentList[j].gameObject.activeSelf)
			{
				break;
			}
			if (j == 0)
			{
				m_kContentList[j].transform.localPosition = Vector3.zero;
			}
			else
			{
				m_kContentList[j].transform.localPosition = m_kContentList[j - 1].transform.localPosition - m_kContentList[j].GetOffset();
			}
		}
		if (num >= 0 && num < m_kContentList.Count)
		{
			float y = m_kContentList[num].transform.localPosition.y;
			m_kSpring.target.y = 0f - y;
			m_kSpring.enabled = true;
		}
		else
		{
			m_kSpring.target.y = 0f;
			m_kSpring.enabled = true;
		}
	}
}
