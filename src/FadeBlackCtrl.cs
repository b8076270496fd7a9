/*
 * Fades every renderer under the object between normal and black when told to, either by the
 * MN_ObjectFadeBlack message or by a direct SetFadeOp call. The component stays disabled until a
 * fade starts and turns itself off again when the fade completes.
 */
using UnityEngine;

/// <summary>
/// Darkens a battle model to black (and back) while the battle's dark screen shows; follows the
/// MN_ObjectFadeBlack message while it receives messages.
/// </summary>
public class FadeBlackCtrl : MonoBehaviour
{
    public enum FadeOP
    {
        FS_DARK_TO_BLACK,
        FS_DARK_TO_NORMAL,
    }

    public float m_fFadeTime = 0.3f;
    bool m_bRecieveMSG = true;
    float m_fFrom = 1f;
    float m_fTo = 1f;
    float m_fTime;

    void Awake()
    {
        // Update runs only while a fade is in progress.
        enabled = false;
        MessageHelper.AddListener<FadeOP>(MessageName.MN_ObjectFadeBlack, OnMSGFade);
    }

    void OnDestroy()
    {
        MessageHelper.RemoveListener<FadeOP>(MessageName.MN_ObjectFadeBlack, OnMSGFade);
    }

    void OnMSGFade(FadeOP eOp)
    {
        if (m_bRecieveMSG)
        {
            SetFadeOp(eOp);
        }
    }

    public void SetRecieveMSG(bool bRecv)
    {
        m_bRecieveMSG = bRecv;
    }

    public void SetFadeOp(FadeOP eOp)
    {
        // Each fade starts from the brightness the last fade had reached, so reversing mid-fade
        // does not jump. For example, 0.15 s into a 1-to-0 fade lasting 0.3 s, the brightness is
        // 0.5, and a fade back to normal rises from 0.5.
        m_fFrom = Brightness();
        m_fTo = eOp == FadeOP.FS_DARK_TO_BLACK ? 0f : 1f;
        m_fTime = 0f;
        enabled = true;
    }

    float Brightness()
    {
        // When m_fFadeTime is zero or negative, the fade jumps straight to its target.
        return m_fFrom + (m_fTo - m_fFrom) * (m_fFadeTime > 0f ? m_fTime / m_fFadeTime : 1f);
    }

    void Update()
    {
        m_fTime = Mathf.Min(m_fTime + Time.deltaTime, m_fFadeTime);
        float b = Brightness();
        foreach (Renderer kRenderer in GetComponentsInChildren<Renderer>())
        {
            // Reading Renderer.material gives each renderer its own material instance, so the tint
            // does not change shared materials.
            kRenderer.material.SetColor("_Color", new Color(b, b, b, 1f));
        }
        if (m_fTime >= m_fFadeTime)
        {
            enabled = false;
        }
    }
}
