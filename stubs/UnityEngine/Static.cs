// Stand-in for Unity's static services: Application, Time, Input, PlayerPrefs, Resources, Screen,
// Handheld, Gizmos, scene loading and the inspector attributes. The host sets the settings
// (data folder, system language) and feeds the input one frame at a time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>The device languages Unity names; the game's own branches use four of them.</summary>
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum KeyCode { None, Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public static class Application
    {
        internal static string dataPath = Path.Combine(Path.GetTempPath(), "game-data");
        internal static SystemLanguage language = SystemLanguage.English;
        internal static bool quitRequested;
        internal static readonly List<string> openedUrls = new List<string>();

        /// <summary>
        /// This is a folder under the system temp path that the host can change, and it is created
        /// on first read; Unity gives a per-application folder on the device.
        /// </summary>
        public static string persistentDataPath { get { Directory.CreateDirectory(dataPath); return dataPath; } }

        public static SystemLanguage systemLanguage { get { return language; } }

        /// <summary>
        /// This always reports a local network, whatever the real connection; Unity reports the
        /// device's actual state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>
        /// The value is only stored and caps nothing here, unlike Unity, where it limits the frame
        /// rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// OpenURL only records the address and Quit only sets a flag; in Unity they open the link
        /// and close the player.
        /// </summary>
        public static void OpenURL(string url) { openedUrls.Add(url); }

        public static void Quit() { quitRequested = true; }

        internal static void Reset()
        {
            quitRequested = false;
            openedUrls.Clear();
        }
    }

    public static class Time
    {
        private static float scale = 1f;
        internal static float realtime;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }

        internal static void Advance(float dt)
        {
            realtime += dt;
            deltaTime = dt * scale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            scale = 1f;
            realtime = 0f;
            time = 0f;
            deltaTime = 0f;
        }
    }

    public struct Touch
    {
        public TouchPhase phase { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
    }

    public static class Input
    {
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static int touchCount { get { return touches.Count; } }

        public static Touch GetTouch(int index) { return touches[index]; }

        /// <summary>
        /// This stays true for as long as the host leaves the key in the set; Unity's GetKeyDown is
        /// true only in the frame the key went down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        /// <summary>Feeds one touch for the next frame.</summary>
        internal static void AddTouch(TouchPhase phase, Vector2 delta) { touches.Add(new Touch { phase = phase, deltaPosition = delta }); }

        internal static void Clear()
        {
            touches.Clear();
            keys.Clear();
        }
    }

    /// <summary>Kept in a file under Application.persistentDataPath, written at each change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        private static Dictionary<string, int> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, int>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int eq = line.LastIndexOf('=');
                        if (eq > 0) values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1), CultureInfo.InvariantCulture);
                    }
                return values;
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out int v) ? v : defaultValue; }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> kv in values) lines.Add(kv.Key + "=" + kv.Value.ToString(CultureInfo.InvariantCulture));
            File.WriteAllLines(FilePath, lines);
        }

        /// <summary>Forgets what is in memory, as a restart of the program does.</summary>
        internal static void Reload() { values = null; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>Data files come from the Resources folder beside the build; other paths are blank prefabs.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(TextAsset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
                if (!File.Exists(file)) file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
                if (!File.Exists(file)) return null;
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            if (systemTypeInstance == typeof(GameObject))
            {
                // A prefab path with nothing behind it yields a blank placeholder, cached by path,
                // where Unity's Resources.Load returns null.
                if (!prefabs.TryGetValue(path, out GameObject go) || go == null)
                {
                    go = Engine.MakePrefab(new GameObject(Path.GetFileName(path)) { placeholder = true });
                    prefabs[path] = go;
                }
                return go;
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        internal static void Clear() { prefabs.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// This is fixed at 1080; Unity reports the real screen width.
        /// </summary>
        public static int width { get { return 1080; } }
    }

    public static class Handheld
    {
        internal static int vibrations;

        public static void Vibrate() { vibrations++; }
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }

    public static class Gizmos
    {
        internal static readonly List<KeyValuePair<Vector3, Vector3>> lines = new List<KeyValuePair<Vector3, Vector3>>();

        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { lines.Add(new KeyValuePair<Vector3, Vector3>(from, to)); }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }

        public float progress { get; private set; }

        /// <summary>
        /// Progress jumps from 0 to 1 at Finish; Unity raises it as the load goes on.
        /// </summary>
        internal void Finish()
        {
            progress = 1f;
            isDone = true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is dropped; in Unity this attribute adds that component when the
        /// script is added.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName, null); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.LoadScene(sceneName, op);
            return op;
        }
    }
}
