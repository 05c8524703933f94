// Stand-in for the Unity engine's ParticleSystem: no particles; it records whether it plays and how it emits.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool _playing;
        private MinMaxCurve _rate;

        public bool enableEmission { get; set; } = true;

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public void Play()
        {
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }

        // A copy that writes through to its particle system, as Unity's modules do.
        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            public MinMaxCurve rate
            {
                get { return _system._rate; }
                set { _system._rate = value; }
            }
        }

        public struct MinMaxCurve
        {
            public float constant { get; set; }
        }
    }
}
