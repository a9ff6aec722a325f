// Stand-in for the iTween tweening library: Hash-driven move, rotate, scale and value tweens run on the frame loop, with callbacks sent by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Keeps the tweens in one static list that the engine's frame event steps and its reset empties.
/// Each call on a live object copies its Hash into a case-insensitive table and queues a tween,
/// stepped from a later frame while the object is active, that starts once its delay has passed. On
/// start it sends onstart and captures the start values, with a speed setting the duration; each
/// step applies the eased state, turns the object for looktarget or orienttopath, sends onupdate
/// and, at the end, oncomplete.
/// </summary>
public class iTween
{
    public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeInOutCubic, easeOutQuint, linear }

    private enum Kind { MoveTo, MoveBy, RotateTo, RotateBy, ScaleTo, ValueTo }

    private sealed class Tween
    {
        internal GameObject go;
        internal Kind kind;
        internal Dictionary<string, object> args;
        internal Func<float, float> ease;
        internal float delay, duration, wait, run, degreesPerUnit = 1f;
        internal int frame;
        internal bool started, dead, local;
        internal Space space = Space.Self;
        internal Vector3 from, to, applied;
        internal Quaternion rotFrom, rotTo, lookFrom;
        internal object valueFrom, valueTo;
    }

    private static readonly List<Tween> tweens = new List<Tween>();
    private const float Eps = 1e-5f;

    static iTween()
    {
        Engine.frameUpdate += Update;
        Engine.reset += Clear;
    }

    private iTween() { }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        // An odd argument count drops the last item here, where iTween logs an error and returns
        // null.
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>
    /// Does nothing here, where iTween's Init prepares the object so that its first tween starts
    /// without a hitch.
    /// </summary>
    public static void Init(GameObject target) { }

    public static void MoveTo(GameObject target, Hashtable args) { Add(target, args, Kind.MoveTo, 1f); }
    public static void MoveBy(GameObject target, Hashtable args) { Add(target, args, Kind.MoveBy, 1f); }
    public static void MoveAdd(GameObject target, Hashtable args) { Add(target, args, Kind.MoveBy, 1f); }
    public static void RotateTo(GameObject target, Hashtable args) { Add(target, args, Kind.RotateTo, 1f); }
    /// <summary>Amounts in full turns.</summary>
    public static void RotateBy(GameObject target, Hashtable args) { Add(target, args, Kind.RotateBy, 360f); }
    /// <summary>Amounts in degrees.</summary>
    public static void RotateAdd(GameObject target, Hashtable args) { Add(target, args, Kind.RotateBy, 1f); }
    public static void ScaleTo(GameObject target, Hashtable args) { Add(target, args, Kind.ScaleTo, 1f); }
    public static void ValueTo(GameObject target, Hashtable args) { Add(target, args, Kind.ValueTo, 1f); }

    /// <summary>Drops every tween of the object without completing it.</summary>
    public static void Stop(GameObject target)
    {
        foreach (Tween t in tweens)
            if (ReferenceEquals(t.go, target)) t.dead = true;
        tweens.RemoveAll(t => t.dead);
    }

    /// <summary>A fresh start of the engine drops the tweens of the old run.</summary>
    private static void Clear()
    {
        foreach (Tween t in tweens) t.dead = true;
        tweens.Clear();
    }

    private static void Add(GameObject go, Hashtable table, Kind kind, float unit)
    {
        if (Object.IsNull(go)) return;
        Dictionary<string, object> args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        if (table != null)
            foreach (DictionaryEntry e in table)
                if (e.Key != null) args[e.Key.ToString()] = e.Value;
        Tween t = new Tween { go = go, kind = kind, args = args, degreesPerUnit = unit, frame = Engine.frameCount };
        t.delay = Math.Max(0f, Num(args, "delay", 0f));
        t.duration = Num(args, "time", 1f);
        t.ease = Ease(args.TryGetValue("easetype", out object ease) && ease != null ? ease.ToString() : "easeOutExpo");
        t.local = args.TryGetValue("islocal", out object isLocal) && isLocal is bool b && b;
        if (args.TryGetValue("space", out object space) && space != null)
            t.space = space is Space s ? s : string.Equals(space.ToString(), "world", StringComparison.OrdinalIgnoreCase) ? Space.World : Space.Self;
        tweens.Add(t);
    }

    private static float Num(Dictionary<string, object> args, string key, float fallback)
    {
        return args.TryGetValue(key, out object o) && o != null ? ToFloat(o) : fallback;
    }

    private static float ToFloat(object o) { return Convert.ToSingle(o, CultureInfo.InvariantCulture); }

    private static bool IsNumber(object o) { return o is IConvertible && !(o is string) && !(o is bool); }

    /// <summary>A Vector3, or the matching vector of a Transform/GameObject given instead.</summary>
    private static Vector3 Vec(object o, Func<Transform, Vector3> ofTransform, Vector3 fallback)
    {
        if (o is Vector3 v) return v;
        if (o is Vector2 v2) return v2;
        if (o is GameObject g && !Object.IsNull(g)) return ofTransform(g.transform);
        if (o is Component c && !Object.IsNull(c)) return ofTransform(c.transform);
        return fallback;
    }

    /// <summary>Single axes x, y, z override the vector.</summary>
    private static Vector3 Axes(Dictionary<string, object> args, Vector3 v)
    {
        if (args.ContainsKey("x")) v.x = Num(args, "x", 0f);
        if (args.ContainsKey("y")) v.y = Num(args, "y", 0f);
        if (args.ContainsKey("z")) v.z = Num(args, "z", 0f);
        return v;
    }

    /// <summary>Ease curves from their names: linear, easeIn/Out/InOut + Quad/Cubic/Quart/Quint/Sine/Expo.</summary>
    private static Func<float, float> Ease(string name)
    {
        string n = name.ToLowerInvariant();
        // Names such as spring, punch or the bounce, back and elastic eases fall to linear here,
        // unlike iTween, which has curves for them.
        if (n == "linear" || !n.StartsWith("ease")) return t => t;
        string curve = n.StartsWith("easeinout") ? n.Substring(9) : n.StartsWith("easein") ? n.Substring(6) : n.StartsWith("easeout") ? n.Substring(7) : "";
        Func<float, float> f;
        switch (curve)
        {
            case "quad": f = t => t * t; break;
            case "cubic": f = t => t * t * t; break;
            case "quart": f = t => t * t * t * t; break;
            case "quint": f = t => t * t * t * t * t; break;
            case "sine": f = t => 1f - (float)Math.Cos(t * Math.PI / 2); break;
            case "expo": f = t => t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1)); break;
            default: return t => t;
        }
        if (n.StartsWith("easeinout")) return t => t < 0.5f ? f(2 * t) / 2 : 1f - f(2 - 2 * t) / 2;
        if (n.StartsWith("easein")) return f;
        return t => 1f - f(1f - t);
    }

    private static void Update()
    {
        // Scaled time only: ignoretimescale is not read, where iTween can run a tween on real time
        // with it.
        float dt = Time.deltaTime;
        foreach (Tween t in tweens.ToArray())
        {
            if (t.dead) continue;
            if (Object.IsNull(t.go)) { t.dead = true; continue; }
            if (t.frame == Engine.frameCount || !t.go.activeInHierarchy) continue;
            try { Step(t, dt); }
            catch (Exception ex) { t.dead = true; Engine.Report(ex); }
        }
        tweens.RemoveAll(t => t.dead);
    }

    private static void Step(Tween t, float dt)
    {
        if (!t.started)
        {
            t.wait += dt;
            if (t.wait < t.delay - Eps) return;
            t.started = true;
            Send(t, "onstart", null, false);
            if (t.dead || Object.IsNull(t.go)) return;
            Begin(t);
            t.run = Math.Max(0f, t.wait - t.delay);
        }
        else t.run += dt;
        // looptype is not read, so each tween ends after one pass, where iTween repeats loop and
        // pingPong tweens.
        bool done = t.duration <= 0f || t.run >= t.duration - Eps;
        float e = done ? 1f : t.ease(t.run / t.duration);
        Vector3 before = t.go.transform.position;
        object value = Apply(t, e, done);
        Look(t, before);
        Send(t, "onupdate", value, t.kind == Kind.ValueTo);
        if (!done || t.dead) return;
        t.dead = true;
        Send(t, "oncomplete", null, false);
    }

    /// <summary>Captures the start values once the delay has passed; a speed sets the duration from the distance.</summary>
    private static void Begin(Tween t)
    {
        Transform tf = t.go.transform;
        Dictionary<string, object> a = t.args;
        float distance = 0f;
        switch (t.kind)
        {
            case Kind.MoveTo:
                t.from = t.local ? tf.localPosition : tf.position;
                t.to = Axes(a, a.TryGetValue("position", out object p) ? Vec(p, x => t.local ? x.localPosition : x.position, t.from) : t.from);
                distance = Vector3.Distance(t.from, t.to);
                break;
            case Kind.MoveBy:
                t.to = Axes(a, a.TryGetValue("amount", out object m) ? Vec(m, x => x.position, Vector3.zero) : Vector3.zero);
                distance = t.to.magnitude;
                break;
            case Kind.RotateTo:
                t.rotFrom = t.local ? tf.localRotation : tf.rotation;
                Vector3 euler = t.local ? tf.localEulerAngles : tf.eulerAngles;
                if (a.TryGetValue("rotation", out object r)) euler = Vec(r, x => t.local ? x.localEulerAngles : x.eulerAngles, euler);
                t.rotTo = Quaternion.Euler(Axes(a, euler));
                distance = Quaternion.Angle(t.rotFrom, t.rotTo);
                break;
            case Kind.RotateBy:
                t.to = Axes(a, a.TryGetValue("amount", out object am) ? Vec(am, x => x.eulerAngles, Vector3.zero) : Vector3.zero) * t.degreesPerUnit;
                distance = t.to.magnitude;
                break;
            case Kind.ScaleTo:
                t.from = tf.localScale;
                t.to = Axes(a, a.TryGetValue("scale", out object s) ? Vec(s, x => x.localScale, t.from) : t.from);
                distance = Vector3.Distance(t.from, t.to);
                break;
            case Kind.ValueTo:
                a.TryGetValue("from", out t.valueFrom);
                a.TryGetValue("to", out t.valueTo);
                if (IsNumber(t.valueFrom) || IsNumber(t.valueTo))
                {
                    t.valueFrom = IsNumber(t.valueFrom) ? ToFloat(t.valueFrom) : 0f;
                    t.valueTo = IsNumber(t.valueTo) ? ToFloat(t.valueTo) : 0f;
                    distance = Math.Abs((float)t.valueTo - (float)t.valueFrom);
                }
                else if (t.valueFrom is Vector3 v0 && t.valueTo is Vector3 v1) distance = Vector3.Distance(v0, v1);
                else if (t.valueFrom is Vector2 w0 && t.valueTo is Vector2 w1) distance = Vector2.Subtract(w1, w0).magnitude;
                break;
        }
        float speed = Num(a, "speed", 0f);
        if (speed > 0f) t.duration = distance / speed;
        t.lookFrom = tf.rotation;
    }

    /// <summary>Sets the eased state; returns ValueTo's current value.</summary>
    private static object Apply(Tween t, float e, bool done)
    {
        Transform tf = t.go.transform;
        switch (t.kind)
        {
            case Kind.MoveTo:
                Vector3 p = done ? t.to : Vector3.LerpUnclamped(t.from, t.to, e);
                if (t.local) tf.localPosition = p; else tf.position = p;
                break;
            case Kind.MoveBy:
                Vector3 move = done ? t.to : t.to * e;
                tf.Translate(move - t.applied, t.space);
                t.applied = move;
                break;
            case Kind.RotateTo:
                // Slerps the whole rotation, where iTween eases each Euler angle by itself, so the
                // in-between poses can differ.
                Quaternion q = done ? t.rotTo : Quaternion.SlerpUnclamped(t.rotFrom, t.rotTo, e);
                if (t.local) tf.localRotation = q; else tf.rotation = q;
                break;
            case Kind.RotateBy:
                Vector3 turn = done ? t.to : t.to * e;
                Quaternion d = Quaternion.Euler(turn - t.applied);
                if (t.space == Space.Self) tf.localRotation = Quaternion.Multiply(tf.localRotation, d);
                else tf.rotation = Quaternion.Multiply(d, tf.rotation);
                t.applied = turn;
                break;
            case Kind.ScaleTo:
                tf.localScale = done ? t.to : Vector3.LerpUnclamped(t.from, t.to, e);
                break;
            case Kind.ValueTo:
                if (done) return t.valueTo;
                if (t.valueFrom is float f0 && t.valueTo is float f1) return f0 + (f1 - f0) * e;
                if (t.valueFrom is Vector3 v0 && t.valueTo is Vector3 v1) return Vector3.LerpUnclamped(v0, v1, e);
                if (t.valueFrom is Vector2 w0 && t.valueTo is Vector2 w1) return Vector2.LerpUnclamped(w0, w1, e);
                if (t.valueFrom is Color c0 && t.valueTo is Color c1) return Color.LerpUnclamped(c0, c1, e);
                return t.valueTo;
        }
        return null;
    }

    /// <summary>looktarget (a point or Transform) turns the object to face it over looktime; orienttopath faces the way it moves.</summary>
    private static void Look(Tween t, Vector3 before)
    {
        if (t.kind != Kind.MoveTo && t.kind != Kind.MoveBy) return;
        Transform tf = t.go.transform;
        Vector3 point;
        if (t.args.TryGetValue("looktarget", out object target) && target != null)
            point = Vec(target, x => x.position, tf.position);
        else if (t.args.TryGetValue("orienttopath", out object orient) && orient is bool b && b)
            point = tf.position + (tf.position - before);
        else return;
        Vector3 dir = point - tf.position;
        if (dir.sqrMagnitude < 1e-10f) return;
        float lookTime = Num(t.args, "looktime", t.duration);
        float f = lookTime <= 0f ? 1f : Math.Min(1f, t.run / lookTime);
        tf.rotation = Quaternion.Slerp(t.lookFrom, Quaternion.LookRotation(dir, Vector3.up), f);
    }

    /// <summary>Sends the named callback to its target (default the tweened object) with its params, or the current value.</summary>
    private static void Send(Tween t, string key, object value, bool useValue)
    {
        if (!t.args.TryGetValue(key, out object method) || method == null) return;
        if (!useValue) t.args.TryGetValue(key + "params", out value);
        if (method is Action action) { action(); return; }
        if (method is Action<object> call) { call(value); return; }
        GameObject target = t.go;
        if (t.args.TryGetValue(key + "target", out object o) && o != null)
            target = o as GameObject ?? (o as Component)?.gameObject;
        if (!Object.IsNull(target)) target.SendMessage(method.ToString(), value);
    }
}
