/*
 * Stretches a background sprite's vertical scale so it reaches past an anchor label's text. The x
 * scale is kept, and nothing happens if either reference is unset.
 */
using UnityEngine;

public class UIAutoBgScale : MonoBehaviour
{
	public UISprite m_kBackground;
	public UILabel m_kAnchorText;
	public float m_fBorderWidth = 6.0f;
	
	public void Rescale()
	{
		if(m_kBackground == null)
		{
			return;
		}
		
		if(m_kAnchorText == null)
		{
			return;
		}
		
		float anchorY;
		float anchorScaleY;
		Vector3 position ; 
		Vector3 scale ;
		Vector3 previousPosition = m_kAnchorText.gameObject.transform.localPosition;
		anchorY = previousPosition.y;
		anchorScaleY = m_kAnchorText.gameObject.transform.localScale.y;
		position = m_kBackground.gameObject.transform.localPosition;
		scale = m_kBackground.gameObject.transform.localScale;
		// Height is background y minus label y, plus the label's scaled text height, plus the
		// border. Example: bg y 0, label y -20, scale 1, text height 40 and border 6 give 20+40+6
		// = 66.
		m_kBackground.gameObject.transform.localScale = new Vector3(scale.x, position.y - anchorY + anchorScaleY * m_kAnchorText.relativeSize.y + m_fBorderWidth, 1);
	}
}
