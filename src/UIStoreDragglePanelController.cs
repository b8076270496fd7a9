/*
 * Adds cloned store items as children of a grid and links each clone's drag component to the
 * UIDraggablePanel on the grid's parent, so dragging an item scrolls that panel.
 */
using UnityEngine;

public class UIStoreDragglePanelController : MonoBehaviour 
{
	public GameObject m_kGrid;
	public UIGrid m_kUIGrid;
	void Start () {
	
	}
	
	public GameObject AddItemToClip(GameObject cloneItem)
	{
		if(m_kUIGrid == null)
		{
			return null;
		}
		GameObject obj = NGUITools.AddChild(m_kGrid, cloneItem);
		Vector3 pos = cloneItem.transform.localPosition;
		pos.x += (m_kUIGrid.cellWidth + 10);
		pos.y = 0;
		cloneItem.transform.localPosition = pos;
		
		obj.GetComponent<UIDragPanelContents>().draggablePanel = m_kGrid.transform.parent.gameObject.GetComponent<UIDraggablePanel>();
		return obj;
	}
}
