namespace ClashOfClickers.Documents
{
    /// <summary>
    /// One option of the enemy's battle AI for using a hero or a power-up, filled from the
    /// "IAEnemyUseHeroOptions" and "IAEnemyUsePWOptions" sheets. Times are in seconds; the
    /// conditions say which battle events let the enemy act.
    /// </summary>
    public class DocIAEnemy
    {
        public bool Enable { get; set; }
        public float MinTimeToEnable { get; set; }
        public float CoolDownToEnable { get; set; }
        public float TimeSinceBattleStartCondition { get; set; }
        public float TimeSinceCondition { get; set; }
        public bool AllyHeroSpawnedCondition { get; set; }
        public bool AllyPWSpawnedCondition { get; set; }
        public bool AllyReachedOffensiveAreaCondition { get; set; }
        public bool EnemyReachedOffensiveAreaCondition { get; set; }
        public bool EnemyHeroDiedCondition { get; set; }
    }
}
