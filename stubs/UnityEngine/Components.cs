// Stand-in for Unity's engine components and assets: Animator, AudioSource, ParticleSystem,
// Renderer, Material, Camera, TextMesh and the art assets. They hold their state and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class Animator : Behaviour
    {
        internal readonly List<string> triggers = new List<string>();
        internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public float speed { get; set; } = 1f;

        public AnimatorUpdateMode updateMode { get; set; }

        /// <summary>
        /// Each call appends an entry, so repeated calls pile up duplicates that no transition ever
        /// consumes, and ResetTrigger removes only one entry; a trigger in Unity's Animator is a
        /// single flag, and a transition that uses it resets it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }

        public void ResetTrigger(string name) { triggers.Remove(name); }

        public void SetBool(string name, bool value) { bools[name] = value; }

        public void SetInteger(string name, int value) { ints[name] = value; }
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds the clip plays for; a blank placeholder clip lasts one second.</summary>
        internal float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        private float playAt = -1f;

        public AudioClip clip { get; set; }

        public bool mute { get; set; }

        public float volume { get; set; } = 1f;

        public bool ignoreListenerPause { get; set; }

        /// <summary>A looping source (music) plays until stopped; any other plays for its clip's length.</summary>
        internal bool loop;

        public bool isPlaying
        {
            get
            {
                return playAt >= 0f && clip != null && Time.realtime >= playAt && (loop || Time.realtime < playAt + clip.length)
                    && (!AudioListener.pause || ignoreListenerPause);
            }
        }

        public void Play() { playAt = Time.realtime; }

        public void PlayDelayed(float delay) { playAt = Time.realtime + delay; }

        public void Stop() { playAt = -1f; }
    }

    public class ParticleSystem : Component
    {
        internal bool playing;
        internal Burst[] bursts = new Burst[0];
        internal Color startColor = Color.white;
        internal float simulated;
        /// <summary>Main module's looping and duration: a one-shot system stops by itself once its duration has run.</summary>
        internal bool loop = true;
        internal float duration = 5f;
        private float playedAt;

        public bool isStopped { get { return !playing || (!loop && Time.time >= playedAt + duration); } }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public MainModule main { get { return new MainModule(this); } }

        public void Play()
        {
            playing = true;
            playedAt = Time.time;
        }

        public void Stop() { playing = false; }

        public void Clear() { simulated = 0f; }

        /// <summary>
        /// Adds t to a running total; Unity's Simulate restarts by default, so Simulate(t) there
        /// shows the system t seconds after its start rather than t seconds later than before.
        /// </summary>
        public void Simulate(float t) { simulated += t; }

        public struct Burst
        {
            internal float time;
            internal short count;

            public Burst(float time, short count)
            {
                this.time = time;
                this.count = count;
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public void SetBursts(Burst[] bursts) { system.bursts = bursts; }
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public ParticleSystemMinMaxGradient startColor
            {
                get { return system.startColor; }
                set { system.startColor = value.color; }
            }
        }
    }

    public struct ParticleSystemMinMaxGradient
    {
        internal Color color;

        public static implicit operator ParticleSystemMinMaxGradient(Color color) { return new ParticleSystemMinMaxGradient { color = color }; }
    }

    public class Renderer : Component
    {
        private Material instance;

        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        public Material sharedMaterial { get; set; }

        /// <summary>Like Unity, the first read makes this renderer's own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (instance == null)
                {
                    instance = sharedMaterial == null ? new Material() : sharedMaterial.Copy();
                    sharedMaterial = instance;
                }
                return instance;
            }
            set
            {
                instance = value;
                sharedMaterial = value;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader with that name; Unity's Shader.Find returns null when no
        /// shader has the name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Color color { get; set; } = Color.white;

        public Texture mainTexture { get; set; }

        public Shader shader { get; set; }

        public void SetColor(string name, Color value) { colors[name] = value; }

        public void SetFloat(string name, float value) { floats[name] = value; }

        internal Material Copy()
        {
            Material m = new Material { color = color, mainTexture = mainTexture, shader = shader, name = name };
            foreach (KeyValuePair<string, Color> kv in colors) m.colors[kv.Key] = kv.Value;
            foreach (KeyValuePair<string, float> kv in floats) m.floats[kv.Key] = kv.Value;
            return m;
        }
    }

    public class Camera : Behaviour
    {
        private Matrix4x4? worldToCamera;

        /// <summary>The enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                        foreach (Component c in go.components)
                            if (c is Camera cam && cam.enabled && !cam.destroyed) return cam;
                return null;
            }
        }

        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                if (worldToCamera.HasValue) return worldToCamera.Value;
                Matrix4x4 flip = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f, 1f, -1f));
                return Matrix4x4.Multiply(flip, Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse);
            }
            // Once set, the matrix stays fixed, because this stub has no ResetWorldToCameraMatrix;
            // in Unity that call makes the matrix follow the transform again.
            set { worldToCamera = value; }
        }

        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }
    }

    public class Canvas : Behaviour { }

    public class CanvasRenderer : Component
    {
        internal float alpha = 1f;
        internal Color color = Color.white;

        public void SetAlpha(float alpha) { this.alpha = alpha; }

        public void SetColor(Color color) { this.color = color; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";

        public Font font { get; set; }
    }

    public class Sprite : Object { }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Font : Object { }

    public class TextAsset : Object
    {
        internal TextAsset(string text) { this.text = text; }

        public string text { get; }
    }
}
