// Replacement for iTween (outside code that can't be had), written from its callers: tweens of
// position, scale, alpha and values over time on the player loop, with "onupdate" callbacks by name.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only these two ease types exist here, unlike iTween, which has many more. With easeOutExpo,
    /// Ease(0.5) gives 1 − 2^−5 ≈ 0.97.
    /// </summary>
    public enum EaseType { linear, easeOutExpo }

    enum Kind { Move, Scale, Punch, Fade, Value }

    Kind kind;
    float duration, elapsed, moved;
    bool ignoreTimeScale, isLocal, by;
    EaseType ease = EaseType.easeOutExpo;
    Vector3 from, to;
    object valueFrom;
    string onUpdate;
    GameObject onUpdateTarget;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>
    /// Only time, ignoretimescale, islocal, easetype, onupdate and onupdatetarget are read. iTween
    /// keys such as delay, oncomplete and looptype are ignored in this stub, so tweens start at
    /// once and run one time.
    /// </summary>
    static iTween Launch(GameObject target, Kind kind, Hashtable args)
    {
        foreach (var running in target.GetComponents<iTween>())
            if (running.kind == kind) Destroy(running);
        var t = target.AddComponent<iTween>();
        t.kind = kind;
        t.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        t.ignoreTimeScale = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
        t.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        if (args.ContainsKey("easetype")) t.ease = (EaseType)args["easetype"];
        t.onUpdate = args["onupdate"] as string;
        t.onUpdateTarget = args["onupdatetarget"] as GameObject ?? target;
        return t;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var t = Launch(target, Kind.Move, args);
        t.from = t.isLocal ? target.transform.localPosition : target.transform.position;
        t.to = (Vector3)args["position"];
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }

    public static void MoveBy(GameObject target, Vector3 amount, float time)
    {
        // Moves by the amount frame by frame, from wherever the object is.
        var t = Launch(target, Kind.Move, Hash("time", time, "islocal", true));
        t.by = true;
        t.to = target.transform.localRotation * amount;
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        var t = Launch(target, Kind.Scale, args);
        t.from = target.transform.localScale;
        t.to = (Vector3)args["scale"];
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }

    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        var t = Launch(target, Kind.Punch, Hash("time", time));
        t.from = target.transform.localScale;
        t.to = amount;
    }

    public static void FadeTo(GameObject target, Hashtable args)
    {
        var t = Launch(target, Kind.Fade, args);
        t.from = new Vector3(Alpha(target), 0, 0);
        t.to = new Vector3(Convert.ToSingle(args["alpha"]), 0, 0);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        var t = Launch(target, Kind.Value, args);
        t.valueFrom = args["from"];
        t.from = ToVector(args["from"]);
        t.to = ToVector(args["to"]);
    }

    public static void Stop(GameObject target)
    {
        foreach (var t in target.GetComponents<iTween>()) Destroy(t);
    }

    /// <summary>
    /// Vector3, Vector2 and numbers are handled. A Color or Rect, which iTween's ValueTo accepts,
    /// reaches Convert.ToSingle here and throws.
    /// </summary>
    static Vector3 ToVector(object v) => v is Vector3 v3 ? v3 : v is Vector2 v2 ? (Vector3)v2 : new Vector3(Convert.ToSingle(v), 0, 0);

    static float Alpha(GameObject go)
    {
        var sprite = go.GetComponent<SpriteRenderer>();
        if (sprite != null) return sprite.color.a;
        var text = go.GetComponent<TextMesh>();
        if (text != null) return text.color.a;
        var renderer = go.GetComponent<Renderer>();
        return renderer != null ? renderer.material.color.a : 1f;
    }

    static void SetAlpha(GameObject go, float a)
    {
        foreach (var sprite in go.GetComponentsInChildren<SpriteRenderer>(true)) { var c = sprite.color; c.a = a; sprite.color = c; }
        foreach (var text in go.GetComponentsInChildren<TextMesh>(true)) { var c = text.color; c.a = a; text.color = c; }
        foreach (var r in go.GetComponentsInChildren<Renderer>(true))
            if (!(r is SpriteRenderer)) { var c = r.material.color; c.a = a; r.material.color = c; }
    }

    float Ease(float p)
    {
        switch (ease)
        {
            case EaseType.linear: return p;
            default: return p >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * p);
        }
    }

    void Update()
    {
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float p = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        Vector3 v = Vector3.LerpUnclamped(from, to, Ease(p));
        switch (kind)
        {
            case Kind.Move:
                if (by) { transform.localPosition += to * (Ease(p) - moved); moved = Ease(p); }
                else if (isLocal) transform.localPosition = v; else transform.position = v;
                break;
            case Kind.Scale:
                transform.localScale = v;
                break;
            case Kind.Punch:
                // A decaying swing around the starting scale, back at it when the time is up.
                transform.localScale = from + to * (Mathf.Sin(p * Mathf.PI * 4f) * (1f - p));
                break;
            case Kind.Fade:
                SetAlpha(gameObject, v.x);
                break;
        }
        if (onUpdate != null)
        {
            object value = kind != Kind.Value ? null : valueFrom is Vector2 ? (object)(Vector2)v : valueFrom is Vector3 ? (object)v : v.x;
            onUpdateTarget.SendMessage(onUpdate, value);
        }
        if (p >= 1f) Destroy(this);
    }
}
