// Stand-in for Unity's Animator (triggers play the clips the scene gives, sending the clips'
// animation events), PlayableDirector (a timeline of a given length with markers), the camera,
// particle systems, NavMesh and the profiler. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent { public float time; public string functionName; }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
        /// <summary>The float parameter that scales the clip's speed, if any.</summary>
        public string speedParameter;
    }

    public class Animator : Behaviour
    {
        /// <summary>The clip each trigger plays.</summary>
        public Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public string lastTrigger;
        AnimationClip playing;
        float clipTime;

        public void SetFloat(string name, float value) => floats[name] = value;
        /// <summary>
        /// The value is set at once, and dampTime and deltaTime are ignored; Unity's Animator moves
        /// the parameter toward the value over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
        public void SetTrigger(string name)
        {
            lastTrigger = name;
            if (clips.TryGetValue(name, out var clip)) { playing = clip; clipTime = -1e-4f; }
        }

        void Update()
        {
            if (playing == null) return;
            var clip = playing;
            float before = clipTime;
            clipTime += Time.deltaTime * (clip.speedParameter != null && floats.TryGetValue(clip.speedParameter, out var s) ? s : 1);
            foreach (var e in clip.events.Where(e => e.time > before && e.time <= clipTime))
                SendMessage(e.functionName);
            if (clipTime >= clip.length && playing == clip) playing = null;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main =>
            Engine.objects.Where(o => o.activeInHierarchy && o.CompareTag("MainCamera")).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2) * l.z, aspect = Screen.width / (float)Screen.height;
            return new Vector3(0.5f + l.x / (h * aspect) / 2, 0.5f + l.y / h / 2, l.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        double playedAt = double.MinValue;
        public void Play() => playedAt = Time.timeAsDouble;
        public void Stop() => playedAt = double.MinValue;
        /// <summary>
        /// Here isPlaying turns false duration seconds after Play, even for a looping system; a
        /// looping Unity particle system stays playing until it is stopped.
        /// </summary>
        public bool isPlaying => Time.timeAsDouble < playedAt + duration;
    }
}

namespace UnityEngine.Playables
{
    public class Playable
    {
        double speed = 1;
        public void SetSpeed(double value) => speed = value;
        public double GetSpeed() => speed;
    }

    public class PlayableGraph
    {
        internal readonly Playable root = new Playable();
        public Playable GetRootPlayable(int index) => root;
    }

    public class PlayableDirector : Behaviour
    {
        public double duration;
        public double time;
        /// <summary>What the timeline's signals do, at their times.</summary>
        public List<(double time, Action action)> markers = new List<(double, Action)>();
        public bool playing;
        readonly PlayableGraph graph = new PlayableGraph();
        public PlayableGraph playableGraph => graph;
        public event Action<PlayableDirector> stopped;

        public void Play() { time = 0; playing = true; graph.root.SetSpeed(1); Fire(-1); }
        public void Stop()
        {
            if (!playing) return;
            playing = false;
            stopped?.Invoke(this);
        }

        void Fire(double before)
        {
            foreach (var m in markers.Where(m => m.time > before && m.time <= time).ToList())
                if (playing) m.action();
        }

        void Update()
        {
            if (!playing) return;
            double before = time;
            time = Math.Min(duration, time + Time.deltaTime * graph.root.GetSpeed());
            Fire(before);
            if (time >= duration) Stop();
        }
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit { public Vector3 position; }

    public static class NavMesh
    {
        /// <summary>The whole ground is walkable: the point itself.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    /// <summary>Walks straight to its destination at speed.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 destination;
        public Vector3 velocity { get; private set; }
        public float remainingDistance { get; private set; }
        bool hasPath;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            remainingDistance = (target - transform.position).magnitude;
            return true;
        }

        void Update()
        {
            if (!hasPath) return;
            Vector3 to = destination - transform.position;
            float step = speed * Time.deltaTime;
            if (to.magnitude <= step) { transform.position = destination; velocity = Vector3.zero; remainingDistance = 0; hasPath = false; return; }
            velocity = to.normalized * speed;
            transform.position += velocity * Time.deltaTime;
            remainingDistance = (destination - transform.position).magnitude;
        }
    }
}

namespace UnityEngine.Profiling
{
    /// <summary>The real memory of this process.</summary>
    public static class Profiler
    {
        /// <summary>
        /// This stub returns the operating system's working set for the whole process, which is not
        /// the same figure as Unity's count of memory from its own allocators.
        /// </summary>
        public static long GetTotalAllocatedMemoryLong() => Environment.WorkingSet;
        public static long GetTotalReservedMemoryLong()
        {
            using var process = System.Diagnostics.Process.GetCurrentProcess();
            return process.VirtualMemorySize64;
        }
        public static long GetMonoUsedSizeLong() => GC.GetTotalMemory(false);
    }
}
