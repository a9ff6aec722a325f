// Stand-in for the Unity player loop: the host drives it frame by frame. It sends the engine
// messages in Unity's order, runs coroutines, Invoke calls and tweens, destroys objects at the end
// of the frame and builds scenes through the table the host fills.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        private static List<Action> later = new List<Action>();
        private static List<Component> pendingAwake;
        private static string pendingScene;
        private static AsyncOperation pendingOperation;
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Scene name to the code that creates its objects; filled by the host.</summary>
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        /// <summary>Called with each scene name once it is built (or with "?name" when the table lacks it).</summary>
        internal static Action<string> sceneLoaded;
        /// <summary>Runs every frame after the coroutines (the tween engines hook in here).</summary>
        internal static Action frameUpdate;
        /// <summary>Runs at a fresh start (the tween engines drop their tweens here).</summary>
        internal static Action reset;
        internal static readonly List<Exception> errors = new List<Exception>();
        internal static bool makePlaceholders;
        internal static string sceneName = "";
        internal static int frameCount;

        private sealed class Invocation
        {
            internal MonoBehaviour target;
            internal string method;
            internal float time;
            internal float repeat;
        }

        /// <summary>Clears every object and every queue: a fresh start of the program.</summary>
        internal static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            doomed.Clear();
            later.Clear();
            errors.Clear();
            pendingAwake = null;
            pendingScene = null;
            pendingOperation = null;
            sceneName = "";
            frameCount = 0;
            Time.Reset();
            AudioListener.pause = false;
            Input.Clear();
            PlayerPrefs.Reload();
            Application.Reset();
            Resources.Clear();
            reset?.Invoke();
        }

        internal static void Later(Action action) { later.Add(action); }

        internal static IEnumerable<GameObject> Objects() { return objects.ToArray(); }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void SetAsset(GameObject go, bool asset)
        {
            foreach (GameObject g in go.transform.Hierarchy(true))
            {
                g.isAsset = asset;
                if (asset) objects.Remove(g);
                else if (!objects.Contains(g)) objects.Add(g);
            }
        }

        /// <summary>Turns a built object into a prefab: out of the scene, its scripts not run.</summary>
        internal static GameObject MakePrefab(GameObject go)
        {
            go.transform.SetParentLocal(null);
            SetAsset(go, true);
            return go;
        }

        /// <summary>While a scene is built, Awake and OnEnable wait until it is complete, as when Unity loads one.</summary>
        internal static void BeginBuild() { pendingAwake = new List<Component>(); }

        internal static void EndBuild()
        {
            List<Component> list = pendingAwake;
            pendingAwake = null;
            if (list == null) return;
            foreach (Component c in list)
                if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
        }

        internal static void Added(Component c)
        {
            if (pendingAwake != null) { pendingAwake.Add(c); return; }
            if (c.gameObject.activeInHierarchy) Wake(c);
        }

        private static void Wake(Component c)
        {
            if (!(c is Behaviour b) || b.awoken) return;
            b.awoken = true;
            behaviours.Add(b);
            if (makePlaceholders && c is MonoBehaviour) FillArt(c);
            Call(b, "Awake", null);
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable", null);
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (GameObject g in go.transform.Hierarchy(true))
            {
                if (g != go && !g.activeSelf) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is Behaviour b) || b.destroyed) continue;
                    if (active)
                    {
                        if (!b.awoken) Wake(b);
                        else if (b.enabled) Call(b, "OnEnable", null);
                    }
                    else if (b.awoken)
                    {
                        if (b.enabled) Call(b, "OnDisable", null);
                        StopCoroutines(b);
                    }
                }
            }
        }

        private static void StopCoroutines(Behaviour b)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == b) co.done = true;
        }

        /// <summary>Fills a script's empty art fields (sprites, sounds, textures...) with blank placeholders.</summary>
        private static void FillArt(Component c)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (IsArt(ft))
                    {
                        if (Object.IsNull((Object)f.GetValue(c))) f.SetValue(c, Blank(ft, f.Name));
                    }
                    else if (ft.IsArray && IsArt(ft.GetElementType()) && f.GetValue(c) is Array a)
                    {
                        for (int i = 0; i < a.Length; i++)
                            if (Object.IsNull((Object)a.GetValue(i))) a.SetValue(Blank(ft.GetElementType(), f.Name + i), i);
                    }
                }
        }

        private static bool IsArt(Type t)
        {
            return t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(Texture) || t == typeof(Texture2D)
                || t == typeof(Material) || t == typeof(Font);
        }

        private static Object Blank(Type t, string n)
        {
            Object o = (Object)Activator.CreateInstance(t == typeof(Texture) ? typeof(Texture2D) : t, true);
            o.name = n;
            return o;
        }

        /// <summary>Sends a message by name: the most derived method of that name, with one argument when given one.</summary>
        internal static object Call(Component target, string method, object arg)
        {
            MethodInfo m = Find(target.GetType(), method, arg == null ? 0 : 1);
            if (m == null && arg != null) m = Find(target.GetType(), method, 0);
            if (m == null) return null;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator e && target is MonoBehaviour mb) return mb.StartCoroutine(e);
                return result;
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException); }
            catch (ArgumentException ex) { Report(ex); }
            return null;
        }

        internal static void Report(Exception ex)
        {
            errors.Add(ex);
            Console.Error.WriteLine("Exception: " + ex);
        }

        private static MethodInfo Find(Type type, string method, int args)
        {
            string key = type.FullName + ":" + method + ":" + args;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == method && m.GetParameters().Length == args) { found = m; break; }
            methods[key] = found;
            return found;
        }

        /// <summary>Sends a message to every script of every object (OnApplicationPause, OnApplicationQuit).</summary>
        internal static void Broadcast(string method, object arg)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (!b.destroyed && b.gameObject.activeInHierarchy) Call(b, method, arg);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            invokes.Add(new Invocation { target = target, method = method, time = Time.time + delay, repeat = repeat });
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void LoadScene(string name, AsyncOperation op)
        {
            pendingScene = name;
            pendingOperation = op;
        }

        /// <summary>Runs one frame of dt seconds of real time.</summary>
        internal static void Frame(float dt)
        {
            // Unity's loop also runs FixedUpdate and a physics step, which this frame never does.
            frameCount++;
            Time.Advance(dt);
            List<Action> now = later;
            later = new List<Action>();
            foreach (Action a in now)
            {
                try { a(); } catch (Exception ex) { Report(ex); }
            }

            foreach (Behaviour b in behaviours.ToArray())
                if (b is MonoBehaviour m && !m.started && m.isActiveAndEnabled)
                {
                    m.started = true;
                    Call(m, "Start", null);
                }

            Each("Update");

            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.target.destroyed) { invokes.Remove(inv); continue; }
                if (Time.time < inv.time) continue;
                // A repeat of zero or any rate below 0.0001 is stepped by 0.0001 here, and at most
                // one call is made per frame; Unity's InvokeRepeating rejects a rate that small
                // with an exception.
                if (inv.repeat < 0f) invokes.Remove(inv); else inv.time += Math.Max(inv.repeat, 0.0001f);
                Call(inv.target, inv.method, null);
            }

            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && Ready(co)) Step(co);
            coroutines.RemoveAll(c => c.done);

            if (frameUpdate != null)
                try { frameUpdate(); } catch (Exception ex) { Report(ex); }

            Each("LateUpdate");
            EndOfFrame();
            Input.Clear();
        }

        private static void Each(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b is MonoBehaviour m && m.started && m.isActiveAndEnabled) Call(m, message, null);
        }

        private static bool Ready(Coroutine co)
        {
            if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; return false; }
            switch (co.wait)
            {
                case null: return co.frame < frameCount;
                case WaitForSeconds _: return Time.time >= co.until;
                case WaitForSecondsRealtime _: return Time.realtime >= co.until;
                case WaitUntil w: return w.predicate();
                case Coroutine c: return c.done;
                default: return co.frame < frameCount;
            }
        }

        /// <summary>Runs a coroutine to its next yield and records what it waits for.</summary>
        internal static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception ex)
            {
                co.done = true;
                Report(ex);
                return;
            }
            object current = co.routine.Current;
            if (current is IEnumerator nested) current = co.owner.StartCoroutine(nested);
            co.wait = current;
            co.frame = frameCount;
            if (current is WaitForSeconds s) co.until = Time.time + s.seconds;
            else if (current is WaitForSecondsRealtime r) co.until = Time.realtime + r.seconds;
        }

        private static void EndOfFrame()
        {
            foreach (KeyValuePair<Object, float> d in doomed.ToArray())
                if (Time.time >= d.Value)
                {
                    doomed.Remove(d);
                    DestroyNow(d.Key);
                }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            if (pendingScene != null)
            {
                string name = pendingScene;
                AsyncOperation op = pendingOperation;
                pendingScene = null;
                pendingOperation = null;
                BuildScene(name);
                if (op != null) op.Finish();
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray()) Unload(c, active);
                go.destroyed = true;
                go.transform.SetParentLocal(null);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole object here; Unity refuses to destroy
                // a Transform component and logs an error instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                Unload(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void Unload(Component c, bool active)
        {
            if (c is Behaviour b && b.awoken)
            {
                if (active && b.enabled) Call(b, "OnDisable", null);
                StopCoroutines(b);
                Call(b, "OnDestroy", null);
            }
            c.destroyed = true;
        }

        /// <summary>Drops every object that DontDestroyOnLoad did not keep and builds the named scene.</summary>
        internal static void BuildScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            sceneName = name;
            // By this point the old scene's objects are already destroyed and sceneName is already
            // changed; Unity's LoadScene with a name missing from the build settings logs an error
            // and keeps the current scene.
            if (!scenes.TryGetValue(name, out Action build))
            {
                sceneLoaded?.Invoke("?" + name);
                return;
            }
            BeginBuild();
            try { build(); }
            catch (Exception ex) { Report(ex); }
            EndBuild();
            sceneLoaded?.Invoke(name);
        }

        /// <summary>Copies an object's hierarchy with its components and their serialized fields.</summary>
        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> created = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyObject(source, null, map, created);
            copy.name = source.name + "(Clone)";
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            foreach (KeyValuePair<Component, Component> c in created) CopyFields(c.Key, c.Value, map);
            foreach (KeyValuePair<Component, Component> c in created)
                if (pendingAwake != null) pendingAwake.Add(c.Value);
                else if (!c.Value.destroyed && c.Value.gameObject.activeInHierarchy) Wake(c.Value);
            return (T)map[original];
        }

        private static GameObject CopyObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> created)
        {
            GameObject go = new GameObject(src.name, src.transform is RectTransform);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelf = src.activeSelf;
            go.placeholder = src.placeholder;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.SetParentLocal(parent);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            if (src.transform is RectTransform r) ((RectTransform)go.transform).anchoredPosition = r.anchoredPosition;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
                created.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in src.transform.children) CopyObject(child.gameObject, go.transform, map, created);
            return go;
        }

        private static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
        {
            bool engineType = src.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engineType || Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), f.GetValue(dst), map));
        }

        private static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        private static object CopyValue(object value, object fallback, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = value.GetType();
            if (t.IsValueType || value is string) return value;
            if (value is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), null, map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)value) n.Add(CopyValue(e, null, map));
                return n;
            }
            // A UnityEvent is replaced with a fresh, empty one, so listeners added in the editor
            // are lost; Unity's Instantiate copies those listeners to the clone.
            if (value is Events.UnityEventBase) return Activator.CreateInstance(t);
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object n = Activator.CreateInstance(t);
                // Every instance field of the nested object is copied, including private ones not
                // marked SerializeField; Unity's Instantiate copies only the nested class's
                // serialized fields and leaves the other fields at their initial values.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(n, CopyValue(f.GetValue(value), null, map));
                return n;
            }
            return fallback;
        }
    }
}
