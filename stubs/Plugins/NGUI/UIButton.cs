// Stand-in for NGUI's input-side components: UIButton, UIEventTrigger, UICamera, UIInput,
// UIProgressBar/UISlider and UIPlayTween. NGUI tells the object under a touch what happened by
// messages (OnClick, OnPress(bool), OnDrag(Vector2)); a host or test clicks an object the same way,
// with gameObject.SendMessage("OnClick"), and the component runs its callback lists.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
}

public class UIButton : UIButtonColor
{
    private List<EventDelegate> mOnClick = new List<EventDelegate>();

    public string normalSprite { get; set; }

    public List<EventDelegate> onClick
    {
        get { return mOnClick; }
    }

    protected virtual void OnClick()
    {
        if (enabled)
        {
            EventDelegate.Execute(onClick);
        }
    }
}

public class UIEventTrigger : MonoBehaviour
{
    private List<EventDelegate> mOnClick = new List<EventDelegate>();
    private List<EventDelegate> mOnPress = new List<EventDelegate>();
    private List<EventDelegate> mOnRelease = new List<EventDelegate>();
    private List<EventDelegate> mOnDrag = new List<EventDelegate>();

    public List<EventDelegate> onClick
    {
        get { return mOnClick; }
    }

    public List<EventDelegate> onPress
    {
        get { return mOnPress; }
    }

    public List<EventDelegate> onRelease
    {
        get { return mOnRelease; }
    }

    public List<EventDelegate> onDrag
    {
        get { return mOnDrag; }
    }

    private void OnClick()
    {
        EventDelegate.Execute(onClick);
    }

    private void OnPress(bool pressed)
    {
        EventDelegate.Execute(pressed ? onPress : onRelease);
    }

    private void OnDrag(Vector2 delta)
    {
        EventDelegate.Execute(onDrag);
    }
}

/// <summary>The camera that turns touches into NGUI messages; here it only keeps whether it is on.</summary>
public class UICamera : MonoBehaviour
{
}

public class UIInput : MonoBehaviour
{
    public UILabel label;

    public string value { get; set; } = string.Empty;

    /// <summary>Shows the value in the input's label.</summary>
    public void UpdateLabel()
    {
        if (label != null)
        {
            label.text = value;
        }
    }
}

public class UIProgressBar : UIWidgetContainer
{
    private float mValue = 1f;
    private List<EventDelegate> mOnChange = new List<EventDelegate>();

    public List<EventDelegate> onChange
    {
        get { return mOnChange; }
    }

    /// <summary>0 to 1; setting another value runs onChange.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v != mValue)
            {
                mValue = v;
                EventDelegate.Execute(onChange);
            }
        }
    }
}

public class UISlider : UIProgressBar
{
}

/// <summary>Plays the tweens of its object forward or back.</summary>
public class UIPlayTween : MonoBehaviour
{
    public void Play(bool forward)
    {
        foreach (UITweener tween in GetComponents<UITweener>())
        {
            tween.Play(forward);
        }
    }
}
