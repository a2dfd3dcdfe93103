// Stand-in for the Unity engine: renderers, camera, animator, audio, particles and assets, as plain stored values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { public Sprite(string name = "Sprite") { this.name = name; } }
    public class Material : Object { public Color color = Color.white; }
    public class AnimationClip : Object { }
    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class Texture2D : Object
    {
        readonly Color[] pixels;
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        /// <summary>
        /// Out-of-range coordinates throw here, unlike Unity, which clamps or repeats them by the
        /// texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
        public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
    }

    public abstract class Renderer : Component
    {
        public bool enabled { get => enabledFlag; set => enabledFlag = value; }
        public string sortingLayerName = "Default";
        [NonSerialized] Material mat;
        public Material material => mat ?? (mat = new Material());
    }
    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public bool flipX;
        public Sprite sprite;
    }
    public class SpriteMask : Renderer { public Sprite sprite; }
    public class MeshRenderer : Renderer { } // what draws a TextMesh (a host part: no script names it)
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor = Color.black;
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.Live(typeof(Camera)))
                    if (o is Camera c && c.enabledFlag && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
    }

    public class ParticleSystem : Component
    {
        public float rate;
        public EmissionModule emission => new EmissionModule(this);
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem s) { system = s; }
            public MinMaxCurve rateOverTime { get => new MinMaxCurve(system.rate); set => system.rate = value.constant; }
        }
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float c) { constant = c; }
            public static implicit operator MinMaxCurve(float c) { return new MinMaxCurve(c); }
        }
    }

    public struct AnimatorClipInfo { public AnimationClip clip { get; internal set; } }
    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        class Transition { public string from, to, parameter; public float after; }
        class Frames { public string state; public float length; public Sprite[] sprites; }
        List<Transition> transitions = new List<Transition>();
        List<Frames> frames = new List<Frames>();
        public float speed = 1f;
        public string state = "";
        [NonSerialized] string defaultState;
        [NonSerialized] float stateTime;
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();
        static readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

        // Host side: what the controller asset held.
        public void AddTransition(string from, string to, float afterSeconds) { transitions.Add(new Transition { from = from, to = to, after = afterSeconds }); }
        public void AddTransition(string from, string to, string parameter) { transitions.Add(new Transition { from = from, to = to, parameter = parameter }); }
        // Host side: what a state's clip held, its sprites shown in turn over its length.
        public void AddFrames(string state, float length, params Sprite[] sprites) { frames.Add(new Frames { state = state, length = length, sprites = sprites }); }

        public void Play(string s) { if (s != state) { state = s; stateTime = 0; } }
        /// <summary>
        /// Layer and normalizedTime are ignored and the state always restarts from its beginning,
        /// unlike Unity, which starts it at the given normalized time.
        /// </summary>
        public void Play(string s, int layer, float normalizedTime) { state = s; stateTime = 0; }
        public void SetBool(string n, bool v) { bools[n] = v; }
        public void SetTrigger(string n) { triggers.Add(n); }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer)
        {
            if (!clips.TryGetValue(state, out var clip)) clips[state] = clip = new AnimationClip { name = state };
            return new[] { new AnimatorClipInfo { clip = clip } };
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { state = state }; }

        internal override void EngineEnable()
        {
            if (defaultState == null) defaultState = state;
            else { state = defaultState; stateTime = 0; }
        }
        internal void Step(float dt)
        {
            stateTime += dt * speed;
            foreach (Transition t in transitions)
            {
                if (t.from != state) continue;
                bool go = t.parameter == null ? stateTime >= t.after
                    : triggers.Remove(t.parameter) || (bools.TryGetValue(t.parameter, out bool b) && b);
                if (go) { state = t.to; stateTime = 0; break; }
            }
            Frames f = frames.Find(c => c.state == state);
            if (f != null) GetComponent<SpriteRenderer>().sprite = f.sprites[Math.Min((int)(stateTime / f.length * f.sprites.Length), f.sprites.Length - 1)];
        }
    }

    public static class AudioListener { public static bool pause; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float vol = 1f;
        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
        public bool loop;
        public bool ignoreListenerPause;
        public bool playOnAwake;
        [NonSerialized] bool playing;
        [NonSerialized] float playedFor;
        public bool isPlaying => playing && clip != null && (loop || playedFor < clip.length);
        public void Play() { if (clip == null) return; playing = true; playedFor = 0; }
        public void Stop() { playing = false; }
        internal override void EngineEnable() { if (playOnAwake) Play(); }
        internal override void EngineDisable() { playing = false; }
        internal void Step(float dt) { if (playing && (!AudioListener.pause || ignoreListenerPause)) playedFor += dt; }
    }
}
