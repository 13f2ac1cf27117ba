// Stand-in for the Unity engine (UnityEngine, UnityEngine.Animations): particle systems, audio sources and clips, parent constraints; they record plays and hold values, nothing is simulated or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float c) { constant = c; }
            public static implicit operator MinMaxCurve(float c) => new MinMaxCurve(c);
        }
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color c) { color = c; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }
        // Modules write through to their system, as in Unity.
        public struct MainModule
        {
            readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }
            public MinMaxGradient startColor { get => _ps._startColor; set => _ps._startColor = value; }
            public MinMaxCurve startSize { get => _ps._startSize; set => _ps._startSize = value; }
            public MinMaxCurve startSpeed { get => _ps._startSpeed; set => _ps._startSpeed = value; }
            public MinMaxCurve startLifetime { get => _ps._startLifetime; set => _ps._startLifetime = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => _ps._simulationSpace; set => _ps._simulationSpace = value; }
            public float duration { get => _ps._duration; set => _ps._duration = value; }
            public bool loop { get => _ps._loop; set => _ps._loop = value; }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem _ps;
            internal EmissionModule(ParticleSystem ps) { _ps = ps; }
            public bool enabled { get => _ps._emissionEnabled; set => _ps._emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => _ps._rateOverTime; set => _ps._rateOverTime = value; }
        }

        [SerializeField] private MinMaxGradient _startColor = new MinMaxGradient(Color.white);
        [SerializeField] private MinMaxCurve _startSize = 1f, _startSpeed = 5f, _startLifetime = 5f, _rateOverTime = 10f;
        [SerializeField] private ParticleSystemSimulationSpace _simulationSpace;
        [SerializeField] private float _duration = 5f;
        [SerializeField] private bool _loop = true, _emissionEnabled = true;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;
        public bool isEmitting => isPlaying;
        // Recorded calls, for reading the game's effect.
        public int playCount { get; private set; }
        public int stopCount { get; private set; }
        public int emittedCount { get; private set; }

        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Systems(withChildren)) { p.isPlaying = true; p.playCount++; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        { foreach (var p in Systems(withChildren)) { p.isPlaying = false; p.stopCount++; } }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { }
        public void Emit(int count) => emittedCount += count;
        // No particle simulation: there are never collision events.
        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents) { collisionEvents.Clear(); return 0; }
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection, normal, velocity;
        public Component colliderComponent;
    }

    public class ParticleSystemRenderer : Renderer { }

    public class AudioClip : Object
    {
        public float length = 1f;
        public int frequency = 44100;
        public int samples => (int)(length * frequency);
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public int priority = 128;
        public float spatialBlend;
        public AudioRolloffMode rolloffMode;
        public float dopplerLevel = 1f;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float time;
        public bool isPlaying { get; private set; }
        // Recorded calls: every Play and PlayOneShot counts; lastClip is the clip of the latest one.
        public int playCount { get; private set; }
        public int oneShotCount { get; private set; }
        public AudioClip lastClip { get; private set; }
        public float lastVolumeScale { get; private set; } = 1f;
        public readonly List<AudioClip> playedClips = new List<AudioClip>();

        void Record(AudioClip c, float scale) { playCount++; lastClip = c; lastVolumeScale = scale; playedClips.Add(c); }
        public void Play() { isPlaying = true; time = 0f; Record(clip, 1f); }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
        public void PlayOneShot(AudioClip c, float volumeScale) { oneShotCount++; Record(c, volumeScale); }
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;
    }
}

namespace UnityEngine.Animations
{
    public struct ConstraintSource
    {
        public Transform sourceTransform { get; set; }
        public float weight { get; set; }
    }

    // A MonoBehaviour here (a Behaviour in Unity) so the core's LateUpdate reaches it. While active it moves the
    // object (translation only, zero offsets): to the weighted source positions, or, when the sources weigh 0 in total,
    // to translationAtRest (local space), as Unity does; `weight` blends from the current position.
    public class ParentConstraint : MonoBehaviour
    {
        [SerializeField] private List<ConstraintSource> m_Sources = new List<ConstraintSource>();
        public bool constraintActive;
        public bool locked;
        public float weight = 1f;
        public Vector3 translationAtRest;
        public Vector3 rotationAtRest;
        public int sourceCount => m_Sources.Count;
        public int AddSource(ConstraintSource source) { m_Sources.Add(source); return m_Sources.Count - 1; }
        public void RemoveSource(int index) => m_Sources.RemoveAt(index);
        public ConstraintSource GetSource(int index) => m_Sources[index];
        public void SetSource(int index, ConstraintSource source) => m_Sources[index] = source;
        public void SetSources(List<ConstraintSource> sources) => m_Sources = new List<ConstraintSource>(sources);
        public void GetSources(List<ConstraintSource> sources) { sources.Clear(); sources.AddRange(m_Sources); }

        void LateUpdate()
        {
            if (!constraintActive || weight <= 0f) return;
            float total = 0f; Vector3 sum = Vector3.zero;
            foreach (ConstraintSource s in m_Sources)
                if (s.sourceTransform != null && s.weight > 0f) { total += s.weight; sum += s.sourceTransform.position * s.weight; }
            if (total > 0f) transform.position = Vector3.Lerp(transform.position, sum / total, weight);
            else transform.localPosition = Vector3.Lerp(transform.localPosition, translationAtRest, weight);
        }
    }
}
