// Stand-in for NGUI's UIEventListener, UIButton and UICamera: event delegates fired from NGUI's messages.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public BoolDelegate onLongPress;
    public VectorDelegate onDrag;

    void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null)
        {
            onPress(gameObject, isPressed);
        }
    }

    void OnLongPress(bool isPressed)
    {
        if (onLongPress != null)
        {
            onLongPress(gameObject, isPressed);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (onDrag != null)
        {
            onDrag(gameObject, delta);
        }
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }
}

public class UIButton : MonoBehaviour
{
    /// <summary>
    /// isEnabled is a plain field here and changes nothing. In NGUI it is a property tied to the
    /// button's collider and state, so turning it off stops clicks.
    /// </summary>
    public bool isEnabled = true;
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 totalDelta;
    }

    public static MouseOrTouch currentTouch = new MouseOrTouch();
    public static GameObject fallThrough;
    public static GameObject genericEventHandler;
    public LayerMask eventReceiverMask = -1;
}
