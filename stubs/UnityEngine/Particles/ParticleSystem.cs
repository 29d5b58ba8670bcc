// Stands in for UnityEngine ParticleSystem (with its Particle, MainModule and EmissionModule) and ParticleSystemRenderer: keeps playing state and settings; no particle is ever emitted.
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

        private int _maxParticles = 1000;
        private float _rateOverTimeMultiplier = 10f;
        private bool _playing;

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
            get { return 0; }
        }

        public void Play()
        {
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }

        public void Clear()
        {
        }

        /// <summary>
        /// No particle is ever emitted, so none is alive.
        /// </summary>
        public bool IsAlive()
        {
            return false;
        }

        public int GetParticles(Particle[] particles)
        {
            return 0;
        }

        public void SetParticles(Particle[] particles, int size)
        {
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
