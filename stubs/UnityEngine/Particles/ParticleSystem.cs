// Stands in for UnityEngine ParticleSystem (with its Particle, MainModule and EmissionModule) and ParticleSystemRenderer: a plain holder of its particles' state; playing (on its object's activation, or Play) it emits at its rate for its duration, and each frame its particles move by their velocity, age and die at no remaining lifetime; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }

            public Vector3 velocity { get; set; }

            public float startLifetime { get; set; }

            public float remainingLifetime { get; set; }

            public float lifetime
            {
                get { return remainingLifetime; }
                set { remainingLifetime = value; }
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public int maxParticles
            {
                get { return _system._maxParticles; }
                set { _system._maxParticles = value; }
            }

            public float duration
            {
                get { return _system._duration; }
                set { _system._duration = value; }
            }

            public bool loop
            {
                get { return _system._loop; }
                set { _system._loop = value; }
            }

            public bool playOnAwake
            {
                get { return _system._playOnAwake; }
                set { _system._playOnAwake = value; }
            }

            public float startSpeedMultiplier
            {
                get { return _system._startSpeed; }
                set { _system._startSpeed = value; }
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            public float rateOverTimeMultiplier
            {
                get { return _system._rateOverTimeMultiplier; }
                set { _system._rateOverTimeMultiplier = value; }
            }
        }

        // Every system made, until it is destroyed: the clock moves their particles every frame.
        private static readonly List<ParticleSystem> _made = new List<ParticleSystem>();
        private readonly List<Particle> _particles = new List<Particle>();
        private int _maxParticles = 1000;
        private float _rateOverTimeMultiplier = 10f;
        private float _duration = 5f;
        private bool _loop = true;
        private bool _playOnAwake = true;
        private float _startSpeed = 5f;
        private bool _playing;
        private bool _wasActive;
        private float _playedFor;
        private float _due;

        public ParticleSystem()
        {
            _made.Add(this);
            ParticleClock.Create();
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public int maxParticles
        {
            get { return _maxParticles; }
            set { _maxParticles = value; }
        }

        public float startLifetime { get; set; } = 5f;

        public bool isPlaying
        {
            get { return _playing; }
        }

        public int particleCount
        {
            get { return _particles.Count; }
        }

        public void Play()
        {
            if (!_playing)
            {
                _playing = true;
                _playedFor = 0f;
                _due = 0f;
            }
        }

        /// <summary>
        /// Emission stops; the particles alive live out their lifetimes.
        /// </summary>
        public void Stop()
        {
            _playing = false;
        }

        public void Clear()
        {
            _particles.Clear();
        }

        /// <summary>
        /// Alive while it emits or a particle lives.
        /// </summary>
        public bool IsAlive()
        {
            return _playing || _particles.Count > 0;
        }

        public int GetParticles(Particle[] particles)
        {
            int count = Mathf.Min(particles.Length, _particles.Count);
            _particles.CopyTo(0, particles, 0, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            _particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++)
            {
                _particles.Add(particles[i]);
            }
        }

        /// <summary>
        /// Once a frame, for the systems on active objects: one that becomes active plays if it
        /// plays on awake; the particles age and move, the dead are dropped, and a playing system
        /// emits its rate's share of the frame (from its position, upwards at its start speed)
        /// until its duration ends, unless it loops.
        /// </summary>
        internal static void Advance(float deltaTime)
        {
            _made.RemoveAll(system => system._gameObject == null || system._gameObject._destroyed);
            foreach (ParticleSystem system in _made.ToArray())
            {
                bool active = system._gameObject.activeInHierarchy;
                if (active && !system._wasActive && system._playOnAwake)
                {
                    system.Clear();
                    system._playing = false;
                    system.Play();
                }
                system._wasActive = active;
                if (active)
                {
                    system.Simulate(deltaTime);
                }
            }
        }

        private void Simulate(float deltaTime)
        {
            for (int i = _particles.Count - 1; i >= 0; i--)
            {
                Particle particle = _particles[i];
                particle.remainingLifetime -= deltaTime;
                if (particle.remainingLifetime <= 0f)
                {
                    _particles.RemoveAt(i);
                    continue;
                }
                particle.position += particle.velocity * deltaTime;
                _particles[i] = particle;
            }
            if (!_playing)
            {
                return;
            }
            _playedFor += deltaTime;
            _due += _rateOverTimeMultiplier * deltaTime;
            while (_due >= 1f && _particles.Count < _maxParticles)
            {
                _due -= 1f;
                _particles.Add(new Particle { position = transform.position, velocity = Vector3.up * _startSpeed, startLifetime = startLifetime, remainingLifetime = startLifetime });
            }
            if (!_loop && _playedFor >= _duration)
            {
                _playing = false;
            }
        }
    }

    /// <summary>
    /// On a hidden object that outlives scene loads: moves the particle systems every frame.
    /// </summary>
    internal class ParticleClock : MonoBehaviour
    {
        private static ParticleClock _instance;

        internal static void Create()
        {
            if (_instance != null)
            {
                return;
            }
            GameObject holder = new GameObject("[Particles]");
            DontDestroyOnLoad(holder);
            _instance = holder.AddComponent<ParticleClock>();
        }

        private void Update()
        {
            ParticleSystem.Advance(Time.deltaTime);
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
