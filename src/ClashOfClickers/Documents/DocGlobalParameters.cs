/*
 * Holds the game's global tuning values in one mutable object. Its public members are get/set
 * properties, apart from the read-only ByAllRanks arrays. Most properties are plain wrappers over
 * a private field, and BattleCountDown is the only one that reads state from outside the object.
 * Anything never set keeps its field initializer or the type default (0, false or null). Groups of
 * six per-rank properties are also exposed as freshly built arrays for callers that index by rank.
 * No setter checks ranges or the relations between values.
 */
using ClashOfClickers.Managers;
using TaldeNor.DesignPatterns;

namespace ClashOfClickers.Documents
{
	/// <summary>
	/// Fields and properties are mixed: some properties have an initialized backing field and
	/// others are auto-properties with no initializer, so the starting value of a member depends on
	/// which form it uses.
	/// </summary>
	public class DocGlobalParameters
	{	
        /// <summary>
        /// These three floats have no initializer, so SwipeDistToTap, MerchantCooldownTime and
        /// MerchantOfflineFillAllTime read 0 until something sets them.
        /// </summary>
        private float _swipeDistToTap;
        private float _merchantCooldownTime;
        private float _merchantOfflineFillAllTime;
        /// <summary>
        /// The default of 60 is returned by BattleCountDown only outside first-battle FTUE mode;
        /// the setter writes here in every mode.
        /// </summary>
        private float _battleCountDawn = 60;
        private int _numberOfVillagers = 12;
        private float _crowSpeed = 5;
        private int _passiveResourceProduction = 1;
        private float _passiveFrequencyProduction = 1;
        private float _tapMultiplierResourceProduction = 1;
        private float _builderAllyProductionFreq = 0.1f;
        /// <summary>
        /// Defaults rise from 15 to 35 to 65 across the impossible, hard and medium limits; the
        /// setters do not keep that order if other values are assigned.
        /// </summary>
        private float _balanceBarImpossibleLimit = 15;
        private float _balanceBarHardLimit = 35;
        private float _balanceBarMediumLimit = 65;	
        private float _goFightPercent = 30;

        /// <summary>
        /// These two are doubles with defaults of 3 and 60, and nothing keeps the minimum at or
        /// below the maximum.
        /// </summary>
        private double _minMinutesOffline = 3;
        private double _maxMinutesOffline = 60;

        /// <summary>
        /// Every CocInt field here starts from the int literal 0, which relies on an implicit
        /// conversion from int to CocInt; the ByAllRanks array for these values uses the same
        /// conversion for its trailing -1.
        /// </summary>
        private CocInt _heroesNeccesaryHardCurrencyByRank1 = 0;
        private CocInt _heroesNeccesaryHardCurrencyByRank2 = 0;
        private CocInt _heroesNeccesaryHardCurrencyByRank3 = 0;
        private CocInt _heroesNeccesaryHardCurrencyByRank4 = 0;
        private CocInt _heroesNeccesaryHardCurrencyByRank5 = 0;
        private CocInt _heroesNeccesaryHardCurrencyByRank6 = 0;

        private CocInt _economyBuildingStartingCostC1 = 0;

        private CocInt _economyShipStartingCostC1 = 0;

        //territory
        private CocInt _enemyArmyStartingReward = 0;

        //Prestige
        private CocInt _prestigeStartingReward = 0;
        /// <summary>
        /// Default cast time of 1.5; it is exposed through MeteorCastTime further down.
        /// </summary>
        private float _meteorCastTime = 1.5f;

        //Starter pack
        private CocInt _starterPackGems = 0;

        //Enemy
        private float _iaUnitCooldown = 1f;

        //Hero enemy
        private float _iaHeroAttackRange = 3;
        /// <summary>
        /// The enemy hero cooldown defaults to 1.5 and its living space to 3, the same value as its
        /// attack range.
        /// </summary>
        private float _iaHeroCooldown = 1.5f;
        private float _iaHeroLivingSpace = 3;

        //Rate
        private int _rateNumSessionsFirstDay = 2;
        private int _rateNumSecondsFirstDay = 240;
        private int _rateSecondsAfterFirstDayPopUpShown = 172800;
        private float _rateCalmConditionsDelay = 0.3f;
        private int _rateMinimumStage = 4;

        //Totem
        private int _totemCollectibleNormalProb = 1;
        private int _totemCollectibleRareProb = 1;
        private int _totemCollectibleUniqueProb = 1; 

        /// <summary>
        /// Starts at 0 and is only read and written through HeroLifeThresholdForPotion.
        /// </summary>
        private float _heroLifeThresholdForPotion;

        public float BattleCountDown
        {
            get
            {
                // This is decided on every read. When
                // Singleton<GameBattleManager>.Instance.IsModeFirstBattleFtue() is true, the value
                // is Singleton<TutorialData>.Instance.FirstBattleCowntDown; otherwise it is
                // _battleCountDawn. Both singletons are touched on each call, so this getter
                // depends on them in a way no other member of the class does.
                return Singleton<GameBattleManager>.Instance.IsModeFirstBattleFtue() ? Singleton<TutorialData>.Instance.FirstBattleCowntDown : _battleCountDawn;
            }
            set
            {
                // This only stores the fallback value. For example, after setting 90 during
                // first-battle FTUE mode, the getter still returns the tutorial countdown, and it
                // returns 90 only once that mode check is false.
                _battleCountDawn = value;
            }
        }

        public int NumberOfVillagers
        {
            get{ return _numberOfVillagers; }
            set{ _numberOfVillagers = value; }
        }
        public float CrowSpeed
        {
            get{ return _crowSpeed; }
            set{ _crowSpeed = value; }
        }
        public int PassiveResourceProduction
        {	
			get{ return _passiveResourceProduction; }
			set{ _passiveResourceProduction = value; }
        }
        public float PassiveFrequencyProduction
        {	
			get{ return _passiveFrequencyProduction; }
			set{ _passiveFrequencyProduction = value; }
        }
        public float TapMultiplierResourceProduction
        {	
			get{ return _tapMultiplierResourceProduction; }
			set{ _tapMultiplierResourceProduction = value; }
        }
        public float SwipeDistToTap
        {
            get{ return _swipeDistToTap; }
            set{ _swipeDistToTap = value; }
        }
        public float BalanceBar_ImpossibleLimit
        {
            get{ return _balanceBarImpossibleLimit; }
            set{ _balanceBarImpossibleLimit = value; }
        }
        public float BalanceBar_HardLimit
        {
            get{ return _balanceBarHardLimit; }
            set{ _balanceBarHardLimit = value; }
        }
        public float BalanceBar_MediumLimit
        {
            get{ return _balanceBarMediumLimit; }
            set{ _balanceBarMediumLimit = value; }
        }
        public float GoFight_Percent
        {
            get{ return _goFightPercent; }
            set{ _goFightPercent = value; }
        }
        /// <summary>
        /// An auto-property with no backing field, so it reads 0 until it is set.
        /// </summary>
        public float C2FactorOffline { get; set; }

        /// <summary>
        /// These two properties store whatever is assigned and do not clamp or compare with each
        /// other.
        /// </summary>
        public double MinMinutesOffline
        {
            get { return _minMinutesOffline; }
            set { _minMinutesOffline = value;}
        }

        public double MaxMinutesOffline
        {
            get { return _maxMinutesOffline; }
            set { _maxMinutesOffline = value; }
        }

        public float BuilderAllyProductionFreq
        {
            get{ return _builderAllyProductionFreq; }
            set{ _builderAllyProductionFreq = value; }
        }
        public CocInt EconomyShipStartingCostC1
        {
            get{ return _economyShipStartingCostC1; }
            set{ _economyShipStartingCostC1 = value; }
        }
        /// <summary>
        /// This multiplier is an auto-property starting at 0, while its paired starting cost is a
        /// CocInt field initialized to 0; EconomyBuildingMultCostFactorC1 below follows the same
        /// split.
        /// </summary>
        public float EconomyShipMultCostFactorC1
        {
            get; set;
        }
        public CocInt EconomyBuildingStartingCostC1
        {
            get{ return _economyBuildingStartingCostC1; }
            set{ _economyBuildingStartingCostC1 = value; }
        }
        public float EconomyBuildingMultCostFactorC1
        {
            get; set;
        }
        public float MerchantCooldownTime
        {
            get{ return _merchantCooldownTime; }
            set{ _merchantCooldownTime = value; }
        }
        public float MerchantOfflineFillAllTime
        {
            get{ return _merchantOfflineFillAllTime; }
            set{ _merchantOfflineFillAllTime = value; }
        }
        /// <summary>
        /// From here the per-hero, XP and duplicate values are auto-properties with no initializer,
        /// so each reads 0 until set.
        /// </summary>
        public float HeroesAmountAddLife{ get; set; }
        public float TimeWaitIdunApple{ get; set; }
        public int AddExperiencePointsVictory{ get; set; }
        public int AddExperiencePointsDefeat{ get; set; }
        public int AddExperiencePointsAliveUnits{ get; set; }
        public int HeroesNeccesaryDuplicatesByRank1{ get; set; }
        public int HeroesNeccesaryDuplicatesByRank2{ get; set; }
        public int HeroesNeccesaryDuplicatesByRank3{ get; set; }
        public int HeroesNeccesaryDuplicatesByRank4{ get; set; }
        public int HeroesNeccesaryDuplicatesByRank5{ get; set; }
        public int HeroesNeccesaryDuplicatesByRank6{ get; set; }
        public int[] HeroesNeccesaryDuplicatesByAllRanks
        {
            get
            {
                // A new seven-element array is built on every read. Indices 0 to 5 hold ranks 1 to
                // 6 and index 6 is a fixed -1, so rank r sits at index r - 1 and Length is 7, not
                // 6. Writing into the returned array does not change the RankN properties.
                return new int[]{HeroesNeccesaryDuplicatesByRank1, HeroesNeccesaryDuplicatesByRank2, HeroesNeccesaryDuplicatesByRank3, HeroesNeccesaryDuplicatesByRank4, HeroesNeccesaryDuplicatesByRank5, HeroesNeccesaryDuplicatesByRank6, -1};
            }
        }
            
        public CocInt HeroesNeccesaryHardCurrencyByRank1
        {
            get{ return _heroesNeccesaryHardCurrencyByRank1; }
            set{ _heroesNeccesaryHardCurrencyByRank1 = value; }
        }
        public CocInt HeroesNeccesaryHardCurrencyByRank2
        {
            get{ return _heroesNeccesaryHardCurrencyByRank2; }
            set{ _heroesNeccesaryHardCurrencyByRank2 = value; }
        }
        public CocInt HeroesNeccesaryHardCurrencyByRank3
        {
            get { return _heroesNeccesaryHardCurrencyByRank3; }
            set { _heroesNeccesaryHardCurrencyByRank3 = value; }
        }
        public CocInt HeroesNeccesaryHardCurrencyByRank4
        {
            get { return _heroesNeccesaryHardCurrencyByRank4; }
            set { _heroesNeccesaryHardCurrencyByRank4 = value; }
        }
        public CocInt HeroesNeccesaryHardCurrencyByRank5
        {
            get { return _heroesNeccesaryHardCurrencyByRank5; }
            set { _heroesNeccesaryHardCurrencyByRank5 = value; }
        }
        public CocInt HeroesNeccesaryHardCurrencyByRank6
        {
            get { return _heroesNeccesaryHardCurrencyByRank6; }
            set { _heroesNeccesaryHardCurrencyByRank6 = value; }
        }
        public CocInt[] HeroesNeccesaryHardCurrencyByAllRanks
        {
            get
            {
                // This uses the same layout as the duplicates array, with rank r at index r - 1
                // and -1 at index 6. The -1 becomes a CocInt through the implicit int conversion,
                // and replacing slots in the returned array leaves the RankN properties unchanged.
                return new CocInt[]{HeroesNeccesaryHardCurrencyByRank1,HeroesNeccesaryHardCurrencyByRank2,HeroesNeccesaryHardCurrencyByRank3,HeroesNeccesaryHardCurrencyByRank4,HeroesNeccesaryHardCurrencyByRank5,HeroesNeccesaryHardCurrencyByRank6, -1};
            }
        }
        public int HeroExperiencePointsParameterForRank1{ get; set; }
        public int HeroExperiencePointsParameterForRank2{ get; set; }
        public int HeroExperiencePointsParameterForRank3{ get; set; }
        public int HeroExperiencePointsParameterForRank4{ get; set; }
        public int HeroExperiencePointsParameterForRank5{ get; set; }
        public int HeroExperiencePointsParameterForRank6{ get; set; }
        public int[] HeroExperiencePointsParameterForAllRanks
        {
            get
            {
                // This uses the same seven-slot layout with a trailing -1, rebuilt from the six
                // parameter properties on each read.
                return new int[]{HeroExperiencePointsParameterForRank1,HeroExperiencePointsParameterForRank2,HeroExperiencePointsParameterForRank3,HeroExperiencePointsParameterForRank4,HeroExperiencePointsParameterForRank5,HeroExperiencePointsParameterForRank6, -1};
            }
        }
        public int HeroExperiencePointsStepForRank1{ get; set; }
        public int HeroExperiencePointsStepForRank2{ get; set; }
        public int HeroExperiencePointsStepForRank3{ get; set; }
        public int HeroExperiencePointsStepForRank4{ get; set; }
        public int HeroExperiencePointsStepForRank5{ get; set; }
        public int HeroExperiencePointsStepForRank6{ get; set; }
        public int[] HeroExperiencePointsStepForAllRanks
        {
            get
            {
                // This uses the same seven-slot layout with a trailing -1, rebuilt from the six
                // step properties on each read.
                return new int[]{HeroExperiencePointsStepForRank1,HeroExperiencePointsStepForRank2,HeroExperiencePointsStepForRank3,HeroExperiencePointsStepForRank4,HeroExperiencePointsStepForRank5,HeroExperiencePointsStepForRank6, -1};
            }
        }
        public int HeroExperiencePointsFactorForRank1{ get; set; }
        public int HeroExperiencePointsFactorForRank2{ get; set; }
        public int HeroExperiencePointsFactorForRank3{ get; set; }
        public int HeroExperiencePointsFactorForRank4{ get; set; }
        public int HeroExperiencePointsFactorForRank5{ get; set; }
        /// <summary>
        /// The array for these six factor properties, HeroExperiencePointsFactorForAllRanks, is
        /// declared after the C2 merge factor block, not directly below them.
        /// </summary>
        public int HeroExperiencePointsFactorForRank6{ get; set; }

        public int HeroC2MergeFactorForRank1{ get; set; }
        public int HeroC2MergeFactorForRank2{ get; set; }
        public int HeroC2MergeFactorForRank3{ get; set; }
        public int HeroC2MergeFactorForRank4{ get; set; }
        public int HeroC2MergeFactorForRank5{ get; set; }
        public int HeroC2MergeFactorForRank6{ get; set; }

        public int[] HeroExperiencePointsFactorForAllRanks
        {
            get
            {
                // This uses the same seven-slot layout with a trailing -1, built from the six XP
                // factor properties.
                return new int[]{HeroExperiencePointsFactorForRank1,HeroExperiencePointsFactorForRank2,HeroExperiencePointsFactorForRank3,HeroExperiencePointsFactorForRank4,HeroExperiencePointsFactorForRank5,HeroExperiencePointsFactorForRank6, -1};
            }
        }

        public int[] HeroC2MergeFactorForAllRanks
        {
            get
            {
                // This uses the same seven-slot layout with a trailing -1, built from the six C2
                // merge factor properties.
                return new int[] { HeroC2MergeFactorForRank1,HeroC2MergeFactorForRank2, HeroC2MergeFactorForRank3, HeroC2MergeFactorForRank4, HeroC2MergeFactorForRank5, HeroC2MergeFactorForRank6, -1 };
            }
        }

        public int HeroExperiencePointsMultiplierForThreshold{ get; set; }
        public float HeroExperiencePointsScaleFactor{ get; set; }
        public float HeroC2MergeCostFactor{ get; set; }
        public float HeroC2UpgradeRankCostFactor{ get; set; }
        public float HeroC2UpgradeSkillCostFactor{ get; set; }
        public float HeroMergeXPMatchClassFactor{ get; set; }
        public float HeroMergeXPMatchHeroFactor{ get; set; }
        public int GachaPremiumInitialPrice{ get; set; }
        public float GachaPremiumPriceMulti{ get; set; }
        public float PrestigeResource1Factor{ get; set; }
        public float PrestigeResource2Factor{ get; set; }
        public float PrestigeStageFactor{ get; set; }
        public float PrestigeMultFactorOrbUpgradeSpeed{ get; set; }
        public int PrestigeExponent{ get; set; }
        /// <summary>
        /// Backed by _prestigeStartingReward, so it starts from the CocInt made from 0, unlike the
        /// auto-properties around it.
        /// </summary>
        public CocInt PrestigeStartingReward{ get{ return _prestigeStartingReward; } set{ _prestigeStartingReward = value; } }
        public int PrestigeStartingStage{ get; set; }
        public int PotentialMatchMinPerCent{ get; set; }
        public int MetaSkillTreeRefundPriceFactor{ get; set; }
        /// <summary>
        /// These two are longs, unlike the int and float tuning values beside them.
        /// </summary>
        public long GlobalLevelStartingPoints{ get; set; }
        public long GlobalLevelMultFactor{ get; set; }
        public float UnitsStatsStartingMovementSpeed{ get; set; }
        public float UnitsStatsMultMovemenetSpeedFactor{ get; set; }
        public float UnitsStatsStartingHP{ get; set; }
        public float UnitsStatsMultHPFactor{ get; set; }
        public float UnitsStatsExpHPFactor{ get; set; }
        public float UnitsStatsStartingDamage{ get; set; }
        public float UnitsStatsMultDamageFactor{ get; set; }
        public float UnitsStatsExpDamageFactor{ get; set; }
        public float UnitsStatsStartingDefenseModifier{ get; set; }
        public float UnitsStatsMultDefenseModifierFactor{ get; set; }
        public float UnitsStatsStartingDefenseModifierAgainstHero{ get; set; }
        public float UnitsStatsMultDefenseModifierFactorAgainstHero{ get; set; }
        public float UnitsStatsStartingDamageModifier{ get; set; }
        public float UnitsStatsMultDamageModifierFactor{ get; set; }
        public float UnitsStatsStartingStrenght{ get; set; }
        public float UnitsStatsMultStrenghtFactor{ get; set; }
        public int NumberEnemyLevelsForPlayerLevel{ get; set; }
        /// <summary>
        /// Backed by _enemyArmyStartingReward, which is initialized to a CocInt converted from 0.
        /// </summary>
        public CocInt EnemyArmyStartingReward{ get{ return _enemyArmyStartingReward; } set{ _enemyArmyStartingReward = value; } }
        public float EnemyArmyMultRewardFactor{ get; set; }
        public int PlayerArmyAmountUnits{ get; set; }
        public int EnemyArmyAmountUnits{ get; set; }

        //Electric Meteoro or Meteor
       public float MeteorCastTime 
        { 
            get{ return _meteorCastTime; } 
            set{ _meteorCastTime = value; } 
        }

        //Starter pack
        private bool _starterPackEnabled;
        /// <summary>
        /// The starter-pack backing fields are declared next to their properties and have no
        /// initializers, so the pack reads as disabled with zero duration and zero items until it
        /// is set.
        /// </summary>
        public bool StarterPackEnabled
        {
            get { return _starterPackEnabled; }
            set { _starterPackEnabled = value; }
        }

        private int _starterPackDuration;
        public int StarterPackDuration
        {
            get { return _starterPackDuration; }
            set { _starterPackDuration = value; }
        }

        private int _starterPackWaitDuration;

        /// <summary>
        /// An auto-property kept apart from StarterPackWaitDuration and its backing field; the two
        /// wait values are stored independently.
        /// </summary>
        public int StarterPackWaitDurationFirstTime{ get; set; }
        public int StarterPackWaitDuration
        {
            get { return _starterPackWaitDuration; }
            set { _starterPackWaitDuration = value; }
        }

        private int _starterPackApples;
        public int StarterPackApples
        {
            get { return _starterPackApples; }
            set { _starterPackApples = value; }
        }

        private int _starterPackLifePotionSmall;
        public int StarterPackLifePotionSmall
        {
            get { return _starterPackLifePotionSmall; }
            set { _starterPackLifePotionSmall = value; }
        }

        private int _starterPackLifePotionMedium;
        public int StarterPackLifePotionMedium
        {
            get { return _starterPackLifePotionMedium; }
            set { _starterPackLifePotionMedium = value; }
        }

        private int _starterPackLifePotionLarge;
        public int StarterPackLifePotionLarge
        {
            get { return _starterPackLifePotionLarge; }
            set { _starterPackLifePotionLarge = value; }
        }

        private int _starterPackHero;
        public int StarterPackHero
        {
            get { return _starterPackHero; }
            set { _starterPackHero = value; }
        }

        private int _starterPackHeroRarity;
        public int StarterPackHeroRarity
        {
            get { return _starterPackHeroRarity; }
            set { _starterPackHeroRarity = value; }
        }

        /// <summary>
        /// The prefix here is StartPack, not StarterPack, so it is easy to miss when searching
        /// among the other starter-pack members.
        /// </summary>
        public int StartPackHeroNumberOfCopies{ get; set; }

        /// <summary>
        /// Backed by _starterPackGems, which is declared in the field block at the top of the class
        /// and starts as a CocInt from 0.
        /// </summary>
        public CocInt StarterPackGems
        {
            get { return _starterPackGems; }
            set { _starterPackGems = value; }
        }

        /// <summary>
        /// MovementSpeed and the modifier properties below have uninitialized backing fields, so
        /// they read 0 until set, and they are stored separately from the UnitsStats* values.
        /// </summary>
        private float _movementSpeed;
        public float MovementSpeed
        {
            get { return _movementSpeed; }
            set { _movementSpeed = value; }
        }

        private float _defenseModifier;
        public float DefenseModifier
        {
            get { return _defenseModifier; }
            set { _defenseModifier = value; }
        }

        private float _defenseModifierAgainstHero;
        public float DefenseModifierAgainstHero
        {
            get { return _defenseModifierAgainstHero; }
            set { _defenseModifierAgainstHero = value; }
        }

        private float _damageModifier;
        public float DamageModifier
        {
            get { return _damageModifier; }
            set { _damageModifier = value; }
        }

        private float _heroMovementSpeed;
        public float HeroMovementSpeed
        {
            get { return _heroMovementSpeed; }
            set { _heroMovementSpeed = value; }
        }

        /// <summary>
        /// Unlike the other rate fields, this one has no initializer, so RateSecondsAfterFirstDay
        /// reads 0 until it is set.
        /// </summary>
        private int _rateSecondsAfterFirstDay;


        public int FastForwardMininumFactorEnemyLevelDistance{ get; set; }
        public int FastForwardTargetFactorEnemyLevelDistance{ get; set; }

        /// <summary>
        /// The enemy unit and hero AI properties return the field defaults 1, 3, 1.5 and 3 until
        /// they are assigned.
        /// </summary>
        public float IAUnitCooldown
        {
            get { return _iaUnitCooldown; }
            set { _iaUnitCooldown = value; }
        }

        public float IAHeroAttackRange
        {
            get { return _iaHeroAttackRange; }
            set { _iaHeroAttackRange = value; }
        }

        public float IAHeroCooldown
        {
            get { return _iaHeroCooldown; }
            set { _iaHeroCooldown = value; }
        }

        public float IAHeroLivingSpace
        {
            get { return _iaHeroLivingSpace; }
            set { _iaHeroLivingSpace = value; }
        }

        public int RateNumSessionsFirstDay
        {
            get { return _rateNumSessionsFirstDay; }
            set { _rateNumSessionsFirstDay = value; }
        }

        public int RateNumSecondsFirstDay
        {
            get { return _rateNumSecondsFirstDay; }
            set { _rateNumSecondsFirstDay = value; }
        }

        /// <summary>
        /// This returns _rateSecondsAfterFirstDay, which starts at 0, not the 172800 default used
        /// by RateSecondsAfterFirstDayPopUpShown.
        /// </summary>
        public int RateSecondsAfterFirstDay
        {
            get { return _rateSecondsAfterFirstDay; }
            set { _rateSecondsAfterFirstDay = value; }
        }

        public int RateSecondsAfterFirstDayPopUpShown
        {
            get { return _rateSecondsAfterFirstDayPopUpShown; }
            set { _rateSecondsAfterFirstDayPopUpShown = value; }
        }

        public float RateCalmConditionsDelay
        {
            get { return _rateCalmConditionsDelay; }
            set { _rateCalmConditionsDelay = value; }
        }

        public int RateMinimumStage
        {
            get { return _rateMinimumStage; }
            set { _rateMinimumStage = value; }
        }

        /// <summary>
        /// Each totem property returns its own int field, and the values are not normalized against
        /// each other.
        /// </summary>
        public int TotemCollectibleNormalProb
        {
            get { return _totemCollectibleNormalProb; }
            set { _totemCollectibleNormalProb = value; }
        }

        public int TotemCollectibleRareProb
        {
            get { return _totemCollectibleRareProb; }
            set { _totemCollectibleRareProb = value; }
        }

        public int TotemCollectibleUniqueProb
        {
            get { return _totemCollectibleUniqueProb; }
            set { _totemCollectibleUniqueProb = value; }
        }

        /// <summary>
        /// A plain wrapper over _heroLifeThresholdForPotion with no range check; it reads 0 until
        /// set.
        /// </summary>
        public float  HeroLifeThresholdForPotion
        {
            get
            {
                return _heroLifeThresholdForPotion;
            }
            set
            {
                _heroLifeThresholdForPotion = value;
            }
        }
    }
}
