// Stand-in for NGUI's tweens: UITweener with TweenPosition, TweenScale and TweenAlpha, reaching the end value when the duration has passed.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseInOut }

    public Method method = Method.Linear;
    public float duration = 1f;
    float mTime;

    /// <summary>
    /// This plays once, forward only, and then disables itself. NGUI's UITweener can also loop or
    /// ping-pong according to its style.
    /// </summary>
    protected void Update()
    {
        mTime += Time.deltaTime;
        float f = duration > 0f && mTime < duration - 1e-5f ? mTime / duration : 1f;
        if (method == Method.EaseInOut && f < 1f)
        {
            f -= Mathf.Sin(f * 2f * Mathf.PI) / (2f * Mathf.PI);
        }
        OnUpdate(f);
        if (f >= 1f)
        {
            enabled = false;
        }
    }

    protected abstract void OnUpdate(float factor);

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tw = go.GetComponent<T>();
        if (tw == null)
        {
            tw = go.AddComponent<T>();
        }
        tw.duration = duration;
        tw.mTime = 0f;
        tw.enabled = true;
        return tw;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float f)
    {
        transform.localPosition = from * (1f - f) + to * f;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tw = Begin<TweenPosition>(go, duration);
        tw.from = go.transform.localPosition;
        tw.to = pos;
        return tw;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float f)
    {
        transform.localScale = from * (1f - f) + to * f;
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tw = Begin<TweenScale>(go, duration);
        tw.from = go.transform.localScale;
        tw.to = scale;
        return tw;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    float mAlpha = 1f;

    public float alpha
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            return w != null ? w.alpha : mAlpha;
        }
        set
        {
            mAlpha = value;
            UIWidget w = GetComponent<UIWidget>();
            if (w != null)
            {
                w.alpha = value;
            }
        }
    }

    protected override void OnUpdate(float f)
    {
        alpha = from * (1f - f) + to * f;
    }
}
