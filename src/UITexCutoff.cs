/*
 * Drives a texture's _AlphaCutoff shader value, either set once through SetPercent or animated
 * over time through PlayAnimation. The material is cloned once a texture is present, so changes
 * affect only this object. A value set before the clone is stored and applied right after it.
 */
using UnityEngine;

public class UITexCutoff : MonoBehaviour
{
	public UITexture m_kTex;
    float m_kTime;
    float m_fSpeed;
    private bool isInit;
    /// <summary>
    /// The value -1 means no cutoff has been set yet; any stored value is already clamped to the
    /// range 0 to 1.
    /// </summary>
    private float m_lastAlpha = -1;

    void Awake()
    {
        if (null == m_kTex.material || null == m_kTex.material.mainTexture)
        {
            isInit = false;
            RenderUtility.LoadUITexture(m_kTex, "Essential/UI/BigCard/BigCardBack_Tex", RenderUtility.MATERIALTYPE.MT_UNLIT_TEXTRUE_ALPHA_CUT, null);
        }
    }

    void Update()
    {
        if (!isInit && null != m_kTex.material && null!=m_kTex.material.mainTexture)
        {
            m_kTex.material = Instantiate(m_kTex.material) as Material;
            if (m_lastAlpha >= 0)
                m_kTex.material.SetFloat("_AlphaCutoff", m_lastAlpha);
            isInit = true;               
        }

        // While animating, the cutoff is elapsed time times speed, clamped; at speed 2 it reaches
        // 1 after 0.5 seconds.
        if (isInit && m_fSpeed != 0)
        {
            m_kTime += Time.deltaTime;
            _UpdateAlpha(m_kTime * m_fSpeed);
        }
    }

    private void _UpdateAlpha(float alpha)
    {
        alpha = Mathf.Clamp01(alpha);

        if (m_lastAlpha != alpha)
        {
            if (isInit)
                m_kTex.material.SetFloat("_AlphaCutoff", alpha);

            m_lastAlpha = alpha;
        }
    }

    public void SetPercent(float fPercent)
    {
        // A percent of 0.3 gives a cutoff of 0.7; a percent of 0 or less gives a cutoff of 1 or
        // more and hides the object.
        float fAlpha = 1.0f - fPercent;
        _UpdateAlpha(fAlpha);
        m_kTime = 0;
        m_fSpeed = 0;
        gameObject.SetActive(fAlpha < 1.0f);
    }

    public void PlayAnimation(float fSpeed)
    {
        m_kTime = 0;
        m_fSpeed = fSpeed;
        gameObject.SetActive(true);
    }
}
