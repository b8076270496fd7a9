/*
 * Fades the UITexture on the same object toward a target alpha at a rate set by m_fDuration, and
 * deactivates the object once a fade-out reaches zero.
 */
using UnityEngine;

/// <summary>
/// Fades the UITexture on its object in or out; faded out, the object is deactivated.
/// </summary>
public class PanelFade : MonoBehaviour
{
    public float m_fDuration = 0.3f;
    private float m_fTarget = 1f;

    public void SetTextureAlpha(bool bShow)
    {
        m_fTarget = bShow ? 1f : 0f;
        UITexture kTex = GetComponent<UITexture>();
        if (bShow && kTex != null)
        {
            // A show always starts from fully transparent.
            kTex.color = new Color(kTex.color.r, kTex.color.g, kTex.color.b, 0f);
        }
        // The object is activated for a hide as well, so Update runs and can bring the alpha down
        // before deactivating it.
        gameObject.SetActive(true);
    }

    void Update()
    {
        UITexture kTex = GetComponent<UITexture>();
        if (kTex == null)
        {
            return;
        }
        Color c = kTex.color;
        float fStep = Time.deltaTime / m_fDuration;
        // Alpha moves toward the target by deltaTime divided by the duration and stops exactly on
        // the target. For example, with a 0.3 s duration and a 0.03 s frame, it moves 0.1 per
        // frame.
        c.a = c.a < m_fTarget ? Mathf.Min(c.a + fStep, m_fTarget) : Mathf.Max(c.a - fStep, m_fTarget);
        kTex.color = c;
        if (c.a <= 0f && m_fTarget <= 0f)
        {
            gameObject.SetActive(false);
        }
    }
}
