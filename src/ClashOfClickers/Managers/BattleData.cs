// Clase para utilizar en el editor para la Batalla.
using TaldeNor.DesignPatterns;
using UnityEngine;

namespace ClashOfClickers.Managers
{
    /// <summary>
    /// Tuning values for hero death, damage and attack animations, grouped in the inspector by the
    /// Header attributes.
    /// </summary>
    public class BattleData : Singleton<BattleData>
    {
        [Header("Animación de muerte de héroes")]
        public float DeadGlowSeconds = 1.0f;
        public float AlphaSeconds = 1.0f;
        public Color GlowColor = Color.white;

        [Header("Animación de recibir daño de héroes")]
        public Color AllyDamageColor = Color.white;
        public Color EnemyDamageColor = Color.red;
        /// <summary>
        /// By default, the damage glow lasts 0.6 seconds when the damage comes from a hero and 0.3
        /// seconds when it comes from a unit.
        /// </summary>
        public float DamageFromHeroGlowSeconds = 0.6f;
        public float DamageFromUnitGlowSeconds = 0.3f;

        [Header("Animación de ataque de héroes")]
        public float AudioDelay = 0.2f;
        public float AnimationDelaySeconds;
        public AnimationCurve DamageColorCurve;
    }
}
