/*
 * Holds every sound effect and music track of the game as a static AudioController reference and
 * hands each one out through a read-only property. LoadData fills all of these fields in one pass.
 * It asks AudioManager.Instance to load each clip by resource path, using LoadMusic for the two
 * music tracks and LoadSoundFX for everything else. LoadData must therefore run before any
 * property is read: until then every property returns null, and ComboRunes returns an array whose
 * four slots are null. The class does not play, stop or release sounds itself; callers take a
 * controller from a property and work with it directly.
 */
using TaldeNor.DesignPatterns;
using TaldeNor.Audio;

namespace ClashOfClickers
{
    /// <summary>
    /// Static, so the whole program shares one set of controllers through the type itself. There is
    /// nothing to construct, and the only way the fields change is a call to LoadData.
    /// </summary>
    public static class Sounds
    {
        /// <summary>
        /// Ambient loops for the battle and builder scenes. Both are loaded through LoadSoundFX
        /// rather than LoadMusic, so they sit with the effects even though they play in the
        /// background.
        /// </summary>
        private static AudioController _audioBattleAmbient;
        private static AudioController _audioBuilderAmbient;

        /// <summary>
        /// Each unit letter, A, B and C, has three attack variants and three creation variants held
        /// in separate fields. The numbered variants differ only in the path's trailing digit.
        /// Picking which variant to play is left to the caller, because this class holds no
        /// selection logic and no random state.
        /// </summary>
        private static AudioController _audioUnitAAttack1;
        private static AudioController _audioUnitAAttack2;
        private static AudioController _audioUnitAAttack3;
        private static AudioController _audioUnitACreation1;
        private static AudioController _audioUnitACreation2;
        private static AudioController _audioUnitACreation3;
        private static AudioController _audioUnitBAttack1;
        private static AudioController _audioUnitBAttack2;
        private static AudioController _audioUnitBAttack3;
        private static AudioController _audioUnitBCreation1;
        private static AudioController _audioUnitBCreation2;
        private static AudioController _audioUnitBCreation3;
        private static AudioController _audioUnitCAttack1;
        private static AudioController _audioUnitCAttack2;
        private static AudioController _audioUnitCAttack3;
        private static AudioController _audioUnitCCreation1;
        private static AudioController _audioUnitCCreation2;
        private static AudioController _audioUnitCCreation3;
        /// <summary>
        /// Two single unit sounds with no numbered variants. The explosion is one of the few
        /// effects loaded with a sixth argument.
        /// </summary>
        private static AudioController _audioUnitDruidPray;
        private static AudioController _audioUnitExplosion;

        /// <summary>
        /// The only two fields filled by LoadMusic instead of LoadSoundFX. Their load call takes no
        /// boolean argument, unlike every effect load.
        /// </summary>
        private static AudioController _audioBattleMusic;
        private static AudioController _audioBuilderMusic;

        /// <summary>
        /// Tap feedback plus temple, totem and transition sounds. LoadData loads them together
        /// under one heading even though their paths come from four different folders: Taps,
        /// Temple, Totem and Transition.
        /// </summary>
        private static AudioController _audioTapDefault;
        private static AudioController _audioTapHouse;
        private static AudioController _audioTapHouseNo;
        private static AudioController _audioTapNoUnits;
        private static AudioController _audioTapOrbs;
        private static AudioController _audioTempleEvolution;
        private static AudioController _audioTotemBreak;
        private static AudioController _audioTotemEnter;
        private static AudioController _audioTotemReward;
        private static AudioController _audioTotemTap;
        private static AudioController _audioTotemCrit;
        private static AudioController _audioTransitionClouds;

        /// <summary>
        /// Tutorial cues. All four are loaded with the same trailing arguments, so changing one
        /// group-wide value means editing four calls.
        /// </summary>
        private static AudioController _audioTutorialHand;
        private static AudioController _audioTutorialHouseLock;
        private static AudioController _audioTutorialMission;
        private static AudioController _audioTutorialMissionCheck;

        /// <summary>
        /// Interface sounds for battle results, buttons, panels, ship and upgrade screens.
        /// _audioFastForward belongs here by path but has no UI prefix in its field name, and its
        /// property is named AudioUIFastForward.
        /// </summary>
        private static AudioController _audioUIBattleComboBar;
        private static AudioController _audioUIBattleEndDefeat;
        private static AudioController _audioUIBattleEndVictory;
        private static AudioController _audioUIBattleWarning;
        private static AudioController _audioUIButtonDisabled;
        private static AudioController _audioUIButtonDismiss;
        private static AudioController _audioUIButtonFight;
        private static AudioController _audioUIButtonReadyFight;
        private static AudioController _audioUIButtonSelectMenu;
        private static AudioController _audioUIButtonsUp;
        private static AudioController _audioUIOfflineOrbs;
        private static AudioController _audioUIPanelBalanceDown;
        private static AudioController _audioUIPanelClose;
        private static AudioController _audioUIPanelEnter;
        private static AudioController _audioUIShipEvolve;
        private static AudioController _audioUIShipLevelUp;
        private static AudioController _audioUITapElectric;
        private static AudioController _audioUIUpgradeEvolve;
        private static AudioController _audioUIUpgradeOrbs;
        private static AudioController _audioUIHeroesRock;
        private static AudioController _audioFastForward;

        /// <summary>
        /// One fight clip per hero in a base and a Premium form, plus a placeholder entry. The
        /// placeholder has no clip of its own: LoadData points it at the Berserker fight path.
        /// </summary>
        private static AudioController _audioHeroFightBerserker;
        private static AudioController _audioHeroFightBerserkerPremium;
        private static AudioController _audioHeroFightFreyja;
        private static AudioController _audioHeroFightFreyjaPremium;
        private static AudioController _audioHeroFightGiantFire;
        private static AudioController _audioHeroFightGiantFirePremium;
        private static AudioController _audioHeroFightGiantIce;
        private static AudioController _audioHeroFightGiantIcePremium;
        private static AudioController _audioHeroFightOdin;
        private static AudioController _audioHeroFightOdinPremium;
        private static AudioController _audioHeroFightValkyria;
        private static AudioController _audioHeroFightValkyriaPremium;
        private static AudioController _audioHeroFightPlaceholder;

        /// <summary>
        /// The gacha counterparts of the fight clips, with the same twelve hero entries and a
        /// placeholder. They are loaded with a lower float than the fight set, 0.75 instead of 0.9.
        /// </summary>
        private static AudioController _audioHeroGachaBerserker;
        private static AudioController _audioHeroGachaBerserkerPremium;
        private static AudioController _audioHeroGachaFreyja;
        private static AudioController _audioHeroGachaFreyjaPremium;
        private static AudioController _audioHeroGachaGiantFire;
        private static AudioController _audioHeroGachaGiantFirePremium;
        private static AudioController _audioHeroGachaGiantIce;
        private static AudioController _audioHeroGachaGiantIcePremium;
        private static AudioController _audioHeroGachaOdin;
        private static AudioController _audioHeroGachaOdinPremium;
        private static AudioController _audioHeroGachaValkyria;
        private static AudioController _audioHeroGachaValkyriaPremium;
        private static AudioController _audioHeroGachaPlaceholder;

        /// <summary>
        /// Generic hero attack variants, a hero death sound and the enemy horn. The death sound and
        /// the horn are loaded from the same resource path.
        /// </summary>
        private static AudioController _audioHeroAttack1;
        private static AudioController _audioHeroAttack2;
        private static AudioController _audioHeroAttack3;
        private static AudioController _audioHeroDead;
        private static AudioController _enemyHorn;

        /// <summary>
        /// These power-up fields omit the private keyword. Class members in C# default to private,
        /// so their access matches the other fields.
        /// </summary>
        static AudioController _audioPowerUpMeteor;
        static AudioController _audioPowerUpHealing;
        static AudioController _audioPowerUpPond;
        static AudioController _audioPowerUpResurrection;

        /// <summary>
        /// Crow sounds. Their properties drop the Audio prefix and are exposed as CrowAppear and
        /// CrowReward.
        /// </summary>
        private static AudioController _audioCrowAppear;
        private static AudioController _audioCrowReward;

        /// <summary>
        /// Combo sounds: a level-up cue, four rune steps held in an array, and a final-level cue.
        /// </summary>
        private static AudioController _audioComboLevelUp;
        /// <summary>
        /// The array is allocated once, when the type is initialised. LoadData writes into its
        /// slots and never replaces it, so a reference taken from ComboRunes stays the same array
        /// across reloads. The length is fixed at four, so valid indices are 0 to 3, and any index
        /// outside that range throws IndexOutOfRangeException.
        /// </summary>
        private static AudioController[] _audioComboRunes = new AudioController[4];
        /// <summary>
        /// Named FinalLevel internally but exposed as ComboMaxLevel, and loaded from the
        /// ComboMaxLevel path.
        /// </summary>
        private static AudioController _audioComboFinalLevel;

        /// <summary>
        /// Gacha machine sequence sounds and merchant sounds. The merchant ambient loop is loaded
        /// with an integer that no other entry uses.
        /// </summary>
        private static AudioController _audioGachaInit;
        private static AudioController _audioGachaRays;
        private static AudioController _audioGachaHarp;
        private static AudioController _audioGachaMachine;
        private static AudioController _audioGachaTrumpet;
        private static AudioController _audioMerchantButton;
        private static AudioController _audioMerchantAmbient;
        private static AudioController _audioMerchantChest;

        /// <summary>
        /// Sounds for the hero upgrade panel. Like the power-up fields, these rely on the default
        /// private access.
        /// </summary>
        static AudioController _audioMead;
        static AudioController _audioApple;

        /// <summary>
        /// Prestige sound. It is loaded with the same float as the crow sounds and the hero upgrade
        /// sound.
        /// </summary>
        private static AudioController _audioPrestige;

        /// <summary>
        /// Hero upgrade sound, loaded from its own UpgradeHeroes folder rather than the HeroesPanel
        /// folder used by mead and apple.
        /// </summary>
        private static AudioController _audioUpgradeHeroes;

        /// <summary>
        /// Every property in this class is a getter with no setter that returns its backing field
        /// unchanged. None of them loads anything, checks for null or caches a copy, so a read
        /// before LoadData returns null. A read after a second LoadData returns the newer
        /// controller.
        /// </summary>
        public static AudioController AudioBattleAmbient
        {
            get
            {
                return _audioBattleAmbient;
            }
        }

        public static AudioController AudioBuilderAmbient
        {
            get
            {
                return _audioBuilderAmbient;
            }
        }

        public static AudioController AudioUnitAAttack1
        {
            get
            {
                return _audioUnitAAttack1;
            }
        }
        public static AudioController AudioUnitAAttack2
        {
            get
            {
                return _audioUnitAAttack2;
            }
        }
        public static AudioController AudioUnitAAttack3
        {
            get
            {
                return _audioUnitAAttack3;
            }
        }
        public static AudioController AudioUnitACreation1
        {
            get
            {
                return _audioUnitACreation1;
            }
        }
        public static AudioController AudioUnitACreation2
        {
            get
            {
                return _audioUnitACreation2;
            }
        }
        public static AudioController AudioUnitACreation3
        {
            get
            {
                return _audioUnitACreation3;
            }
        }

        public static AudioController AudioUnitBAttack1
        {
            get
            {
                return _audioUnitBAttack1;
            }
        }
        public static AudioController AudioUnitBAttack2
        {
            get
            {
                return _audioUnitBAttack2;
            }
        }
        public static AudioController AudioUnitBAttack3
        {
            get
            {
                return _audioUnitBAttack3;
            }
        }
        public static AudioController AudioUnitBCreation1
        {
            get
            {
                return _audioUnitBCreation1;
            }
        }
        public static AudioController AudioUnitBCreation2
        {
            get
            {
                return _audioUnitBCreation2;
            }
        }
        public static AudioController AudioUnitBCreation3
        {
            get
            {
                return _audioUnitBCreation3;
            }
        }

        public static AudioController AudioUnitCAttack1
        {
            get
            {
                return _audioUnitCAttack1;
            }
        }
        public static AudioController AudioUnitCAttack2
        {
            get
            {
                return _audioUnitCAttack2;
            }
        }
        public static AudioController AudioUnitCAttack3
        {
            get
            {
                return _audioUnitCAttack3;
            }
        }
        public static AudioController AudioUnitCCreation1
        {
            get
            {
                return _audioUnitCCreation1;
            }
        }
        public static AudioController AudioUnitCCreation2
        {
            get
            {
                return _audioUnitCCreation2;
            }
        }
        public static AudioController AudioUnitCCreation3
        {
            get
            {
                return _audioUnitCCreation3;
            }
        }

        public static AudioController AudioUnitDruidPray
        {
            get
            {
                return _audioUnitDruidPray;
            }
        }
        public static AudioController AudioUnitExplosion
        {
            get
            {
                return _audioUnitExplosion;
            }
        }

        /// <summary>
        /// Music getters. The controllers they return came from LoadMusic, not LoadSoundFX, so any
        /// behaviour that differs between the two loader methods applies to these two only.
        /// </summary>
        public static AudioController AudioBattleMusic
        {
            get
            {
                return _audioBattleMusic;
            }
        }
        public static AudioController AudioBuilderMusic
        {
            get
            {
                return _audioBuilderMusic;
            }
        }

        /// <summary>
        /// Getters for taps, temple, totem and transition sounds, in the same order as the field
        /// declarations.
        /// </summary>
        public static AudioController AudioTapDefault
        {
            get
            {
                return _audioTapDefault;
            }
        }
        public static AudioController AudioTapHouse
        {
            get
            {
                return _audioTapHouse;
            }
        }
        public static AudioController AudioTapHouseNo
        {
            get
            {
                return _audioTapHouseNo;
            }
        }
        public static AudioController AudioTapNoUnits
        {
            get
            {
                return _audioTapNoUnits;
            }
        }
        public static AudioController AudioTapOrbs
        {
            get
            {
                return _audioTapOrbs;
            }
        }
        public static AudioController AudioTempleEvolution
        {
            get
            {
                return _audioTempleEvolution;
            }
        }
        public static AudioController AudioTotemBreak
        {
            get
            {
                return _audioTotemBreak;
            }
        }
        public static AudioController AudioTotemEnter
        {
            get
            {
                return _audioTotemEnter;
            }
        }
        public static AudioController AudioTotemReward
        {
            get
            {
                return _audioTotemReward;
            }
        }
        public static AudioController AudioTotemTap
        {
            get
            {
                return _audioTotemTap;
            }
        }
        public static AudioController AudioTotemCrit
        {
            get
            {
                return _audioTotemCrit;
            }
        }
        public static AudioController AudioTransitionClouds
        {
            get
            {
                return _audioTransitionClouds;
            }
        }

        /// <summary>
        /// Tutorial getters. They follow the same pattern of returning the field as it stands.
        /// </summary>
        public static AudioController AudioTutorialHand
        {
            get
            {
                return _audioTutorialHand;
            }
        }
        public static AudioController AudioTutorialHouseLock
        {
            get
            {
                return _audioTutorialHouseLock;
            }
        }
        public static AudioController AudioTutorialMission
        {
            get
            {
                return _audioTutorialMission;
            }
        }
        public static AudioController AudioTutorialMissionCheck
        {
            get
            {
                return _audioTutorialMissionCheck;
            }
        }


        /// <summary>
        /// UI getters. Each property name matches its field name with the leading underscore
        /// dropped and the first letter capitalised, with one exception: AudioUIFastForward.
        /// </summary>
        public static AudioController AudioUIBattleComboBar
        {
            get
            {
                return _audioUIBattleComboBar;
            }
        }
        public static AudioController AudioUIBattleEndDefeat
        {
            get
            {
                return _audioUIBattleEndDefeat;
            }
        }
        public static AudioController AudioUIBattleEndVictory
        {
            get
            {
                return _audioUIBattleEndVictory;
            }
        }
        public static AudioController AudioUIBattleWarning
        {
            get
            {
                return _audioUIBattleWarning;
            }
        }
        public static AudioController AudioUIButtonDisabled
        {
            get
            {
                return _audioUIButtonDisabled;
            }
        }
        public static AudioController AudioUIButtonDismiss
        {
            get
            {
                return _audioUIButtonDismiss;
            }
        }
        public static AudioController AudioUIButtonFight
        {
            get
            {
                return _audioUIButtonFight;
            }
        }
        public static AudioController AudioUIButtonReadyFight
        {
            get
            {
                return _audioUIButtonReadyFight;
            }
        }
        public static AudioController AudioUIButtonSelectMenu
        {
            get
            {
                return _audioUIButtonSelectMenu;
            }
        }
        public static AudioController AudioUIButtonsUp
        {
            get
            {
                return _audioUIButtonsUp;
            }
        }
        public static AudioController AudioUIOfflineOrbs
        {
            get
            {
                return _audioUIOfflineOrbs;
            }
        }
        public static AudioController AudioUIPanelBalanceDown
        {
            get
            {
                return _audioUIPanelBalanceDown;
            }
        }
        public static AudioController AudioUIPanelClose
        {
            get
            {
                return _audioUIPanelClose;
            }
        }
        public static AudioController AudioUIPanelEnter
        {
            get
            {
                return _audioUIPanelEnter;
            }
        }
        public static AudioController AudioUIShipEvolve
        {
            get
            {
                return _audioUIShipEvolve;
            }
        }
        public static AudioController AudioUIShipLevelUp
        {
            get
            {
                return _audioUIShipLevelUp;
            }
        }
        public static AudioController AudioUITapElectric
        {
            get
            {
                return _audioUITapElectric;
            }
        }
        public static AudioController AudioUIUpgradeEvolve
        {
            get
            {
                return _audioUIUpgradeEvolve;
            }
        }
        public static AudioController AudioUIUpgradeOrbs
        {
            get
            {
                return _audioUIUpgradeOrbs;
            }
        }

        public static AudioController AudioUIHeroesRock
        {
            get
            {
                return _audioUIHeroesRock;
            }
        }

        /// <summary>
        /// The only UI property whose name differs from its field beyond case and underscore; it
        /// returns _audioFastForward.
        /// </summary>
        public static AudioController AudioUIFastForward
        {
            get
            {
                return _audioFastForward;
            }
        }

        /// <summary>
        /// Hero fight getters, paired base and Premium per hero. The caller decides which form of a
        /// hero's clip to request.
        /// </summary>
        public static AudioController AudioHeroFightBerserker
        {
            get
            {
                return _audioHeroFightBerserker;
            }
        }

        public static AudioController AudioHeroFightBerserkerPremium
        {
            get
            {
                return _audioHeroFightBerserkerPremium;
            }
        }

        public static AudioController AudioHeroFightFreyja
        {
            get
            {
                return _audioHeroFightFreyja;
            }
        }

        public static AudioController AudioHeroFightFreyjaPremium
        {
            get
            {
                return _audioHeroFightFreyjaPremium;
            }
        }

        public static AudioController AudioHeroFightGiantFire
        {
            get
            {
                return _audioHeroFightGiantFire;
            }
        }

        public static AudioController AudioHeroFightGiantFirePremium
        {
            get
            {
                return _audioHeroFightGiantFirePremium;
            }
        }

        public static AudioController AudioHeroFightGiantIce
        {
            get
            {
                return _audioHeroFightGiantIce;
            }
        }

        public static AudioController AudioHeroFightGiantIcePremium
        {
            get
            {
                return _audioHeroFightGiantIcePremium;
            }
        }

        public static AudioController AudioHeroFightOdin
        {
            get
            {
                return _audioHeroFightOdin;
            }
        }

        public static AudioController AudioHeroFightOdinPremium
        {
            get
            {
                return _audioHeroFightOdinPremium;
            }
        }

        public static AudioController AudioHeroFightValkyria
        {
            get
            {
                return _audioHeroFightValkyria;
            }
        }

        public static AudioController AudioHeroFightValkyriaPremium
        {
            get
            {
                return _audioHeroFightValkyriaPremium;
            }
        }

        /// <summary>
        /// Returns the placeholder fight controller. Because LoadData loads it from the Berserker
        /// fight path with the same arguments, it sounds like AudioHeroFightBerserker, even though
        /// it is a separate field filled by a separate call.
        /// </summary>
        public static AudioController AudioHeroFightPlaceholder
        {
            get
            {
                return _audioHeroFightPlaceholder;
            }
        }

        /// <summary>
        /// Hero gacha getters, mirroring the fight getters hero by hero.
        /// </summary>
        public static AudioController AudioHeroGachaBerserker
        {
            get
            {
                return _audioHeroGachaBerserker;
            }
        }

        public static AudioController AudioHeroGachaBerserkerPremium
        {
            get
            {
                return _audioHeroGachaBerserkerPremium;
            }
        }

        public static AudioController AudioHeroGachaFreyja
        {
            get
            {
                return _audioHeroGachaFreyja;
            }
        }

        public static AudioController AudioHeroGachaFreyjaPremium
        {
            get
            {
                return _audioHeroGachaFreyjaPremium;
            }
        }

        public static AudioController AudioHeroGachaGiantFire
        {
            get
            {
                return _audioHeroGachaGiantFire;
            }
        }

        public static AudioController AudioHeroGachaGiantFirePremium
        {
            get
            {
                return _audioHeroGachaGiantFirePremium;
            }
        }

        public static AudioController AudioHeroGachaGiantIce
        {
            get
            {
                return _audioHeroGachaGiantIce;
            }
        }

        public static AudioController AudioHeroGachaGiantIcePremium
        {
            get
            {
                return _audioHeroGachaGiantIcePremium;
            }
        }

        public static AudioController AudioHeroGachaOdin
        {
            get
            {
                return _audioHeroGachaOdin;
            }
        }

        public static AudioController AudioHeroGachaOdinPremium
        {
            get
            {
                return _audioHeroGachaOdinPremium;
            }
        }

        public static AudioController AudioHeroGachaValkyria
        {
            get
            {
                return _audioHeroGachaValkyria;
            }
        }

        public static AudioController AudioHeroGachaValkyriaPremium
        {
            get
            {
                return _audioHeroGachaValkyriaPremium;
            }
        }

        /// <summary>
        /// Returns the gacha placeholder, which LoadData loads from the Berserker gacha path with
        /// the same arguments as AudioHeroGachaBerserker.
        /// </summary>
        public static AudioController AudioHeroGachaPlaceholder
        {
            get
            {
                return _audioHeroGachaPlaceholder;
            }
        }

        /// <summary>
        /// Power-up getters, one for each of the four power-up fields.
        /// </summary>
        public static AudioController AudioPowerUpMeteor
        {
            get
            {
                return _audioPowerUpMeteor;
            }
        }

        public static AudioController AudioPowerUpHealing
        {
            get
            {
                return _audioPowerUpHealing;
            }
        }

        public static AudioController AudioPowerUpPond
        {
            get 
            {
                return _audioPowerUpPond;
            }
        }

        public static AudioController AudioPowerUpResurrection
        {
            get
            {
                return _audioPowerUpResurrection;
            }
        }

        /// <summary>
        /// Generic hero attack getters. As with the unit variants, the caller chooses among the
        /// three numbers.
        /// </summary>
        public static AudioController AudioHeroAttack1
        {
            get
            {
                return _audioHeroAttack1;
            }
        }
        public static AudioController AudioHeroAttack2
        {
            get
            {
                return _audioHeroAttack2;
            }
        }
        public static AudioController AudioHeroAttack3
        {
            get
            {
                return _audioHeroAttack3;
            }
        }
        
        /// <summary>
        /// Returns the death controller. LoadData fills it from the EnemyHorn path, so it plays the
        /// same clip as EnemyHorn, loaded by its own call with a float of 0.5 instead of 0.9.
        /// </summary>
        public static AudioController AudioHeroDead
        {
            get 
            {
                return _audioHeroDead;
            }
        }

        /// <summary>
        /// Returns the enemy horn controller. This property and its field drop the Audio prefix
        /// used by most members.
        /// </summary>
        public static AudioController EnemyHorn
        {
            get
            {
                return _enemyHorn;
            }
        }

        /// <summary>
        /// Crow getters, named without the Audio prefix.
        /// </summary>
        public static AudioController CrowAppear
        {
            get
            {
                return _audioCrowAppear;
            }
        }

        public static AudioController CrowReward
        {
            get
            {
                return _audioCrowReward;
            }
        }

        public static AudioController ComboLevelUp
        {
            get
            {
                return _audioComboLevelUp;
            }
        }

        /// <summary>
        /// Returns the shared array itself, not a copy, so a caller that assigns to an element
        /// changes what every other caller sees. Index i holds the clip loaded from
        /// ComboRunes(i+1); for example, ComboRunes[0] is loaded from ComboRunes1.
        /// </summary>
        public static AudioController[] ComboRunes
        {
            get 
            {
                return _audioComboRunes; 
            }
        }

        /// <summary>
        /// Exposes _audioComboFinalLevel under the name ComboMaxLevel.
        /// </summary>
        public static AudioController ComboMaxLevel
        {
            get
            {
                return _audioComboFinalLevel;
            }
        }

        /// <summary>
        /// Gacha machine sequence getters. The five controllers are independent, so playing them in
        /// order is the caller's job.
        /// </summary>
        public static AudioController GachaInit
        {
            get
            {
                return _audioGachaInit;
            }
        }

        public static AudioController GachaRays
        {
            get
            {
                return _audioGachaRays;
            }
        }

        public static AudioController GachaHarp
        {
            get
            {
                return _audioGachaHarp;
            }
        }

        public static AudioController GachaMachine
        {
            get
            {
                return _audioGachaMachine;
            }
        }

        public static AudioController GachaTrumpet
        {
            get
            {
                return _audioGachaTrumpet;
            }
        }

        /// <summary>
        /// Merchant getters for the button, ambient loop and chest sounds.
        /// </summary>
        public static AudioController MerchantButton
        {
            get
            {
                return _audioMerchantButton;
            }
        }

        public static AudioController MerchantAmbient
        {
            get
            {
                return _audioMerchantAmbient;
            }
        }

        public static AudioController MerchantChest
        {
            get
            {
                return _audioMerchantChest;
            }
        }

        /// <summary>
        /// Getters for the hero upgrade panel sounds.
        /// </summary>
        public static AudioController AudioMead
        {
            get
            {
                return _audioMead;
            }
        }

        public static AudioController AudioApple
        {
            get
            {
                return _audioApple;
            }
        }
        /// <summary>
        /// Prestige getter.
        /// </summary>
        public static AudioController Prestige
        {
            get
            {
                return _audioPrestige;
            }
        }

        /// <summary>
        /// Hero upgrade getter.
        /// </summary>
        public static AudioController UpgradeHeroes
        {
            get
            {
                return _audioUpgradeHeroes;
            }
        }

        public static object AudiomanagerBindings { get; private set; }

        /// <summary>
        /// Fills every static field by calling AudioManager.Instance once per clip. Each effect
        /// call passes the path first, true second, an integer third and a float fourth; a few
        /// calls add a fifth integer, or a fifth and a sixth. Paths are relative, use forward
        /// slashes and carry no file extension. No assignment reads another field, so entries can
        /// be reordered or added without changing the others. Calling LoadData again runs every
        /// load again and overwrites the fields, while callers still holding earlier controllers
        /// keep those references.
        /// </summary>
        public static void LoadData()
        {
			// SFX
            _audioBattleAmbient = AudioManager.Instance.LoadSoundFX("Audio/Ambient/battle_ambient", true, 128, 0.2f);
            // The builder ambient uses the same call shape as the battle ambient, with the float
            // halved from 0.2 to 0.1.
            _audioBuilderAmbient = AudioManager.Instance.LoadSoundFX("Audio/Ambient/builder_ambient", true, 128, 0.1f);

            // The three attack variants of unit A take identical arguments, 128 and 0.2, and
            // differ only in the path suffix _1, _2 or _3. Units B and C repeat this exact
            // pattern.
            _audioUnitAAttack1 = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_a_attack_1", true, 128, 0.2f);
            _audioUnitAAttack2 = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_a_attack_2", true, 128, 0.2f);
            _audioUnitAAttack3 = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_a_attack_3", true, 128, 0.2f);
            // Creation sounds for unit A use the six-argument form: integer 120, float 0.6, a
            // fifth argument of 1 and a sixth of -0.05. For example, unit_a_creation_2 is loaded
            // as (path, true, 120, 0.6f, 1, -0.05f).
            _audioUnitACreation1 = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_a_creation_1", true, 120, 0.6f, 1, -0.05f);
            _audioUnitACreation2 = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_a_creation_2", true, 120, 0.6f, 1, -0.05f);
            _audioUnitACreation3 = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_a_creation_3", true, 120, 0.6f, 1, -0.05f);

            // Unit B attack variants are loaded exactly like those of unit A, with only the letter
            // in the path changed.
            _audioUnitBAttack1 = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_b_attack_1", true, 128, 0.2f);
            _audioUnitBAttack2 = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_b_attack_2", true, 128, 0.2f);
            _audioUnitBAttack3 = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_b_attack_3", true, 128, 0.2f);
            // Unit B creation sounds match unit A's arguments except that the sixth argument has
            // the opposite sign: 0.05 instead of -0.05.
            _audioUnitBCreation1 = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_b_creation_1", true, 120, 0.6f, 1, 0.05f);
            _audioUnitBCreation2 = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_b_creation_2", true, 120, 0.6f, 1, 0.05f);
            _audioUnitBCreation3 = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_b_creation_3", true, 120, 0.6f, 1, 0.05f);

            // Unit C attack variants repeat the 128 and 0.2 arguments used for units A and B.
            _audioUnitCAttack1 = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_c_attack_1", true, 128, 0.2f);
            _audioUnitCAttack2 = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_c_attack_2", true, 128, 0.2f);
            _audioUnitCAttack3 = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_c_attack_3", true, 128, 0.2f);
            // Unit C creation sounds drop back to the four-argument form, keeping 120 as the
            // integer but with a float of 1 instead of the 0.6 used for A and B.
            _audioUnitCCreation1 = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_c_creation_1", true, 120, 1f);
            _audioUnitCCreation2 = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_c_creation_2", true, 120, 1f);
            _audioUnitCCreation3 = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_c_creation_3", true, 120, 1f);

            // The druid pray sound uses 128 with a float of 0.6.
            _audioUnitDruidPray = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_druid_pray", true, 128, 0.6f);
            // The explosion is the only unit sound besides the A and B creation sounds to pass a
            // sixth argument, here 0.4, with a fifth argument of 1 and a float of 0.3.
            _audioUnitExplosion = AudioManager.Instance.LoadSoundFX("Audio/Characters/unit_explosion", true, 128, 0.3f, 1, 0.4f);

            // Music
            _audioBattleMusic = AudioManager.Instance.LoadMusic("Audio/Music/battle_music", 128, 0.1f);
            // LoadMusic takes only the path, an integer and a float, with no boolean. The builder
            // track gets 0.4, four times the battle track's 0.1.
            _audioBuilderMusic = AudioManager.Instance.LoadMusic("Audio/Music/builder_music", 128, 0.4f);

            // Taps
            _audioTapDefault = AudioManager.Instance.LoadSoundFX("Audio/Taps/tap_default", true, 128, 0.65f);
            // The tap and world-object effects all use 128, with floats between 0.6 and 1. The two
            // refusal taps, tap_house_no and tap_no_units, use 1.
            _audioTapHouse = AudioManager.Instance.LoadSoundFX("Audio/Taps/tap_house", true, 128, 0.7f);
            _audioTapHouseNo = AudioManager.Instance.LoadSoundFX("Audio/Taps/tap_house_no", true, 128, 1f);
            _audioTapNoUnits = AudioManager.Instance.LoadSoundFX("Audio/Taps/tap_no_units", true, 128, 1f);
            _audioTapOrbs = AudioManager.Instance.LoadSoundFX("Audio/Taps/tap_orbs", true, 128, 0.65f);
            _audioTempleEvolution = AudioManager.Instance.LoadSoundFX("Audio/Temple/temple_evolution", true, 128, 1f);
            _audioTotemBreak = AudioManager.Instance.LoadSoundFX("Audio/Totem/totem_break", true, 128, 1f);
            _audioTotemEnter = AudioManager.Instance.LoadSoundFX("Audio/Totem/totem_enter", true, 128, 0.6f);
            _audioTotemReward = AudioManager.Instance.LoadSoundFX("Audio/Totem/totem_reward", true, 128, 1f);
            _audioTotemTap = AudioManager.Instance.LoadSoundFX("Audio/Totem/totem_tap", true, 128, 0.75f);
            _audioTotemCrit = AudioManager.Instance.LoadSoundFX("Audio/Totem/totem_crit", true, 128, 1f);
            _audioTransitionClouds = AudioManager.Instance.LoadSoundFX("Audio/Transition/transition_clouds", true, 128, 0.7f);

            // Tutorial
			_audioTutorialHand = AudioManager.Instance.LoadSoundFX("Audio/Tutorial/tutorial_hand", true, 128, 0.7f);
            // All four tutorial cues share 128 and 0.7; only the path changes.
            _audioTutorialHouseLock = AudioManager.Instance.LoadSoundFX("Audio/Tutorial/tutorial_house_lock", true, 128, 0.7f);
            _audioTutorialMission = AudioManager.Instance.LoadSoundFX("Audio/Tutorial/tutorial_mission", true, 128, 0.7f);
            _audioTutorialMissionCheck = AudioManager.Instance.LoadSoundFX("Audio/Tutorial/tutorial_mission_check", true, 128, 0.7f);

            // UI
            _audioUIBattleComboBar = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_battle_combo_bar", true, 120, 1f);
            // The UI group mixes integers of 120 and 128. The combo bar, defeat, ready-fight and
            // select-menu sounds use 120; the rest use 128.
            _audioUIBattleEndDefeat = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_battle_end_defeat", true, 120, 0.9f);
            _audioUIBattleEndVictory = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_battle_end_victory", true, 128, 1f);
            // The battle warning is the only UI entry with a fifth argument, 2, and it passes no
            // sixth argument.
            _audioUIBattleWarning = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_battle_warning", true, 128, 1f, 2);
            _audioUIButtonDisabled = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_button_disabled", true, 128, 0.7f);
            _audioUIButtonDismiss = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_button_dismiss", true, 128, 0.7f);
            _audioUIButtonFight = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_button_fight", true, 128, 0.6f);
            _audioUIButtonReadyFight = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_button_ready_fight", true, 120, 1f);
            _audioUIButtonSelectMenu = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_button_select_menu", true, 120, 1f);
            _audioUIButtonsUp = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_buttons_up", true, 128, 1f);
            _audioUIOfflineOrbs = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_offline_orbs", true, 128, 0.7f);
            _audioUIPanelBalanceDown = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_panel_balance_down", true, 128, 0.6f);
            _audioUIPanelClose = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_panel_close", true, 128, 0.65f);
            // The panel-enter sound has the lowest float in the UI group, 0.25.
            _audioUIPanelEnter = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_panel_enter", true, 128, 0.25f);
            _audioUIShipEvolve = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_ship_evolve", true, 128, 1f);
            _audioUIShipLevelUp = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_ship_level_up", true, 128, 0.65f);
            _audioUITapElectric = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_tap_electric", true, 128, 1f);
            _audioUIUpgradeEvolve = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_upgrade_evolve", true, 128, 1f);
            _audioUIUpgradeOrbs = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_upgrade_orbs", true, 128, 0.4f);
            _audioUIUpgradeOrbs = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_upgrade_orbs", true, 128, 0.4f);
            // The field is named HeroesRock, but the clip path is ui_heroes_card_rock.
            _audioUIHeroesRock = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_heroes_card_rock", true, 128, 1f);
            // Fills the field behind AudioUIFastForward from ui_fast_forward.
            _audioFastForward = AudioManager.Instance.LoadSoundFX("Audio/UI/ui_fast_forward", true, 128, 1f);

            // Heroes
            _audioHeroFightBerserker = AudioManager.Instance.LoadSoundFX("Audio/Heroes/FightBerserker", true, 102, 0.9f);
            // Every hero fight clip, base and Premium, is loaded with 102 and 0.9. The Premium
            // path is the base path with Premium appended.
            _audioHeroFightBerserkerPremium = AudioManager.Instance.LoadSoundFX("Audio/Heroes/FightBerserkerPremium", true, 102, 0.9f);
            _audioHeroFightFreyja = AudioManager.Instance.LoadSoundFX("Audio/Heroes/FightFreyja", true, 102, 0.9f);
            _audioHeroFightFreyjaPremium = AudioManager.Instance.LoadSoundFX("Audio/Heroes/FightFreyjaPremium", true, 102, 0.9f);
            _audioHeroFightGiantFire = AudioManager.Instance.LoadSoundFX("Audio/Heroes/FightGiantFire", true, 102, 0.9f);
            _audioHeroFightGiantFirePremium = AudioManager.Instance.LoadSoundFX("Audio/Heroes/FightGiantFirePremium", true, 102, 0.9f);
            _audioHeroFightGiantIce = AudioManager.Instance.LoadSoundFX("Audio/Heroes/FightGiantIce", true, 102, 0.9f);
            _audioHeroFightGiantIcePremium = AudioManager.Instance.LoadSoundFX("Audio/Heroes/FightGiantIcePremium", true, 102, 0.9f);
            _audioHeroFightOdin = AudioManager.Instance.LoadSoundFX("Audio/Heroes/FightOdin", true, 102, 0.9f);
            _audioHeroFightOdinPremium = AudioManager.Instance.LoadSoundFX("Audio/Heroes/FightOdinPremium", true, 102, 0.9f);
            _audioHeroFightValkyria = AudioManager.Instance.LoadSoundFX("Audio/Heroes/FightValkyria", true, 102, 0.9f);
            _audioHeroFightValkyriaPremium = AudioManager.Instance.LoadSoundFX("Audio/Heroes/FightValkyriaPremium", true, 102, 0.9f);
            // The placeholder is given the FightBerserker path, so it loads the same clip with the
            // same arguments as _audioHeroFightBerserker, through a separate call.
            _audioHeroFightPlaceholder = AudioManager.Instance.LoadSoundFX("Audio/Heroes/FightBerserker", true, 102, 0.9f);

            // Hero gacha clips are loaded with 102 like the fight clips, but with a float of 0.75.
            _audioHeroGachaBerserker = AudioManager.Instance.LoadSoundFX("Audio/Heroes/GachaBerserker", true, 102, 0.75f);
            _audioHeroGachaBerserkerPremium = AudioManager.Instance.LoadSoundFX("Audio/Heroes/GachaBerserkerPremium", true, 102, 0.75f);
            _audioHeroGachaFreyja = AudioManager.Instance.LoadSoundFX("Audio/Heroes/GachaFreyja", true, 102, 0.75f);
            _audioHeroGachaFreyjaPremium = AudioManager.Instance.LoadSoundFX("Audio/Heroes/GachaFreyjaPremium", true, 102, 0.75f);
            _audioHeroGachaGiantFire = AudioManager.Instance.LoadSoundFX("Audio/Heroes/GachaGiantFire", true, 102, 0.75f);
            _audioHeroGachaGiantFirePremium = AudioManager.Instance.LoadSoundFX("Audio/Heroes/GachaGiantFirePremium", true, 102, 0.75f);
            _audioHeroGachaGiantIce = AudioManager.Instance.LoadSoundFX("Audio/Heroes/GachaGiantIce", true, 102, 0.75f);
            _audioHeroGachaGiantIcePremium = AudioManager.Instance.LoadSoundFX("Audio/Heroes/GachaGiantIcePremium", true, 102, 0.75f);
            _audioHeroGachaOdin = AudioManager.Instance.LoadSoundFX("Audio/Heroes/GachaOdin", true, 102, 0.75f);
            _audioHeroGachaOdinPremium = AudioManager.Instance.LoadSoundFX("Audio/Heroes/GachaOdinPremium", true, 102, 0.75f);
            _audioHeroGachaValkyria = AudioManager.Instance.LoadSoundFX("Audio/Heroes/GachaValkyria", true, 102, 0.75f);
            _audioHeroGachaValkyriaPremium = AudioManager.Instance.LoadSoundFX("Audio/Heroes/GachaValkyriaPremium", true, 102, 0.75f);
            // The gacha placeholder reuses the GachaBerserker path and arguments.
            _audioHeroGachaPlaceholder = AudioManager.Instance.LoadSoundFX("Audio/Heroes/GachaBerserker", true, 102, 0.75f);

            // The three generic hero attacks share 128 and 0.5; only the trailing number in
            // HeroesAttack1 to HeroesAttack3 differs.
            _audioHeroAttack1 = AudioManager.Instance.LoadSoundFX("Audio/Heroes/HeroesAttack1", true, 128, 0.5f);
            _audioHeroAttack2 = AudioManager.Instance.LoadSoundFX("Audio/Heroes/HeroesAttack2", true, 128, 0.5f);
            _audioHeroAttack3 = AudioManager.Instance.LoadSoundFX("Audio/Heroes/HeroesAttack3", true, 128, 0.5f);
            // The death sound loads the EnemyHorn clip with a float of 0.5. The next call loads
            // the same path again with 0.9 for _enemyHorn, so the two fields come from two
            // separate loads.
            _audioHeroDead = AudioManager.Instance.LoadSoundFX("Audio/Heroes/EnemyHorn", true, 128, 0.5f);
            _enemyHorn = AudioManager.Instance.LoadSoundFX("Audio/Heroes/EnemyHorn", true, 128, 0.9f);
            // Power Ups
            _audioPowerUpMeteor = AudioManager.Instance.LoadSoundFX("Audio/PowerUps/PowerUpMeteor", true, 128, 0.8f);
            // Among the power-ups, healing gets 0.9 while pond and resurrection get 1, all with
            // the integer 128.
            _audioPowerUpHealing = AudioManager.Instance.LoadSoundFX("Audio/PowerUps/PowerUpHealing", true, 128, 0.9f);
            _audioPowerUpPond = AudioManager.Instance.LoadSoundFX("Audio/PowerUps/PowerUpPond", true, 128, 1f);
            _audioPowerUpResurrection = AudioManager.Instance.LoadSoundFX("Audio/PowerUps/PowerUpResurrection", true, 128, 1f);

            // Both crow sounds use an integer of 122, which no other group in this method uses,
            // and a float of 0.65.
            _audioCrowAppear = AudioManager.Instance.LoadSoundFX("Audio/Crow/CrowAppear", true, 122, 0.65f);
            _audioCrowReward = AudioManager.Instance.LoadSoundFX("Audio/Crow/CrowReward", true, 122, 0.65f);

            // Combo
            _audioComboRunes[0] = AudioManager.Instance.LoadSoundFX("Audio/Combo/ComboRunes1", true, 128, 0.3f);
            // The rune steps are written into the existing array by index, and the float rises by
            // 0.1 per step: index i gets 0.3 + 0.1 × i. For example, index 2 loads ComboRunes3
            // with 0.5, and index 3 loads ComboRunes4 with 0.6. The path number is always the
            // index plus one.
            _audioComboRunes[1] = AudioManager.Instance.LoadSoundFX("Audio/Combo/ComboRunes2", true, 128, 0.4f);
            _audioComboRunes[2] = AudioManager.Instance.LoadSoundFX("Audio/Combo/ComboRunes3", true, 128, 0.5f);
            _audioComboRunes[3] = AudioManager.Instance.LoadSoundFX("Audio/Combo/ComboRunes4", true, 128, 0.6f);
            // The level-up cue gets 0.8 and the max-level cue 0.9, both above the loudest rune
            // step's 0.6.
            _audioComboLevelUp = AudioManager.Instance.LoadSoundFX("Audio/Combo/ComboLevelUp", true, 128, 0.8f);
            _audioComboFinalLevel = AudioManager.Instance.LoadSoundFX("Audio/Combo/ComboMaxLevel", true, 128, 0.9f);

            // Gacha
            _audioGachaInit = AudioManager.Instance.LoadSoundFX("Audio/Gacha/GachaInit", true, 128, 0.75f);
            // All five gacha sequence sounds share 128 and 0.75.
            _audioGachaRays = AudioManager.Instance.LoadSoundFX("Audio/Gacha/GachaRays", true, 128, 0.75f);
            _audioGachaHarp = AudioManager.Instance.LoadSoundFX("Audio/Gacha/GachaHarp", true, 128, 0.75f);
            _audioGachaMachine = AudioManager.Instance.LoadSoundFX("Audio/Gacha/GachaMachine", true, 128, 0.75f);
            _audioGachaTrumpet = AudioManager.Instance.LoadSoundFX("Audio/Gacha/GachaTrumpet", true, 128, 0.75f);

            // Merchant
            _audioMerchantButton = AudioManager.Instance.LoadSoundFX("Audio/Merchant/MerchantButton", true, 128, 1f);
            // The merchant ambient is the only entry loaded with an integer of 108. The merchant
            // button and chest around it use 128 and 1.
            _audioMerchantAmbient = AudioManager.Instance.LoadSoundFX("Audio/Merchant/MerchantAmbient", true, 108, 0.75f);
            _audioMerchantChest = AudioManager.Instance.LoadSoundFX("Audio/Merchant/MerchantChest", true, 128, 1f);

            // Heroes upgrade
            _audioMead = AudioManager.Instance.LoadSoundFX("Audio/HeroesPanel/Mead", true, 128, 1f);
            // The apple sound gets 0.8, against the mead sound's 1; both come from the HeroesPanel
            // folder.
            _audioApple = AudioManager.Instance.LoadSoundFX("Audio/HeroesPanel/Apple", true, 128, 0.8f);

            // Prestige uses 128 and 0.65, the same float as the crow sounds.
            _audioPrestige = AudioManager.Instance.LoadSoundFX("Audio/Prestige/Prestige", true, 128, 0.65f);

            // Upgradeheroes
            _audioUpgradeHeroes = AudioManager.Instance.LoadSoundFX("Audio/UpgradeHeroes/UpgradeHeroes", true, 115, 0.65f);
        }
    }
}
