/*
 * Places a separator line under a label and reports the y where the next stacked element should
 * start, which UIAutoPosition reads.
 */
using UnityEngine;

public class UIAutoLine : MonoBehaviour
{
	public UILabel m_kText;
	public GameObject m_kLine;
	public float m_fInetrval = 5.0f;
	
	public void RepositionLine()
	{
		float anchorY;
		float anchorScaleY;
		float yTextSizeHightDist;
		Vector3 previousPosition = m_kText.gameObject.transform.localPosition;
		anchorY = previousPosition.y;
		anchorScaleY = m_kText.gameObject.transform.localScale.y;
		yTextSizeHightDist = anchorScaleY * m_kText.relativeSize.y;
		// The line goes at x 0, below the label by the label's scaled text height plus
		// m_fInetrval.
		m_kLine.transform.localPosition = new Vector3(0.0f, anchorY - yTextSizeHightDist - m_fInetrval, 0.0f);
	}
	
	public float GetNextAnchor()
	{
		Vector3 selfPosition = gameObject.transform.localPosition;
		Vector3 linePosition = m_kLine.transform.localPosition;
		// This sum is the anchor UIAutoPosition.Reposition subtracts m_fSpace from.
		return selfPosition.y + linePosition.y;
	}
}
