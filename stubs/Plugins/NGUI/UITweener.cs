// Stand-in for NGUI's tweens (UITweener and TweenAlpha/Color/Position/Scale/Fill/FOV): each runs
// on the engine's frame loop from its start value to its end value over its duration, after its
// delay, eased by its method (or its animation curve), then, played once, stops and runs
// onFinished; PingPong and Loop keep going. Begin with no duration applies the end value at once.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        BounceIn,
        BounceOut
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong
    }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public AnimationCurve animationCurve;
    public bool ignoreTimeScale = true;
    public float delay = 0f;
    public float duration = 1f;

    private List<EventDelegate> mOnFinished = new List<EventDelegate>();
    private bool mStarted;
    private float mStartTime;
    private float mFactor;
    private float mDirection = 1f;

    public List<EventDelegate> onFinished
    {
        get { return mOnFinished; }
    }

    private void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime)
        {
            return;
        }
        // With no duration the factor steps by 1 a frame. So a Once tween with duration 0 reaches
        // 1 on its first active frame and finishes, running onFinished, only on the next, while
        // NGUI's steps by 1000 and finishes on the first.
        mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
        if (style == Style.Loop)
        {
            if (mFactor > 1f)
            {
                mFactor -= Mathf.Floor(mFactor);
            }
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mDirection = -mDirection;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mDirection = -mDirection;
            }
        }
        if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    private void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        // Here the curve replaces the easing method. NGUI's tweener applies the method first and
        // then evaluates the curve on that result. So a tween with both set eases differently
        // here, e.g. EaseIn with a straight-line curve is linear in this stub but eased in NGUI.
        if (animationCurve != null)
        {
            val = animationCurve.Evaluate(val);
        }
        else if (method == Method.EaseIn)
        {
            val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
        }
        else if (method == Method.EaseOut)
        {
            val = Mathf.Sin(0.5f * Mathf.PI * val);
        }
        else if (method == Method.EaseInOut)
        {
            val = 0.5f - 0.5f * Mathf.Cos(Mathf.PI * val);
        }
        else if (method == Method.BounceIn)
        {
            val = 1f - Bounce(1f - val);
        }
        else if (method == Method.BounceOut)
        {
            val = Bounce(val);
        }
        OnUpdate(val, isFinished);
    }

    private static float Bounce(float val)
    {
        if (val < 1f / 2.75f)
        {
            return 7.5625f * val * val;
        }
        if (val < 2f / 2.75f)
        {
            val -= 1.5f / 2.75f;
            return 7.5625f * val * val + 0.75f;
        }
        if (val < 2.5f / 2.75f)
        {
            val -= 2.25f / 2.75f;
            return 7.5625f * val * val + 0.9375f;
        }
        val -= 2.625f / 2.75f;
        return 7.5625f * val * val + 0.984375f;
    }

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        mStarted = false;
        enabled = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void RemoveOnFinished(EventDelegate del)
    {
        onFinished.Remove(del);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.enabled = true;
        return comp;
    }

    // Sets the end value, starts the tween from the current value, and applies a tween with no
    // duration at once.
    protected static T Begin<T>(GameObject go, float duration, System.Action<T> setValues) where T : UITweener
    {
        T comp = Begin<T>(go, duration);
        setValues(comp);
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    private UIRect Rect
    {
        get { return GetComponent<UIRect>() ?? GetComponentInChildren<UIRect>(); }
    }

    public float value
    {
        get { UIRect rect = Rect; return rect != null ? rect.alpha : to; }
        set { UIRect rect = Rect; if (rect != null) rect.alpha = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        return Begin<TweenAlpha>(go, duration, comp => { comp.from = comp.value; comp.to = alpha; });
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    private UIWidget Widget
    {
        get { return GetComponent<UIWidget>() ?? GetComponentInChildren<UIWidget>(); }
    }

    public Color value
    {
        get { UIWidget w = Widget; return w != null ? w.color : to; }
        set { UIWidget w = Widget; if (w != null) w.color = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Color.Lerp(from, to, factor);
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        return Begin<TweenColor>(go, duration, comp => { comp.from = comp.value; comp.to = color; });
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Vector3.Lerp(from, to, factor);
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        return Begin<TweenPosition>(go, duration, comp => { comp.from = comp.value; comp.to = pos; });
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Vector3.Lerp(from, to, factor);
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        return Begin<TweenScale>(go, duration, comp => { comp.from = comp.value; comp.to = scale; });
    }
}

public class TweenFill : UITweener
{
    public float from = 1f;
    public float to = 1f;

    private UIBasicSprite Sprite
    {
        get { return GetComponent<UIBasicSprite>(); }
    }

    public float value
    {
        get { UIBasicSprite s = Sprite; return s != null ? s.fillAmount : to; }
        set { UIBasicSprite s = Sprite; if (s != null) s.fillAmount = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    public static TweenFill Begin(GameObject go, float duration, float fill)
    {
        return Begin<TweenFill>(go, duration, comp => { comp.from = comp.value; comp.to = fill; });
    }
}

public class TweenFOV : UITweener
{
    public float from = 60f;
    public float to = 60f;

    private Camera Cam
    {
        get { return GetComponent<Camera>(); }
    }

    public float value
    {
        get { Camera c = Cam; return c != null ? c.fieldOfView : to; }
        set { Camera c = Cam; if (c != null) c.fieldOfView = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    public static TweenFOV Begin(GameObject go, float duration, float fov)
    {
        return Begin<TweenFOV>(go, duration, comp => { comp.from = comp.value; comp.to = fov; });
    }
}
