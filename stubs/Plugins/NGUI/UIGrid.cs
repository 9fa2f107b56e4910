// Stand-in for NGUI's layout pieces: UIGrid (lays its children out in cells when it runs, then
// turns itself off, so turning it on lays them out again), UIScrollView with the game's own
// additions (ArrowScroll, Drag, GET_DragStart), UIDragScrollView and SpringPanel (moves a scroll
// view towards its target on the frame loop).
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement
    {
        Horizontal,
        Vertical
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;

    private void Update()
    {
        Reposition();
        enabled = false;
    }

    public void Reposition()
    {
        int index = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (hideInactive && !child.gameObject.activeSelf)
            {
                continue;
            }
            int line = maxPerLine > 0 ? index / maxPerLine : 0;
            int cell = maxPerLine > 0 ? index % maxPerLine : index;
            float z = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * cell, -cellHeight * line, z)
                : new Vector3(cellWidth * line, -cellHeight * cell, z);
            index++;
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted
    }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public OnDragNotification onDragStarted;
    public OnDragNotification onStoppedMoving;

    private bool mDragStarted;

    // Moves the content by the given amount and the clipping the other way.
    private void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.clipOffset = new Vector2(panel.clipOffset.x - relative.x, panel.clipOffset.y - relative.y);
        }
    }

    /// <summary>The game's addition: moves the view by an arrow's step along its direction.</summary>
    public void ArrowScroll(float amount)
    {
        MoveRelative(movement == Movement.Horizontal ? new Vector3(amount, 0f, 0f) : new Vector3(0f, amount, 0f));
    }

    /// <summary>
    /// The game's addition: one drag step of the pointer that holds the view. No pointer holds it
    /// here unless a drag was started, so nothing moves.
    /// </summary>
    public void Drag()
    {
    }

    /// <summary>The game's addition: whether a drag of the view is under way.</summary>
    public bool GET_DragStart()
    {
        return mDragStarted;
    }

    internal void Press(bool pressed)
    {
        if (!pressed && mDragStarted)
        {
            mDragStarted = false;
            if (onStoppedMoving != null)
            {
                onStoppedMoving();
            }
        }
    }

    internal void DragBy(Vector2 delta)
    {
        if (!mDragStarted)
        {
            mDragStarted = true;
            if (onDragStarted != null)
            {
                onDragStarted();
            }
        }
        MoveRelative(new Vector3(movement == Movement.Vertical ? 0f : delta.x, movement == Movement.Horizontal ? 0f : delta.y, 0f));
    }
}

/// <summary>Hands the presses and drags its object receives (OnPress, OnDrag messages) to the scroll view above it.</summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    private UIScrollView Target
    {
        get { return scrollView != null ? scrollView : GetComponentInParent<UIScrollView>(); }
    }

    private void OnPress(bool pressed)
    {
        UIScrollView target = Target;
        if (enabled && target != null)
        {
            target.Press(pressed);
        }
    }

    private void OnDrag(Vector2 delta)
    {
        UIScrollView target = Target;
        if (enabled && target != null)
        {
            target.DragBy(delta);
        }
    }
}

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    private void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, Mathf.Clamp01(strength * Time.deltaTime));
        if ((after - target).sqrMagnitude < 0.0001f)
        {
            after = target;
        }
        Vector3 moved = after - before;
        transform.localPosition = after;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.clipOffset = new Vector2(panel.clipOffset.x - moved.x, panel.clipOffset.y - moved.y);
        }
        if (after == target)
        {
            enabled = false;
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }
}
