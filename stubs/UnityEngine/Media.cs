// The plain stand-in of Unity's engine (part Media): animation, audio, particles, renderers and art assets.
// They keep their states and values and play, sound and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Animation keeps one state per clip name and a set of playing names: Play replaces that set,
    /// and PlayQueued adds only when nothing plays. Each ParticleSystem module struct reads and
    /// writes its system's fields.
    /// </summary>
    public enum WrapMode { Once = 1, Loop = 2 }
    public enum TextureFormat { RGB24 = 3 }

    public class AnimationClip : Object { }
    public sealed class AudioClip : Object { }
    public class Material : Object { }
    public sealed class Mesh : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { }
    }
    public sealed class Sprite : Object
    {
        internal Rect rect_;
        public Rect rect => rect_;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect_ = rect, name = texture ? texture.name : "" };
    }
    public class TextAsset : Object
    {
        internal string text_ = "";
        public string text => text_;
        public override string ToString() => text_;
    }

    public class AnimationCurve
    {
        /// <summary>
        /// Always 0 in this stub, whereas Unity evaluates the curve's keys at the given time.
        /// </summary>
        public float Evaluate(float time) => 0;
    }

    public sealed class AnimationState
    {
        public int layer { get; set; }
        public float length { get; set; }
        public float normalizedTime { get; set; }
        public float speed { get; set; } = 1;
        public float time { get; set; }
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; } = WrapMode.Once;
    }

    public sealed class Animation : Behaviour
    {
        [NonSerialized] Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        [NonSerialized] HashSet<string> playing = new HashSet<string>();

        /// <summary>
        /// A name without a state gets a new one here, where Unity gives null for a clip the
        /// component lacks.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                if (name == null) return null;
                if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState();
                return s;
            }
        }
        public void AddClip(AnimationClip clip, string newName) => _ = this[newName];
        public bool IsPlaying(string name) => name != null && playing.Contains(name);
        public bool Play(string animation) { playing.Clear(); if (animation != null) playing.Add(animation); _ = this[animation]; return true; }
        public AnimationState PlayQueued(string animation) { if (animation != null && playing.Count == 0) playing.Add(animation); return this[animation]; }
        public void Sample() { }
        public void Stop() => playing.Clear();
        public void Stop(string name) { if (name != null) playing.Remove(name); }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] internal string state;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;
        public void Play(string stateName) => state = stateName;
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public float volume { get; set; } = 1;
        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() { }
    }

    public struct ParticleSystemMinMaxCurve
    {
        public float constant { get; set; }
        public static implicit operator ParticleSystemMinMaxCurve(float constant) => new ParticleSystemMinMaxCurve { constant = constant };
    }

    public sealed class ParticleSystem : Component
    {
        float duration = 5;
        ParticleSystemMinMaxCurve startLifetime = 5, rateOverTime = 10;
        bool collisionEnabled;
        public MainModule main => new MainModule { ps = this };
        public EmissionModule emission => new EmissionModule { ps = this };
        public CollisionModule collision => new CollisionModule { ps = this };
        public void Play() { }
        public void Stop() { }
        /// <summary>
        /// Always false here; Unity returns true while the system still has live particles.
        /// </summary>
        public bool IsAlive() => false;

        public struct MainModule
        {
            internal ParticleSystem ps;
            public float duration { get => ps.duration; set => ps.duration = value; }
            public ParticleSystemMinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value; }
        }
        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public ParticleSystemMinMaxCurve rateOverTime { get => ps.rateOverTime; set => ps.rateOverTime = value; }
        }
        public struct CollisionModule
        {
            internal ParticleSystem ps;
            public bool enabled { get => ps.collisionEnabled; set => ps.collisionEnabled = value; }
        }
    }

    public sealed class SpriteRenderer : Component
    {
        public Color color { get; set; } = Color.white;
    }

    public sealed class TrailRenderer : Component
    {
        public void Clear() { }
    }
}
