// Stand-in for UnityEngine's ParticleSystem (+ modules) and ParticleSystemRenderer: no particles drawn, play state on game time, collision messages.
using System.Collections.Generic;

namespace UnityEngine
{
    // A playing non-looping system stops main.duration seconds (scaled game time) after Play; when a playing system stops
    // (by time or Stop()) the next TickAll sends "OnParticleSystemStopped" to its GameObject. Plays when it becomes
    // active with playOnAwake (seen lazily and each frame); deactivation stops it silently. Play/Stop include children.
    // Each frame a playing system's particles fly along its forward from its position, up to startSpeed x startLifetime:
    // the first non-trigger collider they reach gets "OnParticleCollision" (the system's GameObject) and the system's
    // own scripts get it with that collider's GameObject, as the collision module with "send collision messages" does.
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constantMin, constantMax;
            public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
            public float constant { get => constantMax; set => constantMin = constantMax = value; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        // Modules are handles onto their system, as in the engine: `var m = ps.main; m.duration = 3;` changes ps.
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps.m_Duration; set => ps.m_Duration = value; }
            public bool loop { get => ps.m_Loop; set => ps.m_Loop = value; }
            public bool playOnAwake { get => ps.playOnAwake; set => ps.playOnAwake = value; }
            public MinMaxCurve startLifetime { get => ps.m_StartLifetime; set => ps.m_StartLifetime = value; }
            public MinMaxCurve startSpeed { get => ps.m_StartSpeed; set => ps.m_StartSpeed = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.m_EmissionEnabled; set => ps.m_EmissionEnabled = value; }
            public float rateOverTimeMultiplier { get => ps.m_Rate; set => ps.m_Rate = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public Vector3 position { get => ps.m_ShapePosition; set => ps.m_ShapePosition = value; }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.m_VelEnabled; set => ps.m_VelEnabled = value; }
            public MinMaxCurve x { get => ps.m_VelX; set => ps.m_VelX = value; }
            public MinMaxCurve y { get => ps.m_VelY; set => ps.m_VelY = value; }
            public MinMaxCurve z { get => ps.m_VelZ; set => ps.m_VelZ = value; }
        }

        public bool playOnAwake = true;
        [SerializeField] float m_Duration = 5f, m_Rate = 10f;
        [SerializeField] bool m_Loop = true, m_EmissionEnabled = true, m_VelEnabled;
        [SerializeField] MinMaxCurve m_StartLifetime = 5f, m_StartSpeed = 5f, m_VelX, m_VelY, m_VelZ;
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] Vector3 m_ShapePosition;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

        // Runtime state in a Run owned by this instance, so Instantiate copies none of it.
        sealed class Run { public ParticleSystem owner; public bool playing, paused, stopPending, wasOn; public float end, pausedLeft; }
        Run run;
        Run R => run != null && ReferenceEquals(run.owner, this) ? run : (run = new Run { owner = this });
        static readonly HashSet<ParticleSystem> live = new HashSet<ParticleSystem>(ReferenceEqualityComparer.Instance);

        public bool isPlaying { get { Poll(); var r = R; return r.playing && !r.paused && (m_Loop || Time.time < r.end); } }
        public bool isPaused => R.paused;

        List<ParticleSystem> Family(bool withChildren) =>
            withChildren ? new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>()) : new List<ParticleSystem> { this };

        public void Play(bool withChildren = true) { foreach (var ps in Family(withChildren)) ps.PlaySelf(); }
        public void Stop(bool withChildren = true) { foreach (var ps in Family(withChildren)) ps.StopSelf(); }
        public void Pause(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren)) if (ps.isPlaying) { var r = ps.R; r.paused = true; r.pausedLeft = r.end - Time.time; }
        }
        public void Clear(bool withChildren = true) { }

        void PlaySelf()
        {
            Poll();
            var r = R;
            if (!gameObject.activeInHierarchy) return;
            if (r.paused) { r.paused = false; r.end = Time.time + r.pausedLeft; return; }
            if (isPlaying) return;
            r.playing = true; r.stopPending = false; r.end = Time.time + m_Duration;
        }

        void StopSelf()
        {
            Poll();
            var r = R;
            if (r.playing) r.stopPending = true;
            r.playing = r.paused = false;
        }

        // Notices activation (playOnAwake) or deactivation (silent stop) since last look; prefabs (no scene) never play.
        void Poll()
        {
            bool on = this != null && gameObject.sceneData != null && gameObject.activeInHierarchy;
            var r = R;
            if (on == r.wasOn) return;
            r.wasOn = on;
            if (on) { live.Add(this); if (playOnAwake) PlaySelf(); }
            else { live.Remove(this); r.playing = r.paused = r.stopPending = false; }
        }

        // Called by CORE once per frame after Update; also drives AudioSource's playOnAwake/deactivation.
        internal static void TickAll()
        {
            AudioSource.TickAll();
            var all = new List<ParticleSystem>(live);
            all.AddRange(FindObjectsOfType<ParticleSystem>());
            var stopped = new List<ParticleSystem>();
            foreach (var ps in all)
            {
                if (ps == null) { live.Remove(ps); continue; }
                ps.Poll();
                var r = ps.R;
                if (r.playing && !r.paused && !ps.m_Loop && Time.time >= r.end) { r.playing = false; r.stopPending = true; }
                if (r.stopPending) { r.stopPending = false; stopped.Add(ps); }
            }
            foreach (var ps in new List<ParticleSystem>(live))
                if (ps != null && ps.isPlaying && Physics.Raycast(ps.transform.position, ps.transform.forward, out RaycastHit hit,
                        ps.m_StartSpeed.constant * ps.m_StartLifetime.constant, Physics.AllLayers, QueryTriggerInteraction.Ignore))
                {
                    hit.collider.gameObject.SendMessage("OnParticleCollision", ps.gameObject, SendMessageOptions.DontRequireReceiver);
                    ps.gameObject.SendMessage("OnParticleCollision", hit.collider.gameObject, SendMessageOptions.DontRequireReceiver);
                }
            foreach (var ps in stopped)
                if (ps != null && ps.gameObject.activeInHierarchy)
                    ps.gameObject.SendMessage("OnParticleSystemStopped", SendMessageOptions.DontRequireReceiver);
        }

        internal static void ResetState() => live.Clear();
    }

    public class ParticleSystemRenderer : Renderer
    {
        public Material trailMaterial;
    }
}
