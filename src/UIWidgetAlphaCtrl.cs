/*
 * Each LateUpdate, forces m_fAlpha onto every UIWidget found beneath this object at Start,
 * overriding their own alpha values.
 */
using UnityEngine;

public class UIWidgetAlphaCtrl : MonoBehaviour {

    private UIWidget[] m_arrWidgets;
    public float m_fAlpha = 1.0f;

    // Use this for initialization
	void Start () {
        m_arrWidgets = gameObject.GetComponentsInChildren<UIWidget>();
	}
	
	void LateUpdate () {
        foreach (var widget in m_arrWidgets)
        {
            widget.alpha = m_fAlpha;
        }
	}
}
