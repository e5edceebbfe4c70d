// Stands in for the iTween tweening library: the calls the game makes (MoveTo, ScaleTo, ValueTo,
// ShakePosition, Hash), written plainly. Each tween is an iTween component on its target that moves
// frame by frame with Time.deltaTime, sends "onupdate" (ValueTo: with the current value) and
// "oncomplete" to the target as messages, and removes itself when done (unless it loops). Paths are
// followed along straight lines; every ease type is read as linear, the only one the game asks for.
// A new move, scale or shake replaces a running one of the same kind on the target; values run side by side.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each call adds an iTween component that waits out its delay and reads its start values in begin
/// on its first active frame. From then on, Update turns elapsed time into a fraction from 0 to 1,
/// and apply maps it onto position, scale, value or shake. When it finishes, it ends or loops.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop, pingPong }

    enum Kind { move, scale, value, shake }

    Kind kind;
    Hashtable args;
    LoopType loopType;
    float time, delay, elapsed, fromValue, toValue, value;
    bool started, backward, done;
    Vector3 origin, fromVector, toVector; // toVector: the shake's amount too
    Vector3[] points;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.move, args); }

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.scale, args); }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.value, args); }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.shake, Hash("amount", amount, "time", time));
    }

    static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        if (kind != Kind.value)
        {
            foreach (iTween old in target.GetComponents<iTween>())
            {
                if (old.kind != kind || old.done)
                    continue;
                if (kind == Kind.shake && old.started)
                    old.transform.position = old.origin;
                old.done = true;
                Destroy(old);
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        tween.time = tween.number("time", 1f);
        tween.delay = tween.number("delay", 0f);
        tween.loopType = tween.args["looptype"] is LoopType ? (LoopType)tween.args["looptype"] : LoopType.none;
    }

    float number(string key, float otherwise)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;
    }

    Vector3 point(object p)
    {
        return p is Transform ? ((Transform)p).position : (Vector3)p;
    }

    void begin()
    {
        origin = transform.position;
        if (kind == Kind.move)
        {
            var list = new System.Collections.Generic.List<Vector3>();
            if (!args.ContainsKey("path") || !args.ContainsKey("movetopath") || (bool)args["movetopath"])
                list.Add(origin);
            if (args.ContainsKey("path"))
                foreach (object p in (IEnumerable)args["path"])
                    list.Add(point(p));
            else
                list.Add(point(args["position"]));
            points = list.ToArray();
            if (args.ContainsKey("speed"))
                time = pathLength() / number("speed", 1f);
        }
        else if (kind == Kind.scale)
        {
            fromVector = transform.localScale;
            toVector = new Vector3(number("x", fromVector.x), number("y", fromVector.y), number("z", fromVector.z));
        }
        else if (kind == Kind.value)
        {
            fromValue = number("from", 0f);
            toValue = number("to", 0f);
        }
        else
        {
            toVector = (Vector3)args["amount"];
        }
    }

    float pathLength()
    {
        float length = 0;
        for (int i = 1; i < points.Length; i++)
            length += (points[i] - points[i - 1]).magnitude;
        return length;
    }

    Vector3 along(float fraction)
    {
        float distance = fraction * pathLength();
        for (int i = 1; i < points.Length; i++)
        {
            float segment = (points[i] - points[i - 1]).magnitude;
            if (distance <= segment || i == points.Length - 1)
                return Vector3.Lerp(points[i - 1], points[i], segment > 0 ? distance / segment : 1f);
            distance -= segment;
        }
        return points[0];
    }

    void apply(float fraction)
    {
        if (kind == Kind.move)
            transform.position = along(fraction);
        else if (kind == Kind.scale)
            transform.localScale = Vector3.Lerp(fromVector, toVector, fraction);
        else if (kind == Kind.value)
            value = Mathf.Lerp(fromValue, toValue, fraction);
        else if (fraction >= 1f)
            transform.position = origin;
        else
            transform.position = origin + new Vector3(UnityEngine.Random.Range(-1f, 1f) * toVector.x,
                UnityEngine.Random.Range(-1f, 1f) * toVector.y, UnityEngine.Random.Range(-1f, 1f) * toVector.z) * (1f - fraction);
    }

    void send(string key, object value)
    {
        string method = args[key] as string;
        if (method != null)
            gameObject.SendMessage(method, value); // no receiver: nothing happens, as with iTween's DontRequireReceiver
    }

    void Update()
    {
        if (done)
            return;
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            return;
        }
        if (!started)
        {
            begin();
            started = true;
        }
        elapsed += Time.deltaTime;
        float fraction = time > 0 ? Mathf.Clamp(elapsed / time, 0f, 1f) : 1f;
        apply(backward ? 1f - fraction : fraction);
        send("onupdate", kind == Kind.value ? (object)value : null);
        if (fraction < 1f)
            return;
        if (loopType == LoopType.none)
        {
            done = true;
            send("oncomplete", null);
            Destroy(this);
            return;
        }
        elapsed -= time;
        if (loopType == LoopType.pingPong)
            backward = !backward;
    }
}
