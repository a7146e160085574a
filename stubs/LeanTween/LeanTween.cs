// Replacement for LeanTween and LTDescr: tweens advanced once per frame on game time by the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(GameObject target, LTDescr.Kind kind, float time, float to = 0f, Vector3 toVec = default)
    {
        var d = new LTDescr(target, kind, time, to, toVec);
        tweens.Add(d);
        return d;
    }

    public static LTDescr delayedCall(float delayTime, Action callback) =>
        Add(null, LTDescr.Kind.Call, delayTime).setOnComplete(callback);
    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback) =>
        Add(gameObject, LTDescr.Kind.Call, delayTime).setOnComplete(callback);
    public static LTDescr move(GameObject gameObject, Vector3 to, float time) =>
        Add(gameObject, LTDescr.Kind.Move, time, 0f, to);
    public static LTDescr moveY(GameObject gameObject, float to, float time) => Add(gameObject, LTDescr.Kind.MoveY, time, to);
    public static LTDescr moveZ(GameObject gameObject, float to, float time) => Add(gameObject, LTDescr.Kind.MoveZ, time, to);
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) =>
        Add(gameObject, LTDescr.Kind.MoveLocalY, time, to);
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) =>
        Add(gameObject, LTDescr.Kind.Scale, time, 0f, to);
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) =>
        value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr d = Add(gameObject, LTDescr.Kind.Value, time, to);
        d.from = from;
        return d;
    }

    // Called by the frame loop after the coroutines. Tweens started by callbacks begin next frame;
    // a tween whose GameObject was destroyed is dropped without calling anything.
    internal static void Update()
    {
        float dt = Time.deltaTime;
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.hasTarget && d.target == null) { tweens.Remove(d); continue; }
            bool done;
            // In this stub, a tween whose step throws is logged and treated as finished, so it is
            // removed and its onComplete still runs; LeanTween itself does not catch exceptions in
            // its update loop.
            try { done = d.Step(dt); }
            catch (Exception e) { Debug.LogException(e); done = true; }
            if (!done) continue;
            tweens.Remove(d);
            try { d.onComplete?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    internal static void ResetState() => tweens.Clear();
}

public class LTDescr
{
    internal enum Kind { Call, Move, MoveY, MoveZ, MoveLocalY, Scale, Value }

    internal readonly GameObject target;
    internal readonly bool hasTarget;
    readonly Kind kind;
    readonly float time, to;
    readonly Vector3 toVec;
    internal float from;
    Vector3 fromVec;
    float delay, passed;
    bool started;
    Func<float, float> ease = t => t;
    Action<float> onUpdate;
    internal Action onComplete;

    internal LTDescr(GameObject target, Kind kind, float time, float to, Vector3 toVec)
    {
        this.target = target; hasTarget = !ReferenceEquals(target, null);
        this.kind = kind; this.time = time; this.to = to; this.toVec = toVec;
    }

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setEaseInCubic() { ease = t => t * t * t; return this; }

    // Advances by dt; returns true when finished. The start value is read when the delay has passed.
    internal bool Step(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return false;
            dt = -delay;
        }
        Transform tr = hasTarget ? target.transform : null;
        if (!started)
        {
            started = true;
            switch (kind)
            {
                case Kind.Move: fromVec = tr.position; break;
                case Kind.MoveY: from = tr.position.y; break;
                case Kind.MoveZ: from = tr.position.z; break;
                case Kind.MoveLocalY: from = tr.localPosition.y; break;
                case Kind.Scale: fromVec = tr.localScale; break;
            }
        }
        passed += dt;
        float ratio = time <= 0f ? 1f : Math.Min(passed / time, 1f);
        bool end = ratio >= 1f;
        float e = ease(ratio), v = end ? to : from + (to - from) * e;
        Vector3 p, vec = end ? toVec : fromVec + (toVec - fromVec) * e;
        switch (kind)
        {
            case Kind.Move: tr.position = vec; break;
            case Kind.MoveY: p = tr.position; p.y = v; tr.position = p; break;
            case Kind.MoveZ: p = tr.position; p.z = v; tr.position = p; break;
            case Kind.MoveLocalY: p = tr.localPosition; p.y = v; tr.localPosition = p; break;
            case Kind.Scale: tr.localScale = vec; break;
        }
        if (kind != Kind.Call) onUpdate?.Invoke(kind == Kind.Value ? v : ratio);
        return end;
    }
}
