// Stand-in for the Unity engine (UnityEngine, UnityEngine.Animations): particle systems, audio sources and clips, parent constraints; they record plays and hold values, nothing is simulated or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local, World }
    public enum ParticleSystemStopBehavior { StopEmitting }
    public enum AudioRolloffMode { }

    public class ParticleSystem : Component
    {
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
            public ParticleSystemSimulationSpace simulationSpace { get => _ps._simulationSpace; set => _ps._simulationSpace = value; }
        }

        [SerializeField] private MinMaxGradient _startColor = new MinMaxGradient(Color.white);
        [SerializeField] private ParticleSystemSimulationSpace _simulationSpace;

        public MainModule main => new MainModule(this);
        public bool isPlaying { get; private set; }
        // Recorded calls, for reading the game's effect.
        public int playCount { get; private set; }

        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Systems(withChildren)) { p.isPlaying = true; p.playCount++; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        { foreach (var p in Systems(withChildren)) p.isPlaying = false; }
        // No particle simulation: there are never collision events.
        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents) { collisionEvents.Clear(); return 0; }
    }

    public struct ParticleCollisionEvent { }

    public class ParticleSystemRenderer : Renderer { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool playOnAwake = true;
        // Recorded calls: every Play and PlayOneShot counts; lastClip is the clip of the latest one.
        public int playCount { get; private set; }
        public AudioClip lastClip { get; private set; }
        public float lastVolumeScale { get; private set; } = 1f;

        void Record(AudioClip c, float scale) { playCount++; lastClip = c; lastVolumeScale = scale; }
        public void Play() => Record(clip, 1f);
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
        public void PlayOneShot(AudioClip c, float volumeScale) => Record(c, volumeScale);
        public void Stop() { }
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
        public float weight = 1f;
        public Vector3 translationAtRest;
        public Vector3 rotationAtRest;
        public int AddSource(ConstraintSource source) { m_Sources.Add(source); return m_Sources.Count - 1; }
        public void SetSource(int index, ConstraintSource source) => m_Sources[index] = source;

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
