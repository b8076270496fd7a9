/*
 * Sets the sibling UIWidget's alpha to m_fAlpha every frame, in LateUpdate after all Update calls.
 */
using UnityEngine;

public class CPWidgetAlphaController : MonoBehaviour 
{
	public float m_fAlpha = 1f;

	void LateUpdate()
	{
		GetComponent<UIWidget>().alpha = m_fAlpha;
	}
}
