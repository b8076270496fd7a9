// Stand-in for NGUI's panels: UIPanel, UIRoot, UIAnchor, UIDraggablePanel, UIDragPanelContents and SpringPanel.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public Vector4 clipRange = Vector4.zero;
    public Vector2 clipSoftness = new Vector2(40f, 40f);

    // Moves the panel and shifts its clip window the other way, so the window stays where it is on screen.
    internal static void MoveTo(GameObject go, Vector3 pos)
    {
        Transform t = go.transform;
        Vector3 delta = pos - t.localPosition;
        t.localPosition = pos;
        UIPanel panel = go.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.clipRange.x -= delta.x;
            panel.clipRange.y -= delta.y;
        }
    }
}

public class UIRoot : MonoBehaviour
{
    public int maximumHeight = 1536;

    public Vector3 TransformToUIPos(Camera cam, Vector3 worldPos)
    {
        Vector3 p = cam.WorldToScreenPoint(worldPos);
        float s = maximumHeight > 0 && Screen.height > maximumHeight ? (float)maximumHeight / Screen.height : 1f;
        return new Vector3((p.x - Screen.width * 0.5f) * s, (p.y - Screen.height * 0.5f) * s, 0f);
    }
}

/// <summary>
/// The body is empty here. NGUI's UIAnchor keeps its object placed against a side of the screen or
/// a widget, but this one never moves anything.
/// </summary>
public class UIAnchor : MonoBehaviour
{
}

public class UIDraggablePanel : MonoBehaviour
{
    Vector3 mStart;
    Vector3 mPressPos;
    bool mPressed;

    void Awake()
    {
        mStart = transform.localPosition;
    }

    public void Press(bool pressed)
    {
        mPressed = pressed;
        if (pressed)
        {
            mPressPos = transform.localPosition;
            SpringPanel sp = GetComponent<SpringPanel>();
            if (sp != null)
            {
                sp.enabled = false;
            }
        }
    }

    /// <summary>
    /// Here the panel only follows the touch's total delta from where the press began. There is no
    /// momentum, no bounds check and no spring back on release, all of which NGUI's
    /// UIDraggablePanel has.
    /// </summary>
    public void Drag()
    {
        if (mPressed)
        {
            Vector2 d = UICamera.currentTouch.totalDelta;
            UIPanel.MoveTo(gameObject, mPressPos + new Vector3(d.x, d.y, 0f));
        }
    }

    public void ResetPosition()
    {
        UIPanel.MoveTo(gameObject, mStart);
    }
}

public class UIDragPanelContents : MonoBehaviour
{
    public UIDraggablePanel draggablePanel;

    UIDraggablePanel Panel()
    {
        if (draggablePanel == null)
        {
            draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        }
        return draggablePanel;
    }

    void OnPress(bool pressed)
    {
        if (Panel() != null)
        {
            draggablePanel.Press(pressed);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (Panel() != null)
        {
            draggablePanel.Drag();
        }
    }
}

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    void Update()
    {
        Vector3 pos = Vector3.Lerp(transform.localPosition, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
        bool done = (pos - target).magnitude < 0.01f;
        UIPanel.MoveTo(gameObject, done ? target : pos);
        if (done)
        {
            enabled = false;
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null)
        {
            sp = go.AddComponent<SpringPanel>();
        }
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}
