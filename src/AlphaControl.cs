/*
 * Fades this renderer's _TintColor alpha with its squared distance to the main camera. The
 * renderer is switched off once the fade factor falls under 0.1, so the object disappears as the
 * camera comes near and grows opaque as it moves away.
 */
using UnityEngine;

public class AlphaControl : MonoBehaviour {

	//touming yu julilianxi
    public float m_alphaFactor = 1.0f;
    public bool m_auto = true;
    public float m_minDist = 10.0f;
    public float m_maxDist = 100.0f;
    private Transform m_trans;
    private Color m_tintColor;
    private Color m_newColor;
    private Material m_mtl;
    private Vector3 m_sqrSize;

    void Start()
    {
        m_trans = this.transform;
        m_tintColor = new Color();
        m_newColor = new Color();
        m_mtl = this.renderer.material;

        Vector3 size = this.renderer.bounds.size;
        // In auto mode the fade band comes from the largest bounds extent s and runs from 0.5·s²
        // to 1.5·s². For s = 4 that band is 8 to 24, so a distance of 4 (16 squared) gives a
        // factor of 0.5.
        m_sqrSize.z = System.Math.Max(size.x, System.Math.Max(size.y, size.z));
        m_sqrSize.x = m_sqrSize.z * m_sqrSize.z * 1.5f;
        m_sqrSize.y = m_sqrSize.z * m_sqrSize.z * 0.5f;

        m_tintColor = m_mtl.GetColor("_TintColor");
    }

    // Update is called once per frame
    void Update()
    {
        float distMagnitude = (m_trans.position -
            Camera.main.transform.position).sqrMagnitude;
        if (m_auto)
            m_alphaFactor = Mathf.InverseLerp(m_sqrSize.y, m_sqrSize.x,
                distMagnitude);
        else
            m_alphaFactor = Mathf.InverseLerp(m_minDist * m_minDist, m_maxDist
                * m_maxDist, distMagnitude);

        if (m_alphaFactor < 0.1f)
        {
            this.renderer.enabled = false;
            return;
        }
        else
        {
            this.renderer.enabled = true;
        }

        // The alpha is scaled from the tint read once in Start, so repeated frames do not compound
        // the fade.
        m_newColor = m_tintColor;
        m_newColor.a = m_newColor.a * m_alphaFactor;
        m_mtl.SetColor("_TintColor", m_newColor);
    }
}
