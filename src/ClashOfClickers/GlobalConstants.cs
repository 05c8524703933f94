/*
 * Holds the fixed names and tuning numbers the game shares: strings for channels, data sheets and
 * UI texts, plus float and int values for timing, radii, spawn rates, difficulty limits, unit
 * match-up factors and hero ranks. Nothing here computes anything. Every value is a compile-time
 * const except the two per-rarity arrays.
 */
namespace ClashOfClickers
{
	public static class GlobalConstants
	{
		/// <summary>
		/// Sheet and channel names must match the source names exactly, including spaces and
		/// hyphens. "Upgrade Resources" and "EnemyHeroes" follow different spacing, so neither can
		/// be derived from the other.
		/// </summary>
		public const string ChnGame = "Game";
		/// <summary>
		/// Consts are copied into each assembly that reads them, so changing a value here needs
		/// those callers rebuilt to take effect.
		/// </summary>
		public const string ChnDocs = "Docs";
		public const string ChnAnal = "Anal";
		public const string Version = "Version";
		public const string Building = "Building";
		public const string Ship = "Ship";
        public const string UpgradeResources = "Upgrade Resources";
		public const string UpgradePerks = "Upgrade Perks";
		public const string EnemyArmy = "Enemy - Army";
		public const string EnemyHeroes = "EnemyHeroes";
        public const string EnemyPowerups = "EnemyPowerups";
		/// <summary>
		/// The constant names and their values differ here; IAEnemyUsePowerup holds
		/// "IAEnemyUsePWOptions", so search by the value when tracing a sheet.
		/// </summary>
		public const string IAEnemyUseHero = "IAEnemyUseHeroOptions";
        public const string IAEnemyUsePowerup = "IAEnemyUsePWOptions";
		public const string UnitStats = "UnitStats";
		public const string Offerings = "Offerings";
		public const string BehaviourModifiers = "Behaviour Modifiers";
		public const string MetaSkills = "MetaSkills";
		public const string Heroes = "Heroes";
		public const string HeroesAffinity = "HeroesAffinity";
		public const string SkillsUpgradeRequisites = "SkillsUpgradeRequisites";
		public const string GlobalParameters = "Global Parameters";
		public const string BattleRewardCriticalHit = "Battle Reward Critical Hit";
		public const string ComboTotem = "Combo - Totem";
		public const string ComboFight = "Combo - Fight";
		public const string BuilderCrowReward = "Builder Crow Reward";
		public const string GachaRewards = "GachaRewards";
		public const string Gachas = "Gachas";
		public const string ShopGems = "ShopGems";
		public const string ShopItems = "ShopItems";
		public const string ParametersTiersHeroesRank = "ParametersTiersHeroesRank";
		public const string Collectibles = "Collectibles";
		/// <summary>
		/// Min–max pair, 15 to 20 here; keep MinBoreTime no greater than MaxBoreTime.
		/// </summary>
		public const float MinBoreTime = 15.0f;
		public const float MaxBoreTime = 20.0f;
		public const float StepLength = 2.5f;
		/// <summary>
		/// X and Y radii are separate extents, 3.3 by 1.9, and the totem pair below is 3.0 by 2.0.
		/// </summary>
		public const float RadiusX = 3.3f;
		public const float RadiusY = 1.9f;
		public const float TotemRadiusX = 3.0f;
		public const float TotemRadiusY = 2.0f;
		public const float VillagerReachDist = 0.2f;
		public const float VillagersSleepTimeStep = 3.0f;
		public const float TapsPerTimeInterval = 0.5f;
		public const float Amplitude = 0.05f;
		public const float BuilderAllySpeed = 1.0f;
		public const float Frequency = 2000.0f;
		public const string Victory = "VICTORY";
		public const string Defeat = "DEFEAT";
        /// <summary>
        /// Parallel arrays of six entries each, so position i pairs a level count with a maximum
        /// skill level; index 2 gives 60 levels and skill level 3. Arrays cannot be const, hence
        /// static readonly.
        /// </summary>
        public static readonly int[] NumLevelsInRarity = new[] { 20, 40, 60, 80, 100, 120};
        public static readonly int[] MaxSkillLevelInRarity = new[] { 1, 2, 3, 4, 5, 6};
        public const int NumberUpgradeResources = 25;
		public const int NumPerksPerUpgrade = 5;
		public const int NumLevelsPerShipEvolve = 1;
		public const float MaxAppearingTime = 0.3f;
		public const float MaxCurveTime = 0.7f;
		public const float AppearingDistanceY = 100.0f;
		/// <summary>
		/// These are factors rather than percents: 1.5 means half again, 0.5 means half, and
		/// neutral stays at 1.0.
		/// </summary>
		public const float AdvantageUnitPercentage = 1.5f;
		public const float DisadvantageUnitPercentage = 0.5f;
		public const float NeutralUnitPercentage = 1.0f;
		public const float SpawnAllyGroupFrequency = 1.0f;
		public const float SpawnEnemyGroupFrequency = 1.0f;
		/// <summary>
		/// Difficulty limits fall from 100 to 65 to 35 for easy, medium and hard, and the three
		/// texts below label the same tiers.
		/// </summary>
		public const float EasyLimitPercentage = 100.0f;
		public const float MediumLimitPercentage = 65.0f;
		public const float HardLimitPercentage = 35.0f;
		public const string EasyText = "EASY";
		public const string Mediumext = "MEDIUM";
		public const string HardText = "HARD";
		public const float TimeToHideBalance = 5.0f;
		public const float GlowMaxTime = 0.5f;
		public const float NeutralUnitWeight = 1.0f;
		public const float TimeToBoard = 0.0f;
		public const float WarningScreenEnemyDistance = 75.0f;
		public const float TimeBetweenOrbsSound = 0.2f;
		public const float TimeBetweenSpawnSoundsInBuilder = 0.6f;
		/// <summary>
		/// The battle spawn-sound gap of 1.2 is twice the builder gap of 0.6.
		/// </summary>
		public const float TimeBetweenSpawnSoundsInBattle = 1.2f;
		public const float TimeBetweenBattleFX = 0.08f;
		public const float TimeBetweenBattleFXWarrior = 0.4f;
		/// <summary>
		/// MaximumRankNoPremium at 4 sits below MaxHeroRank at 6, and the hard-currency threshold
		/// also equals 6.
		/// </summary>
		public const int MaxHeroRank = 6;
		public const int MaximumRankNoPremium = 4;
		public const int MaximumRankPrestigePointsThreshold = 3;
		public const int MaximumRankHardCurrencyThreshold = 6;
		public const float FixedAreaPoissonPond = 5.0f;
		/// <summary>
		/// Unit suffix for rates, read as per second.
		/// </summary>
		public const string TimeUnit = "/s";
		public const float ProduceUnitIncreaseRateSeconds = 1.0f;
		public const int ProduceUnitRateMultiplier = 2;
		public const float LifePotionSPerCen = 0.25f;
		public const float LifePotionMPerCen = 1.0f;
		/// <summary>
		/// Collision radius range, 0.3 to 0.4; keep the min no greater than the max.
		/// </summary>
		public const float IACollideRadiusMin = 0.3f;
		public const float IACollideRadiusMax = 0.4f;
		public const float TimeToMoveAwayFromHero = 0.2f;
		public const float LoadScreenHideDelay = 4.0f;
    }
}
