/*
 * Restarts a particle system whenever OnParticleEnable is called.
 */
using UnityEngine;

namespace TaldeNor.CodeTemplates
{
    public class HeroFX : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem _particleSystem;

        // ---------------------
        // | Unity Events      |
        // ---------------------
        public void OnParticleEnable()
        {
            // Stopping first makes Play restart from the beginning, because Play has no effect on
            // a system that is already playing.
            _particleSystem.Stop();
            _particleSystem.Play();
        }
    }
}
