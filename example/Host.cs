using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>Unity's part: starts the game, runs the frames and passes on the user's input.</summary>
    internal static class Host
    {
        internal const float Frame = 1f / 60f;
        internal static TextWriter Out = Console.Out;

        /// <summary>A fresh start of the program on the given data folder and system language.</summary>
        internal static void Start(string dataFolder, SystemLanguage language, int seed)
        {
            System.Globalization.CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Engine.Reset();
            UnityEngine.Purchasing.UnityPurchasing.Reset();
            Social.Reset();
            Tapdaq.AdManager.Reset();
            Tapdaq.TDCallbacks.Reset();
            RestoreStatics();
            Facebook.Unity.FB.Reset();
            GooglePlayGames.PlayGamesPlatform.Reset();
            Application.dataPath = dataFolder;
            Application.language = language;
            UnityEngine.Random.InitState(seed);
            Engine.makePlaceholders = true;
            Engine.scenes.Clear();
            Scenes.Register(Engine.scenes);
            Engine.sceneLoaded = name => Out.WriteLine(name.StartsWith("?") ? "scene: the table holds no scene " + name.Substring(1) : "scene: " + name);
            Engine.BuildScene("Main");
        }

        private static Dictionary<FieldInfo, object> statics;

        /// <summary>The game's static fields as a fresh program has them: kept at the first start, put back at each later one.</summary>
        private static void RestoreStatics()
        {
            if (statics != null)
            {
                foreach (KeyValuePair<FieldInfo, object> kv in statics) kv.Key.SetValue(null, kv.Value);
                return;
            }
            statics = new Dictionary<FieldInfo, object>();
            foreach (Type t in typeof(GameEngine).Assembly.GetTypes())
                if (!t.ContainsGenericParameters)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) statics[f] = f.GetValue(null);
        }

        /// <summary>The settings: GAME_DATA_DIR, GAME_LANGUAGE, GAME_SEED.</summary>
        internal static void StartFromSettings()
        {
            string folder = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            if (string.IsNullOrEmpty(folder)) folder = Path.Combine(Directory.GetCurrentDirectory(), "save");
            string lang = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
            SystemLanguage language = SystemLanguage.English;
            if (!string.IsNullOrEmpty(lang) && !Enum.TryParse(lang, true, out language)) language = SystemLanguage.English;
            int.TryParse(Environment.GetEnvironmentVariable("GAME_SEED"), out int seed);
            Start(folder, language, seed);
        }

        internal static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Frame));
            for (int i = 0; i < frames && !Application.quitRequested; i++) Engine.Frame(Frame);
        }

        internal static void Tap()
        {
            Input.AddTouch(TouchPhase.Began, Vector2.zero);
            Engine.Frame(Frame);
            Input.AddTouch(TouchPhase.Ended, Vector2.zero);
            Engine.Frame(Frame);
        }

        internal static void Swipe(float dx)
        {
            Input.AddTouch(TouchPhase.Began, Vector2.zero);
            Engine.Frame(Frame);
            for (int i = 0; i < 5; i++)
            {
                Input.AddTouch(TouchPhase.Moved, new Vector2(dx / 5f, 0f));
                Engine.Frame(Frame);
            }
            Input.AddTouch(TouchPhase.Ended, Vector2.zero);
            Engine.Frame(Frame);
        }

        internal static void Key(KeyCode key)
        {
            Input.keys.Add(key);
            Engine.Frame(Frame);
        }

        /// <summary>What a scene's button calls through the inspector: Type.Method on the scene's object of that type.</summary>
        internal static object Click(string target, string arg = null)
        {
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot), method = target.Substring(dot + 1);
            Type type = typeof(GameEngine).Assembly.GetType(typeName) ?? throw new ArgumentException("no type " + typeName);
            UnityEngine.Object obj = UnityEngine.Object.FindObjectOfType(type) ?? throw new ArgumentException("no active " + typeName);
            MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1))
                ?? throw new ArgumentException("no method " + target);
            object[] args;
            try { args = arg == null ? null : new[] { Parse(arg, m.GetParameters()[0].ParameterType) }; }
            catch (Exception ex) when (ex is InvalidCastException || ex is OverflowException) { throw new ArgumentException(target + " takes no " + arg); }
            object result;
            try { result = m.Invoke(obj, args); }
            catch (TargetInvocationException ex) { Engine.Report(ex.InnerException); result = null; }
            if (result is System.Collections.IEnumerator e) ((MonoBehaviour)obj).StartCoroutine(e);
            Engine.Frame(Frame);
            return result;
        }

        private static object Parse(string text, Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, text, true);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>A Button's or Toggle's own listeners, found by its path in the scene ("Name#k": the k-th child of that name, from 0).</summary>
        internal static void Press(string path)
        {
            string[] parts = path.Split('/');
            GameObject root = GameObject.Find(parts[0]) ?? throw new ArgumentException("no object " + parts[0]);
            Transform t = root.transform;
            foreach (string part in parts.Skip(1))
            {
                int hash = part.LastIndexOf('#'), k = 0;
                string name = hash > 0 && int.TryParse(part.Substring(hash + 1), out k) ? part.Substring(0, hash) : part;
                t = t.children.Where(c => c.gameObject.name == name).ElementAtOrDefault(k) ?? throw new ArgumentException("no object " + part + " in " + Kit.Path(t));
            }
            Toggle toggle = t.gameObject.components.OfType<Toggle>().FirstOrDefault();
            Button button = t.gameObject.components.OfType<Button>().FirstOrDefault();
            Selectable s = (Selectable)toggle ?? button;
            if (s != null && (!s.interactable || !s.isActiveAndEnabled)) throw new ArgumentException(path + " cannot be pressed now");
            if (toggle != null) toggle.isOn = !toggle.isOn;
            else if (button != null) button.onClick.Invoke();
            else throw new ArgumentException(path + " is no Button or Toggle");
            Engine.Frame(Frame);
        }

        internal static IEnumerable<string> Screen()
        {
            yield return "scene " + Engine.sceneName;
            foreach (GameObject go in Engine.Objects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Text t && t.enabled && !string.IsNullOrEmpty(t.text) && t.color.a > 0f
                            && go.components.OfType<CanvasRenderer>().All(r => r.alpha > 0f))
                            yield return "  " + Kit.Path(go.transform) + ": " + t.text;
            GameMgr gm = UnityEngine.Object.FindObjectOfType<GameMgr>();
            if (gm != null && gm.activeTarget != null && gm.node != null
                && (gm.fakeState == GameMgr.GameState.offense || gm.fakeState == GameMgr.GameState.defense || gm.fakeState == GameMgr.GameState.shootAtk))
                yield return "  target: " + Mathf.Abs(gm.activeTarget.transform.position.z - gm.node.transform.position.z).ToString("0.00", CultureInfo.InvariantCulture)
                    + " from the runner's node";
        }

        internal static IEnumerable<string> State()
        {
            PlayerData pd = PlayerData.GetInstance;
            if (pd == null || pd.currentData == null) yield break;
            SavedData d = pd.currentData;
            yield return "coins " + d.coins;
            yield return "club " + d.playerClub;
            yield return "cleat " + d.equippedShoes;
            yield return "clubs owned " + string.Join(",", d.itemPurchasedTeams);
            yield return "cleats owned " + string.Join(",", d.itemPurchasedShoes);
            yield return "souvenirs " + string.Join(",", d.itemOwningSouvenirs.Select((n, i) => n > 0 ? i + "x" + n : null).Where(s => s != null));
            yield return "records " + string.Join(",", d.teamRecord);
            yield return "sound " + (d.bgmSetting ? "music on" : "music off") + ", " + (d.sfxSetting ? "effects on" : "effects off");
        }

        /// <summary>Everything a command may change: the save, the services' records, errors.</summary>
        private static List<string> Snapshot()
        {
            List<string> s = State().ToList();
            s.Add("ads shown " + string.Join(",", Tapdaq.AdManager.shows.Select(x => x.adType)));
            s.Add("purchases paid " + string.Join(",", UnityEngine.Purchasing.UnityPurchasing.paidIds) + "; unpaid " + string.Join(",", UnityEngine.Purchasing.UnityPurchasing.failedIds));
            s.Add("scores reported " + string.Join(",", Social.reports.Select(r => r.Key + "=" + r.Value)));
            s.Add("pages opened " + string.Join(",", Application.openedUrls));
            s.Add("boards shown " + Social.leaderboardShown);
            s.Add(Social.localUser.authenticated ? "signed in" : "signed out");
            GoogleAnalyticsV4 ga = UnityEngine.Object.FindObjectOfType<GoogleAnalyticsV4>();
            if (ga != null) s.Add("events " + string.Join(",", ga.events.Select(e => e.category + "/" + e.action + "/" + e.label)));
            NativeShare share = UnityEngine.Object.FindObjectOfType<NativeShare>();
            if (share != null) s.Add("shares " + string.Join(",", share.requests.Select(r => r.kind)));
            return s;
        }

        private static void PrintChanges(List<string> before, int errorsBefore)
        {
            foreach (string line in Snapshot().Except(before)) Out.WriteLine("  " + line);
            foreach (Exception ex in Engine.errors.Skip(errorsBefore)) Out.WriteLine("  exception: " + ex.GetType().Name + ": " + ex.Message);
        }

        /// <summary>Runs one command; false when the program should end.</summary>
        internal static bool Command(string line)
        {
            string[] w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) return true;
            Out.WriteLine("> " + line.Trim());
            List<string> before = Snapshot();
            int errorsBefore = Engine.errors.Count;
            try
            {
                switch (w[0])
                {
                    case "wait": Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
                    case "tap": Tap(); break;
                    case "swipe": Swipe(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
                    case "click": Click(w[1], w.Length > 2 ? w[2] : null); break;
                    case "press": Press(line.Trim().Substring(6).Trim()); break;
                    case "key": Key(w[1].ToLowerInvariant() == "escape" ? KeyCode.Escape : KeyCode.None); break;
                    case "pause": Engine.Broadcast("OnApplicationPause", true); Engine.Frame(Frame); break;
                    case "resume": Engine.Broadcast("OnApplicationPause", false); Engine.Frame(Frame); break;
                    case "screen": foreach (string s in Screen()) Out.WriteLine(s); break;
                    case "state": foreach (string s in State()) Out.WriteLine("  " + s); break;
                    case "leaderboards": Out.Write(Social.BoardsText()); break;
                    case "quit": Engine.Broadcast("OnApplicationQuit", null); return false;
                    default: Out.WriteLine("unknown command " + w[0]); break;
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is IndexOutOfRangeException)
            {
                Out.WriteLine("  " + ex.Message);
            }
            if (w[0] != "screen" && w[0] != "state") PrintChanges(before, errorsBefore);
            if (Application.quitRequested)
            {
                Out.WriteLine("the game quit");
                return false;
            }
            return true;
        }
    }

    internal static class Program
    {
        private static void Main(string[] args)
        {
            Host.StartFromSettings();
            foreach (string s in Host.State()) Host.Out.WriteLine("  " + s);
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            string line;
            while ((line = input.ReadLine()) != null)
                if (!Host.Command(line)) break;
        }
    }
}
