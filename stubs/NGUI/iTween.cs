// Stand-in for the iTween plug-in (iTween.cs, asset store): MoveTo, MoveBy, RotateTo, ScaleTo and Stop.
// Each tween is a component that moves its object on the frame loop and, when its time is up, sends the
// "oncomplete" message by name to "oncompletetarget" (the object itself by default).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutBounce }

    enum Kind { Position, Rotation, Scale }

    Kind kind;
    Vector3 from, to;
    float time = 1f, elapsed;
    bool pingPong, started, relative;
    string oncomplete;
    GameObject oncompletetarget;
    Hashtable args;

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Hashtable h = new Hashtable();
        h["position"] = position;
        h["time"] = time;
        Launch(target, Kind.Position, h, false);
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Position, args, false); }

    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, Kind.Position, args, true); }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        Hashtable h = new Hashtable();
        h["rotation"] = rotation;
        h["time"] = time;
        Launch(target, Kind.Rotation, h, false);
    }

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args, false); }

    public static void Stop(GameObject target)
    {
        foreach (iTween t in target.GetComponents<iTween>()) Destroy(t);
    }

    static void Launch(GameObject target, Kind kind, Hashtable raw, bool relative)
    {
        // 参数名不分大小写
        Hashtable h = new Hashtable();
        foreach (DictionaryEntry e in raw) h[e.Key.ToString().ToLowerInvariant()] = e.Value;
        iTween tw = target.AddComponent<iTween>();
        tw.kind = kind;
        tw.args = h;
        tw.relative = relative;
        if (h.Contains("time")) tw.time = System.Convert.ToSingle(h["time"]);
        tw.pingPong = h.Contains("looptype") && h["looptype"].ToString().ToLowerInvariant() == "pingpong";
        tw.oncomplete = h["oncomplete"] as string;
        tw.oncompletetarget = h["oncompletetarget"] as GameObject;
    }

    Vector3 Current
    {
        get { return kind == Kind.Position ? transform.position : kind == Kind.Rotation ? transform.eulerAngles : transform.localScale; }
        set
        {
            // Positions are always in world space here. iTween's islocal argument makes it move
            // localPosition instead.
            if (kind == Kind.Position) transform.position = value;
            else if (kind == Kind.Rotation) transform.eulerAngles = value;
            else transform.localScale = value;
        }
    }

    // 第一帧才取起点, 与iTween一样
    void Setup()
    {
        started = true;
        from = Current;
        string key = kind == Kind.Position ? "position" : kind == Kind.Rotation ? "rotation" : "scale";
        Vector3 v = args.Contains(key) ? (Vector3)args[key] : (relative ? Vector3.zero : from);
        if (args.Contains("x")) v.x = System.Convert.ToSingle(args["x"]);
        if (args.Contains("y")) v.y = System.Convert.ToSingle(args["y"]);
        if (args.Contains("z")) v.z = System.Convert.ToSingle(args["z"]);
        to = relative ? from + v : v;
        if (kind == Kind.Rotation)
        {
            // 走最短的角度
            to.x = from.x + Delta(from.x, to.x);
            to.y = from.y + Delta(from.y, to.y);
            to.z = from.z + Delta(from.z, to.z);
        }
    }

    static float Delta(float a, float b)
    {
        float d = (b - a) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return d;
    }

    void Update()
    {
        if (!started) Setup();
        elapsed += Time.deltaTime;
        // Progress is always linear here, and any delay argument is ignored. iTween applies the
        // easetype argument, which defaults to easeOutExpo.
        float f = time > 0f ? System.Math.Min(elapsed / time, 1f) : 1f;
        Current = from + (to - from) * f;
        if (f < 1f) return;
        if (pingPong)
        {
            Vector3 t = from;
            from = to;
            to = t;
            elapsed = 0f;
            return;
        }
        Destroy(this);
        // oncomplete is sent with no argument here. iTween passes oncompleteparams along with the
        // message.
        if (!string.IsNullOrEmpty(oncomplete))
            (oncompletetarget != null ? oncompletetarget : gameObject).SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
    }
}
