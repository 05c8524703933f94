/*
 * Names each kind of object the pool keeps, from villagers and builder units through battle
 * fighters and effects to notification popups.
 */
namespace ClashOfClickers.Pooling
{
    /// <summary>
    /// The kinds of pooled objects. PoolManager walks them by index, so the values run from 0
    /// without gaps.
    /// </summary>
    public enum PoolObjType
    {
        /// <summary>
        /// Villager is 0 and each later member is one more, ending with
        /// NotificationCriticTotemInventoryItem at 41. A member added at the end extends the index
        /// range PoolManager walks without moving any existing kind.
        /// </summary>
        Villager,
        BuilderAllyA,
        BuilderAllyB,
        BuilderAllyC,
        BuilderCrow,
        BuilderFXBoard,
        AllyA,
        AllyB,
        AllyC,
        EnemyA,
        EnemyB,
        EnemyC,
        BattleFXFight,
        BattleBattleDead,
        BattleHeroDead,
        BattleHeroDamageAlly,
        BattleHeroDamageEnemy,
        SkullsAllyFX,
        SkullsEnemyFX,
        HealingFX,
        MeteorFX,
        PondFX,
        HaloFX,
        ResurrectDeadFX,
        ResurrectionBuddyAlly,
        ResurrectionBuddyEnemy,
        /// <summary>
        /// The notification kinds fill the values from 26 to 41.
        /// </summary>
        NotificationElementText,
        NotificationElementOrb,
        NotificationElementOrbBig,
        NotificationElementSmallOrb,
        NotificationElementC2,
        NotificationElementC2Big,
        NotificationElementCombo,
        NotificationElementBuildingPowerGood,
        NotificationElementBuildingPowerEqual,
        NotificationElementBuildingPowerBad,
        NotificationCriticTotemC2,
        NotificationCriticTotemHC,
        NotificationCriticTotemApple,
        NotificationCriticTotemPotionS,
        NotificationCriticTotemPotionM,
        NotificationCriticTotemInventoryItem
    }
}
