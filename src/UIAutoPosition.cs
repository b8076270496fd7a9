/*
 * Moves this object to m_fSpace below the anchor reported by a previous UIAutoLine, keeping x and
 * z. With no previous entry, the object stays where it is.
 */
using UnityEngine;

public class UIAutoPosition : MonoBehaviour
{
	public UIAutoLine m_kPrevious;
	public float m_fSpace = 6.0f;
	
	public void SetPrevious(UIAutoLine kPrevious)
	{
		m_kPrevious = kPrevious;
	}
	
	public void Reposition()
	{
		if(m_kPrevious == null)
		{
			return;
		}
		
		float updateAnchor = m_kPrevious.GetNextAnchor();
		Vector3 selfPosition = gameObject.transform.localPosition;
		gameObject.transform.localPosition = new Vector3(selfPosition.x, updateAnchor - m_fSpace, selfPosition.z);
	}
}
