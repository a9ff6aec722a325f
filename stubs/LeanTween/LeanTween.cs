// Stand-in for the LeanTween tweening library: value, move, rotate and alpha tweens run on the frame loop, with delegate callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Only three ease types exist here, and setEase treats anything else as linear; LeanTween's own
/// LeanTweenType has many more, such as easeInOutQuad, easeOutBack and easeOutElastic, each with
/// its own curve.
/// </summary>
public enum LeanTweenType { linear, easeInQuad, easeOutQuad }

/// <summary>One tween; the setters change it before it starts and return it for chaining.</summary>
public class LTDescr
{
    internal GameObject go;
    internal bool hasObject, isValue, started, dead;
    internal float time, delay, wait, run;
    internal int frame;
    internal Func<float, float> ease = t => t;
    /// <summary>Captures the start values once the delay has passed and returns how to apply an eased fraction (true when done).</summary>
    internal Func<Action<float, bool>> begin;
    internal Action<float, bool> apply;
    internal Action<float> onUpdate;
    internal Action onComplete;

    internal LTDescr() { }

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }

    public LTDescr setEase(LeanTweenType type)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad: ease = t => t * t; break;
            case LeanTweenType.easeOutQuad: ease = t => 1f - (1f - t) * (1f - t); break;
            default: ease = t => t; break;
        }
        return this;
    }

    public LTDescr setEaseInOutQuad()
    {
        ease = t => t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
        return this;
    }

    public LTDescr setEaseLinear() { return setEase(LeanTweenType.linear); }

    public LTDescr setEaseOutQuad() { return setEase(LeanTweenType.easeOutQuad); }

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
}

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        Engine.frameUpdate += Update;
        Engine.reset += cancelAll;
    }

    /// <summary>Fades the alpha of the object's SpriteRenderer, UI Graphic or renderer material from its current value.</summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        LTDescr d = Add(gameObject, time);
        d.begin = () =>
        {
            float from = GetAlpha(d.go);
            return (e, done) => SetAlpha(d.go, done ? to : from + (to - from) * e);
        };
        return d;
    }

    public static void cancelAll()
    {
        foreach (LTDescr d in tweens) d.dead = true;
        tweens.Clear();
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr d = Add(gameObject, time);
        d.begin = () =>
        {
            Vector3 from = d.go.transform.position;
            return (e, done) => d.go.transform.position = done ? to : Vector3.LerpUnclamped(from, to, e);
        };
        return d;
    }

    public static LTDescr moveZ(GameObject gameObject, float to, float time)
    {
        LTDescr d = Add(gameObject, time);
        d.begin = () =>
        {
            float from = d.go.transform.position.z;
            return (e, done) =>
            {
                Vector3 p = d.go.transform.position;
                p.z = done ? to : from + (to - from) * e;
                d.go.transform.position = p;
            };
        };
        return d;
    }

    /// <summary>Turns the object about a world axis through its own position, by degrees in all.</summary>
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        LTDescr d = Add(gameObject, time);
        d.begin = () =>
        {
            float applied = 0f;
            return (e, done) =>
            {
                float angle = done ? add : add * e;
                Transform tf = d.go.transform;
                tf.rotation = Quaternion.Multiply(Quaternion.AngleAxis(angle - applied, axis), tf.rotation);
                applied = angle;
            };
        };
        return d;
    }

    /// <summary>Turns the object's world y angle to the given one the short way round.</summary>
    public static LTDescr rotateY(GameObject gameObject, float to, float time)
    {
        LTDescr d = Add(gameObject, time);
        d.begin = () =>
        {
            float from = d.go.transform.eulerAngles.y;
            float delta = ((to - from) % 360f + 540f) % 360f - 180f;
            return (e, done) =>
            {
                Vector3 euler = d.go.transform.eulerAngles;
                euler.y = done ? to : from + delta * e;
                d.go.transform.eulerAngles = euler;
            };
        };
        return d;
    }

    /// <summary>Calls onUpdate with the value each frame, the end value last.</summary>
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        LTDescr d = value(from, to, time);
        d.go = gameObject;
        d.hasObject = !ReferenceEquals(gameObject, null);
        d.onUpdate = callOnUpdate;
        return d;
    }

    public static LTDescr value(float from, float to, float time)
    {
        LTDescr d = Add(null, time);
        d.isValue = true;
        d.begin = () => (e, done) => d.onUpdate?.Invoke(done ? to : from + (to - from) * e);
        return d;
    }

    private static LTDescr Add(GameObject go, float time)
    {
        LTDescr d = new LTDescr { go = go, hasObject = !ReferenceEquals(go, null), time = time, frame = Engine.frameCount };
        tweens.Add(d);
        return d;
    }

    private static float GetAlpha(GameObject go)
    {
        foreach (Component c in go.components)
        {
            if (c.destroyed) continue;
            if (c is SpriteRenderer s) return s.color.a;
            if (c is Graphic g) return g.color.a;
            if (c is Renderer r) return r.material.color.a;
        }
        return 1f;
    }

    private static void SetAlpha(GameObject go, float a)
    {
        foreach (Component c in go.components)
        {
            if (c.destroyed) continue;
            if (c is SpriteRenderer s) s.color = s.color.WithAlpha(a);
            else if (c is Graphic g) g.color = g.color.WithAlpha(a);
            else if (c is Renderer r) r.material.color = r.material.color.WithAlpha(a);
        }
    }

    private static void Update()
    {
        float dt = Time.deltaTime;
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.dead) continue;
            if (d.hasObject && Object.IsNull(d.go)) { d.dead = true; continue; }
            if (d.frame == Engine.frameCount) continue;
            try { Step(d, dt); }
            catch (Exception ex) { d.dead = true; Engine.Report(ex); }
        }
        tweens.RemoveAll(d => d.dead);
    }

    private static void Step(LTDescr d, float dt)
    {
        if (!d.started)
        {
            d.wait += dt;
            if (d.wait < d.delay - 1e-5f) return;
            d.started = true;
            d.apply = d.begin();
            d.run = Math.Max(0f, d.wait - d.delay);
        }
        else d.run += dt;
        bool done = d.time <= 0f || d.run >= d.time - 1e-5f;
        float e = done ? 1f : d.ease(d.run / d.time);
        d.apply(e, done);
        if (!d.isValue) d.onUpdate?.Invoke(e);
        if (!done || d.dead) return;
        d.dead = true;
        d.onComplete?.Invoke();
    }
}
