// Stand-in for NGUI's EventDelegate: a callback kept in a list (a button's onClick, a tween's
// onFinished) and run when the list is executed. Serializable as NGUI's, so a cloned prefab's lists hold
// their own copies, re-bound to the clone.
using System.Collections.Generic;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public bool oneShot = false;

    private Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public void Clear()
    {
        mCallback = null;
    }

    public bool Execute()
    {
        if (mCallback == null)
        {
            return false;
        }
        mCallback();
        return true;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        EventDelegate del = new EventDelegate(callback);
        del.oneShot = oneShot;
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (!list.Contains(ev))
        {
            list.Add(ev);
        }
    }

    /// <summary>Runs every delegate of the list in order; one-shot ones are removed after they run.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        for (int i = 0; i < list.Count;)
        {
            EventDelegate del = list[i];
            if (del == null)
            {
                list.RemoveAt(i);
                continue;
            }
            del.Execute();
            if (i < list.Count && list[i] == del && del.oneShot)
            {
                list.RemoveAt(i);
                continue;
            }
            i++;
        }
    }
}
