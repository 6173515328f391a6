// Stand-in for the Unity engine (UnityEngine): cameras, animators, particles, renderers, sound and assets.
// They hold their values; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Material : Object { }

    public class AudioClip : Object { }

    public enum TransparencySortMode { Default, Perspective, Orthographic }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public TransparencySortMode transparencySortMode;

        /// <summary>The first camera whose object is active.</summary>
        public static Camera main => Engine.FindFirst<Camera>();

        public Vector3 WorldToScreenPoint(Vector3 position) => position;

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public struct AnimatorStateInfo
    {
        /// <summary>Seconds since the state started (clips last 1 s).</summary>
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        private string state;
        private float startTime;
        private readonly List<(string state, float time, Action action)> events = new List<(string, float, Action)>();
        private readonly HashSet<int> fired = new HashSet<int>();

        /// <summary>The state last played (stand-in only).</summary>
        public string CurrentState => state;

        public void Play(string stateName) => Play(stateName, 0, 0f);

        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            startTime = Time.time - normalizedTime;
            fired.Clear();
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { normalizedTime = Time.time - startTime };

        /// <summary>Host side: calls action once the state has played for the given time, as an animation clip's event.</summary>
        public void AddEvent(string stateName, float time, Action action)
        {
            events.Add((stateName, time, action));
            Engine.animatorsWithEvents.Add(this);
        }

        internal void CheckEvents()
        {
            for (int i = 0; i < events.Count; i++)
            {
                var e = events[i];
                if (e.state == state && !fired.Contains(i) && Time.time - startTime >= e.time - 1e-4f)
                {
                    fired.Add(i);
                    e.action();
                }
            }
        }
    }

    public class ParticleSystem : Component
    {
        public uint randomSeed;

        public bool isPlaying { get; private set; }

        /// <summary>Particles emitted so far (stand-in only).</summary>
        public int emitted { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }

        public void Emit(int count) { emitted += count; }

        public void Simulate(float t) { }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class ParticleSystemRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        public bool isPlaying { get; private set; }

        /// <summary>The clip last started by Play or PlayOneShot (stand-in only).</summary>
        public AudioClip lastPlayed { get; private set; }

        public void Play() { isPlaying = clip != null; lastPlayed = clip; }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip oneShot) { lastPlayed = oneShot; }
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
        public Vector2 velocity;

        /// <summary>Changes velocity by force / mass (1) over one fixed step.</summary>
        public void AddForce(Vector2 force) { velocity += force * Time.fixedDeltaTime; }
    }

    /// <summary>An axis-aligned box of size around its transform's position.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = Vector2.one;

        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Mathf.Abs(a.x - b.x) * 2f < size.x + other.size.x && Mathf.Abs(a.y - b.y) * 2f < size.y + other.size.y;
        }
    }
}
