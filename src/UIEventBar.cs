using UnityEngine;

/// <summary>
/// Pulses the sprite alpha between 0 and 1 in steps of 0.02 per frame, so one full cycle takes
/// about 100 frames.
/// </summary>
public class UIEventBar : MonoBehaviour {

    UISprite m_kSprite = null;
    float offset = 0;
	// Use this for initialization
	void Start () {
        m_kSprite = this.gameObject.GetComponent<UISprite>();
        m_kSprite.alpha = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
        if(m_kSprite == null)
            return ;

        if(m_kSprite.alpha <= 0.0f)
        offset = 0.02f;
        if(m_kSprite.alpha >= 1.0f)
        offset = -0.02f;

        m_kSprite.alpha += offset;
	}
}
