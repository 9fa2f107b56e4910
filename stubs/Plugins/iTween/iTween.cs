// Stand-in for the iTween animation library. Each call adds an iTween component to the object;
// on the engine's frame loop it waits its "delay", reads the start values, calls "onstart", moves
// the values towards their end linearly (the ease type is kept but not modelled), applies the end
// values after its "time" and calls "oncomplete" through SendMessage on "oncompletetarget" (or the
// object). Loops and ping-pongs run until stopped. Hash keys are read without regard to case.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Fewer members than iTween's own EaseType, which also has easeInOutCubic, easeInElastic,
    /// spring and punch among others, so member values do not line up with iTween's.
    /// </summary>
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInQuart, easeOutQuart,
        easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine,
        easeInExpo, easeInCirc, easeOutCirc, linear, easeInBounce, easeOutBounce, easeInBack, easeOutBack,
        easeOutElastic
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong
    }

    private string kind;
    private Hashtable args;
    private Func<iTween, Action<float>> prepare;
    private Action<float> apply;
    private float time;
    private float delay;
    private float elapsed;
    private bool started;
    private bool forward = true;
    private LoopType loopType;
    private bool ignoreTimeScale;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        // An odd trailing argument is dropped and a repeated key keeps its last value here;
        // iTween's Hash logs an error and returns null for an odd count, and its Hashtable.Add
        // throws on a repeated key.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    private object Arg(string key)
    {
        foreach (DictionaryEntry entry in args)
        {
            if (string.Equals(entry.Key as string, key, StringComparison.OrdinalIgnoreCase))
            {
                return entry.Value;
            }
        }
        return null;
    }

    private bool Has(string key)
    {
        return Arg(key) != null;
    }

    private float Float(string key, float fallback)
    {
        object value = Arg(key);
        return value != null ? Convert.ToSingle(value) : fallback;
    }

    private bool Bool(string key, bool fallback)
    {
        object value = Arg(key);
        return value != null ? (bool)value : fallback;
    }

    private bool WorldSpace(bool fallback)
    {
        object value = Arg("space");
        return value != null ? value.ToString() == "World" : fallback;
    }

    // The vector under key (a Vector3 or a Transform's position), with "x", "y", "z" overriding.
    private Vector3 Vector(string key, Vector3 current)
    {
        object value = Arg(key);
        Vector3 v = current;
        if (value is Vector3)
        {
            v = (Vector3)value;
        }
        else if (value is Transform)
        {
            v = key == "rotation" ? ((Transform)value).eulerAngles : key == "scale" ? ((Transform)value).localScale : ((Transform)value).position;
        }
        if (Has("x")) v.x = Float("x", v.x);
        if (Has("y")) v.y = Float("y", v.y);
        if (Has("z")) v.z = Float("z", v.z);
        return v;
    }

    private void Call(string nameKey, string targetKey, object value, bool useParams)
    {
        string method = Arg(nameKey) as string;
        if (string.IsNullOrEmpty(method))
        {
            return;
        }
        GameObject target = Arg(targetKey) as GameObject;
        if (target == null)
        {
            target = gameObject;
        }
        if (useParams)
        {
            value = Arg(nameKey + "params");
        }
        if (value != null)
        {
            target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
    }

    private static void Launch(GameObject target, string kind, Hashtable args, Func<iTween, Action<float>> prepare)
    {
        if (target == null)
        {
            return;
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.prepare = prepare;
        tween.time = tween.Float("time", 1f);
        tween.delay = tween.Float("delay", 0f);
        object loop = tween.Arg("looptype");
        // Only a LoopType value is read; a string such as "pingPong", which iTween parses into the
        // enum, gives none here.
        tween.loopType = loop is LoopType ? (LoopType)loop : LoopType.none;
        tween.ignoreTimeScale = tween.Bool("ignoretimescale", false);
    }

    private void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!started)
        {
            delay -= delta;
            if (delay > 0f)
            {
                return;
            }
            started = true;
            // A move, rotation, scale, shake, look, colour or audio tween that starts replaces one
            // of the same kind running on the object; value tweens run side by side.
            foreach (iTween running in GetComponents<iTween>())
            {
                // iTween's own check differs here: when the running tween's arguments match the
                // new one's, it is the new tween that is dropped.
                if (running != this && running.started && running.kind == kind && kind != "value")
                {
                    running.enabled = false;
                    Destroy(running);
                }
            }
            apply = prepare(this);
            Call("onstart", "onstarttarget", null, true);
            elapsed = 0f;
            if (time > 0f)
            {
                return;
            }
        }
        else
        {
            elapsed += delta;
        }
        float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        apply(forward ? t : 1f - t);
        if (t < 1f)
        {
            return;
        }
        // Looping tweens never send "oncomplete" here; iTween sends it at the end of every cycle
        // as well.
        if (loopType == LoopType.none)
        {
            Destroy(this);
            Call("oncomplete", "oncompletetarget", null, true);
            return;
        }
        if (loopType == LoopType.pingPong)
        {
            forward = !forward;
        }
        elapsed = 0f;
    }

    /// <summary>Stops every iTween on the object, leaving the values where they are.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.enabled = false;
            Destroy(tween);
        }
    }

    private static Action<float> Lerp(Vector3 from, Vector3 to, Action<Vector3> set)
    {
        return t => set(Vector3.Lerp(from, to, t));
    }

    private Action<float> Position(Func<Vector3, Vector3> end, bool local)
    {
        Transform tr = transform;
        Vector3 from = local ? tr.localPosition : tr.position;
        Vector3 to = end(from);
        if (Has("speed") && !Has("time"))
        {
            time = Vector3.Distance(from, to) / Float("speed", 1f);
        }
        if (local)
        {
            return Lerp(from, to, v => tr.localPosition = v);
        }
        return Lerp(from, to, v => tr.position = v);
    }

    private Action<float> Rotation(Func<Vector3, Vector3> end, bool local)
    {
        Transform tr = transform;
        Vector3 from = local ? tr.localEulerAngles : tr.eulerAngles;
        Vector3 to = end(from);
        if (local)
        {
            return Lerp(from, to, v => tr.localEulerAngles = v);
        }
        return Lerp(from, to, v => tr.eulerAngles = v);
    }

    private Action<float> Scale(Func<Vector3, Vector3> end)
    {
        Transform tr = transform;
        return Lerp(tr.localScale, end(tr.localScale), v => tr.localScale = v);
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, "move", args, tw => tw.Position(from => tw.Vector("position", from), tw.Bool("islocal", false)));
    }

    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Launch(target, "move", args, tw =>
        {
            bool local = tw.Bool("islocal", false);
            Transform tr = tw.transform;
            Vector3 to = local ? tr.localPosition : tr.position;
            Vector3 from = tw.Vector("position", to);
            return local ? Lerp(from, to, v => tr.localPosition = v) : Lerp(from, to, v => tr.position = v);
        });
    }

    public static void MoveAdd(GameObject target, Hashtable args)
    {
        Launch(target, "move", args, tw => tw.Position(from => from + tw.Vector("amount", Vector3.zero), !tw.WorldSpace(true)));
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, "move", args, tw =>
        {
            Vector3 amount = tw.Vector("amount", Vector3.zero);
            bool world = tw.WorldSpace(false);
            Transform tr = tw.transform;
            return tw.Position(from => from + (world ? amount : tr.rotation * amount), false);
        });
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, "rotate", args, tw => tw.Rotation(from => tw.Vector("rotation", from), tw.Bool("islocal", false)));
    }

    public static void RotateAdd(GameObject target, Hashtable args)
    {
        Launch(target, "rotate", args, tw => tw.Rotation(from => from + tw.Vector("amount", Vector3.zero), !tw.WorldSpace(false)));
    }

    public static void RotateBy(GameObject target, Hashtable args)
    {
        Launch(target, "rotate", args, tw => tw.Rotation(from => from + tw.Vector("amount", Vector3.zero) * 360f, !tw.WorldSpace(false)));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, "scale", args, tw => tw.Scale(from => tw.Vector("scale", from)));
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("scale", scale, "time", time));
    }

    public static void ScaleBy(GameObject target, Hashtable args)
    {
        Launch(target, "scale", args, tw => tw.Scale(from => Vector3.Scale(from, tw.Vector("amount", Vector3.one))));
    }

    public static void ScaleBy(GameObject target, Vector3 amount, float time)
    {
        ScaleBy(target, Hash("amount", amount, "time", time));
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Launch(target, "scale", args, tw =>
        {
            Transform tr = tw.transform;
            Vector3 to = tr.localScale;
            return Lerp(tw.Vector("scale", to), to, v => tr.localScale = v);
        });
    }

    /// <summary>Shakes the object by up to "amount" each frame and puts it back where it was at the end.</summary>
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Launch(target, "shake", args, tw =>
        {
            bool world = tw.WorldSpace(!tw.Bool("islocal", false));
            Transform tr = tw.transform;
            Vector3 origin = world ? tr.position : tr.localPosition;
            Vector3 amount = tw.Vector("amount", Vector3.zero);
            return t =>
            {
                Vector3 shake = t >= 1f ? Vector3.zero : new Vector3(amount.x * UnityEngine.Random.Range(-1f, 1f), amount.y * UnityEngine.Random.Range(-1f, 1f), amount.z * UnityEngine.Random.Range(-1f, 1f)) * (1f - t);
                if (world)
                {
                    tr.position = origin + shake;
                }
                else
                {
                    tr.localPosition = origin + shake;
                }
            };
        });
    }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        ShakePosition(target, Hash("amount", amount, "time", time));
    }

    public static void LookTo(GameObject target, Hashtable args)
    {
        Launch(target, "look", args, tw =>
        {
            object look = tw.Arg("looktarget");
            Vector3 point = look is Transform ? ((Transform)look).position : look is Vector3 ? (Vector3)look : tw.transform.position + tw.transform.forward;
            Transform tr = tw.transform;
            Quaternion from = tr.rotation;
            Quaternion to = point == tr.position ? from : Quaternion.LookRotation(point - tr.position);
            return t => tr.rotation = Quaternion.Slerp(from, to, t);
        });
    }

    public static void LookTo(GameObject target, Vector3 looktarget, float time)
    {
        LookTo(target, Hash("looktarget", looktarget, "time", time));
    }

    /// <summary>Tints the materials of the object's renderers (and its children's, unless "includechildren" is false).</summary>
    public static void ColorTo(GameObject target, Hashtable args)
    {
        Launch(target, "color", args, tw =>
        {
            Renderer[] renderers = tw.Bool("includechildren", true) ? tw.GetComponentsInChildren<Renderer>() : tw.GetComponents<Renderer>();
            Color[] from = new Color[renderers.Length];
            for (int i = 0; i < renderers.Length; i++)
            {
                from[i] = renderers[i].material.color;
            }
            object value = tw.Arg("color");
            return t =>
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    Color to = value is Color ? (Color)value : from[i];
                    renderers[i].material.color = Color.Lerp(from[i], to, t);
                }
            };
        });
    }

    public static void ColorTo(GameObject target, Color color, float time)
    {
        ColorTo(target, Hash("color", color, "time", time));
    }

    public static void AudioTo(GameObject target, float volume, float pitch, float time)
    {
        Launch(target, "audio", Hash("time", time), tw =>
        {
            AudioSource source = tw.GetComponent<AudioSource>();
            if (source == null)
            {
                return t => { };
            }
            // The pitch argument is never used; iTween tweens the source's pitch along with its
            // volume.
            float fromVolume = source.volume;
            return t => source.volume = Mathf.Lerp(fromVolume, volume, t);
        });
    }

    /// <summary>Sends "onupdate" the value between "from" and "to" every frame (an int if "from" is one).</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, "value", args, tw =>
        {
            object from = tw.Arg("from");
            object to = tw.Arg("to");
            return t =>
            {
                object value;
                if (from is Vector3)
                {
                    value = Vector3.Lerp((Vector3)from, (Vector3)to, t);
                }
                else if (from is Color)
                {
                    value = Color.Lerp((Color)from, (Color)to, t);
                }
                else
                {
                    // A Vector2 or Rect "from", which iTween can tween, throws
                    // InvalidCastException at Convert.ToSingle here.
                    float f = Mathf.Lerp(Convert.ToSingle(from), Convert.ToSingle(to), t);
                    // iTween turns int and double arguments into floats before tweening, so its
                    // "onupdate" gets a float for them, not this rounded int.
                    value = from is int ? (object)Mathf.RoundToInt(f) : f;
                }
                tw.Call("onupdate", "onupdatetarget", value, false);
            };
        });
    }
}
