/*
 * Holds the running totals of gameplay modifiers for the player and enemy sides, and turns hero
 * skills, powerups and meta skills into additions to those totals. Callers enter through
 * RunSkillHero, RunPowerup or RunMetaSkill. Each one picks a target by parsing a name into an enum
 * or matching a string, then passes through a Self/Contrary router that chooses player or enemy
 * state, and ends in a Modify method that adds to a field and, for unit, hero, recovery and
 * instant-zone effects, raises an event with the change and the new total. Init, or the two Reset
 * methods, must run before any unit or zone array is touched, because those arrays are only
 * allocated there. ComputeGlobalPassiveModifiers and ComputeGlobalCombatModifiers clear their
 * group and then raise an event, so subscribers can re-apply their contributions starting from the
 * reset values.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using TaldeNor.DesignPatterns;

using ClashOfClickers.Documents;
using ClashOfClickers.Event;

namespace ClashOfClickers.Managers {

	/// <summary>
	/// One shared instance is reached through the Singleton base. Because the class calls
	/// StartCoroutine it runs as a Unity component, so the delayed meteor effect needs this
	/// component to stay enabled until its cast time passes.
	/// </summary>
	public class BehaviourModifiersManager : Singleton<BehaviourModifiersManager> {

		#region Attributes
		/// <summary>
		/// Per-troop-type totals for the player's units, each given three slots by
		/// ResetCombatModifiers. RunSkillHero writes slot 0 for spearman skills, slot 1 for maiden
		/// skills and slot 2 for warrior skills. These fields stay null until Init or
		/// ResetCombatModifiers runs, and the unit Modify methods would throw on a null array.
		/// </summary>
		private float[] _speedPlayerUnitsModifierValues;
		private float[] _lifePlayerUnitsModifierValues;
		private float[] _damagePlayerUnitsModifierValues;

		/// <summary>
		/// Single running totals for the player's heroes. Each hero Modify method adds to one of
		/// them and raises the matching event with the increment and the new sum.
		/// </summary>
		private float _speedPlayerHeroesModifierValue;
		private float _lifePlayerHeroesModifierValue;
		private float _damagePlayerHeroesModifierValue;

		/// <summary>
		/// Player spawn-ratio and healing totals. Unlike the unit and hero totals, changes to these
		/// raise no event, so the new value is only visible through the properties.
		/// </summary>
		private float _spawnTroopsRatioPlayerModifierValue;
		private float _healingTroopsPlayerModifierValue;
		private float _healingTroopsPlayerHeroesModifierValue;

		/// <summary>
		/// Seven-slot player zone array. RunPowerup fills it as Values[1] three times, then
		/// Values[0], Area, Position.x and Position.y. ModifyLifeZoneAllPlayer replaces the whole
		/// array instead of adding to it.
		/// </summary>
		private float[] _lifePlayerZoneModifierValues;
		private float _attackPlayerZoneLifeModifierValue;
		private float _attackPlayerZoneDamageModifierValue;
		private float _defensePlayerZoneLifeModifierValue;
		private float _defensePlayerZoneDamageModifierValue;


		/// <summary>
		/// Enemy counterpart of the player unit arrays, with the same three-slot troop layout.
		/// Contrary skills cast by the player land here.
		/// </summary>
		private float[] _lifeEnemyUnitsModifierValues;
		private float[] _damageEnemyUnitsModifierValues;
		private float[] _speedEnemyUnitsModifierValues;

		/// <summary>
		/// Enemy hero totals. Player Contrary hero skills and enemy Self hero skills both add here.
		/// </summary>
		private float _speedEnemyHeroesModifierValue;
		private float _lifeEnemyHeroesModifierValue;
		private float _damageEnemyHeroesModifierValue;

		/// <summary>
		/// Enemy spawn and healing totals. Like the player ones, they accumulate without raising
		/// any event.
		/// </summary>
		private float _spawnTroopsRatioEnemyModifierValue;
		private float _healingTroopsEnemyModifierValue;
		private float _healingTroopsEnemyHeroesModifierValue;

		/// <summary>
		/// Seven-slot enemy zone array in the same layout as the player one. It is written by zone
		/// powerups cast by the player, through the Contrary router.
		/// </summary>
		private float[] _lifeEnemyZoneModifierValues;
		private float _attackEnemyZoneLifeModifierValue;
		private float _attackEnemyZoneDamageModifierValue;
		private float _defenseEnemyZoneLifeModifierValue;
		private float _defenseEnemyZoneDamageModifierValue;

        /// <summary>
        /// Economy totals that change only when the caller passes isPlayer true. They have no enemy
        /// counterpart, so economy skills cast by an enemy side leave them untouched.
        /// </summary>
        private float _offlineProductionModifierValue;
        private float _activeProductionModifierValue;
        private float _passiveProductionModifierValue;
        private float _rewardProductionModifierValue;
        /// <summary>
        /// Separate critic totals for the three bounty kinds. The gem bounty skill writes the HC
        /// total.
        /// </summary>
        private float _rewardCriticC2ProductionModifierValue;
        private float _rewardCriticApplesProductionModifierValue;
        private float _rewardCriticHcProductionModifierValue;
        /// <summary>
        /// Hero recovery and revive totals. Both hero skills and meta skills add to them, so the
        /// two sources stack.
        /// </summary>
        private float _speedTimeRecoveryLifeHeroesModifierValue;
        private float _speedTimeReviveHeroesModifierValue;
        /// <summary>
        /// Combo totals. Combo production is fed by a hero skill and a meta skill, while combo time
        /// is fed only by a meta skill.
        /// </summary>
        private float _comboProductionModifierValue;
        private float _comboTimeModifierValue;
        private float _pricesModifierValue;
        private float _idunAppleByTimeModifierValue;

        private float _objectRandomGenerationModifierValue;
        private float _orbRandomGenerationModifierValue;

        // META PROGRESSION VARIABLES
        
        private float _xpMatchCardModifierValue;
        /// <summary>
        /// Meta-progression totals that only RunMetaSkill feeds. Their properties are read-only, so
        /// the private Modify methods and ResetPassiveModifiers are the only writers.
        /// </summary>
        private float _xpMatchClassModifierValue;
        private float _xpMatchHeroModifierValue;
        private float _xpMatchLevelModifierValue;
        private float _xpPerVideoModifierValue;

        /// <summary>
        /// Meta resource totals, fed only by RunMetaSkill and cleared together with the passive
        /// group.
        /// </summary>
        private float _resC2PassiveModifierValue;
        private float _resMinigameRewardModifierValue;
        private float _resOfflineTimeModifierValue;
        private float _resPrestigeModifierValue;
        private float _resRewardHCModifierValue;
        private float _resVideoCurrencyModifierValue;

        /// <summary>
        /// Meta combat totals. ResetPassiveModifiers clears them and ResetCombatModifiers does not,
        /// so they survive ComputeGlobalCombatModifiers and are rebuilt by
        /// ComputeGlobalPassiveModifiers.
        /// </summary>
        private float _combatHeroAttackRadiusModifierValue;
        private float _combatAllyHeroDamageByEnemyUnitsModifierValue;
        private float _combatAllyUnitsDamageToEnemyHeroModifierValue;
        private float _combatQTEDamageModifierValue;

        #endregion

        #region Properties
        /// <summary>
        /// The public setters let other code swap a whole array. The internal Modify methods also
        /// write through these properties, so later additions go into whichever array was last
        /// assigned.
        /// </summary>
        public float[] SpeedPlayerUnitsModifierValues {
			get { return _speedPlayerUnitsModifierValues; }
			set { _speedPlayerUnitsModifierValues = value; }
		}
		
		public float[] LifePlayerUnitsModifierValues {
			get { return _lifePlayerUnitsModifierValues; }
			set { _lifePlayerUnitsModifierValues = value; }
		}
		
		public float[] DamagePlayerUnitsModifierValues {
			get { return _damagePlayerUnitsModifierValues; }
			set { _damagePlayerUnitsModifierValues = value; }
		}		
		
		/// <summary>
		/// Hero totals have public setters. A value written here directly raises no event, unlike a
		/// change made through the Modify methods.
		/// </summary>
		public float SpeedPlayerHeroesModifierValue {
			get { return _speedPlayerHeroesModifierValue; }
			set { _speedPlayerHeroesModifierValue = value; }
		}
		
		public float LifePlayerHeroesModifierValue {
			get { return _lifePlayerHeroesModifierValue; }
			set { _lifePlayerHeroesModifierValue = value; }
		}
		
		public float DamagePlayerHeroesModifierValue {
			get { return _damagePlayerHeroesModifierValue; }
			set { _damagePlayerHeroesModifierValue = value; }
		}
		
		/// <summary>
		/// Spawn and healing totals are plain accumulators. Writing them here has the same effect
		/// as the Modify methods, which also raise nothing.
		/// </summary>
		public float SpawnTroopsRatioPlayerModifierValue {
			get { return _spawnTroopsRatioPlayerModifierValue; }
			set { _spawnTroopsRatioPlayerModifierValue = value; }
		}
		
		public float HealingTroopsPlayerModifierValue {
			get { return _healingTroopsPlayerModifierValue; }
			set { _healingTroopsPlayerModifierValue = value; }
		}
		
		public float HealingTroopsPlayerHeroesModifierValue {
			get { return _healingTroopsPlayerHeroesModifierValue; }
			set { _healingTroopsPlayerHeroesModifierValue = value; }
		}
		
		public float AttackPlayerZoneLifeModifierValue {
			get { return _attackPlayerZoneLifeModifierValue; }
			set { _attackPlayerZoneLifeModifierValue = value; }
		}
		
		public float AttackPlayerZoneDamageModifierValue {
			get { return _attackPlayerZoneDamageModifierValue; }
			set { _attackPlayerZoneDamageModifierValue = value; }
		}
		
		public float DefensePlayerZoneLifeModifierValue {
			get { return _defensePlayerZoneLifeModifierValue; }
			set { _defensePlayerZoneLifeModifierValue = value; }
		}
		
		public float DefensePlayerZoneDamageModifierValue {
			get { return _defensePlayerZoneDamageModifierValue; }
			set { _defensePlayerZoneDamageModifierValue = value; }
		}

		/// <summary>
		/// Enemy arrays follow the same rule as the player ones: a replaced array becomes the
		/// target of later additions.
		/// </summary>
		public float[] LifeEnemyUnitsModifierValues {
			get { return _lifeEnemyUnitsModifierValues; }
			set { _lifeEnemyUnitsModifierValues = value; }
		}
		public float[] DamageEnemyUnitsModifierValues {
			get { return _damageEnemyUnitsModifierValues; }
			set { _damageEnemyUnitsModifierValues = value; }
		}	
		public float[] SpeedEnemyUnitsModifierValues {
			get { return _speedEnemyUnitsModifierValues; }
			set { _speedEnemyUnitsModifierValues = value; }
		}
		public float SpeedEnemyHeroesModifierValue {
			get { return _speedEnemyHeroesModifierValue; }
			set { _speedEnemyHeroesModifierValue = value; }
		}
		
		public float LifeEnemyHeroesModifierValue {
			get { return _lifeEnemyHeroesModifierValue; }
			set { _lifeEnemyHeroesModifierValue = value; }
		}
		
		public float DamageEnemyHeroesModifierValue {
			get { return _damageEnemyHeroesModifierValue; }
			set { _damageEnemyHeroesModifierValue = value; }
		}
		
		public float SpawnTroopsRatioEnemyModifierValue {
			get { return _spawnTroopsRatioEnemyModifierValue; }
			set { _spawnTroopsRatioEnemyModifierValue = value; }
		}
		
		public float HealingTroopsEnemyModifierValue {
			get { return _healingTroopsEnemyModifierValue; }
			set { _healingTroopsEnemyModifierValue = value; }
		}
		
		public float HealingTroopsEnemyHeroesModifierValue {
			get { return _healingTroopsEnemyHeroesModifierValue; }
			set { _healingTroopsEnemyHeroesModifierValue = value; }
		}
		
		public float AttackEnemyZoneLifeModifierValue {
			get { return _attackEnemyZoneLifeModifierValue; }
			set { _attackEnemyZoneLifeModifierValue = value; }
		}
		
		public float AttackEnemyZoneDamageModifierValue {
			get { return _attackEnemyZoneDamageModifierValue; }
			set { _attackEnemyZoneDamageModifierValue = value; }
		}
		
		public float DefenseEnemyZoneLifeModifierValue {
			get { return _defenseEnemyZoneLifeModifierValue; }
			set { _defenseEnemyZoneLifeModifierValue = value; }
		}
		
		public float DefenseEnemyZoneDamageModifierValue {
			get { return _defenseEnemyZoneDamageModifierValue; }
			set { _defenseEnemyZoneDamageModifierValue = value; }
		}
        /// <summary>
        /// Economy setters are public, so any component can overwrite a total. Inside this class,
        /// only ResetPassiveModifiers and the player-gated Modify methods write them.
        /// </summary>
        public float OfflineProductionModifierValue {
            get { return _offlineProductionModifierValue; }
            set { _offlineProductionModifierValue = value; }
        }

        public float ActiveProductionModifierValue {
            get { return _activeProductionModifierValue; }
            set { _activeProductionModifierValue = value; }
        }

        public float PassiveProductionModifierValue {
            get { return _passiveProductionModifierValue; }
            set { _passiveProductionModifierValue = value; }
        }

        public float RewardProductionModifierValue {
            get { return _rewardProductionModifierValue; }
            set { _rewardProductionModifierValue = value; }
        }
        public float RewardCriticC2ProductionModifierValue {
            get { return _rewardCriticC2ProductionModifierValue; }
            set { _rewardCriticC2ProductionModifierValue = value; }
        }
        public float RewardCriticApplesProductionModifierValue {
            get { return _rewardCriticApplesProductionModifierValue; }
            set { _rewardCriticApplesProductionModifierValue = value; }
        }
        /// <summary>
        /// Backed by the HC critic field, which the gem bounty skill increments.
        /// </summary>
        public float RewardCriticHCProductionModifierValue {
            get { return _rewardCriticHcProductionModifierValue; }
            set { _rewardCriticHcProductionModifierValue = value; }
        }

        public float SpeedTimeRecoveryLifeHeroesModifierValue {
            get { return _speedTimeRecoveryLifeHeroesModifierValue; }
            set { _speedTimeRecoveryLifeHeroesModifierValue = value; }
        }

        public float SpeedTimeReviveHeroesModifierValue {
            get { return _speedTimeReviveHeroesModifierValue; }
            set { _speedTimeReviveHeroesModifierValue = value; }
        }

        public float ComboProductionModifierValue {
            get { return _comboProductionModifierValue; }
            set { _comboProductionModifierValue = value; }
        }

        public float ComboTimeModifierValue {
            get { return _comboTimeModifierValue; }
            set { _comboTimeModifierValue = value; }
        }

        public float PricesModifierValue {
            get { return _pricesModifierValue; }
            set { _pricesModifierValue = value; }
        }

        public float IdunAppleByTimeModifierValue {
            get { return _idunAppleByTimeModifierValue; }
            set { _idunAppleByTimeModifierValue = value; }
        }

		/// <summary>
		/// Returns whatever array was last assigned. ModifyLifeZoneAllPlayer stores the caller's
		/// array itself, so later writes by the caller into that array show up here.
		/// </summary>
		public float[] LifePlayerZoneModifierValues {
			get { return _lifePlayerZoneModifierValues; }
			set { _lifePlayerZoneModifierValues = value; }
		}

		/// <summary>
		/// Same storage rule as the player zone array, written when a poison powerup is cast by the
		/// player.
		/// </summary>
		public float[] LifeEnemyZoneModifierValues {
			get { return _lifeEnemyZoneModifierValues; }
			set { _lifeEnemyZoneModifierValues = value; }
		}

        /// <summary>
        /// Read-only from outside: only RunMetaSkill, through the private Modify methods, and
        /// ResetPassiveModifiers change these values.
        /// </summary>
        public float XpMatchCardModifierValue {
            get { return _xpMatchCardModifierValue; }
        }

        public float XpMatchClassModifierValue {
            get { return _xpMatchClassModifierValue; }
        }

        public float XpMatchHeroModifierValue {
            get { return _xpMatchHeroModifierValue; }
        }

        public float XpMatchLevelModifierValue {
            get { return _xpMatchLevelModifierValue; }
        }

        public float XpPerVideoModifierValue {
            get { return _xpPerVideoModifierValue; }
        }

        /// <summary>
        /// Resource meta totals: each starts at 0 after ResetPassiveModifiers and grows by every
        /// matching meta skill value.
        /// </summary>
        public float ResC2PassiveModifierValue {
            get { return _resC2PassiveModifierValue; }
        }

        public float ResMinigameRewardModifierValue {
            get { return _resMinigameRewardModifierValue; }
        }

        public float ResOfflineTimeModifierValue {
            get { return _resOfflineTimeModifierValue; }
        }

        public float ResPrestigeModifierValue {
            get { return _resPrestigeModifierValue; }
        }

        public float ResRewardHCModifierValue {
            get { return _resRewardHCModifierValue; }
        }

        public float ResVideoCurrencyModifierValue {
            get { return _resVideoCurrencyModifierValue; }
        }

        /// <summary>
        /// Meta combat totals, read-only from outside, rebuilt whenever the passive group is
        /// recomputed.
        /// </summary>
        public float CombatHeroAttackRadiusModifierValue {
            get { return _combatHeroAttackRadiusModifierValue; }
        }
        public float CombatAllyHeroDamageByEnemyUnitsModifierValue {
            get { return _combatAllyHeroDamageByEnemyUnitsModifierValue; }
        }
        public float CombatAllyUnitsDamageToEnemyHeroModifierValue {
            get { return _combatAllyUnitsDamageToEnemyHeroModifierValue; }
        }
        public float CombatQTEDamageModifierValue {
            get { return _combatQTEDamageModifierValue; }
        }

        #endregion

        #region Events Definition
        /// <summary>
        /// Unit-array handlers get event arguments built as (change, total). The total is the live
        /// stored array, so a handler that keeps it sees later additions until a reset replaces the
        /// array.
        /// </summary>
        public delegate void SpeedPlayerModifierEventHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float[]> e);
        public delegate void LifePlayerModifierEventHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float[]> e);
        public delegate void DamagePlayerModifierEventHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float[]> e);

        public delegate void SpeedEnemyModifierEventHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float[]> e);
        public delegate void LifeEnemyModifierEventHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float[]> e);
        public delegate void DamageEnemyModifierEventHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float[]> e);

        /// <summary>
        /// Hero handlers get the single increment and the new running sum as floats.
        /// </summary>
        public delegate void SpeedPlayerHeroesModifierEventHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float> e);
        public delegate void LifePlayerHeroesModifierEventHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float> e);
        public delegate void DamagePlayerHeroesModifierEventHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float> e);

        public delegate void SpeedEnemyHeroesModifierEventHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float> e);
        public delegate void LifeEnemyHeroesModifierEventHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float> e);
        public delegate void DamageEnemyHeroesModifierEventHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float> e);

        /// <summary>
        /// For recovery events both arguments are the same incoming value, because nothing is
        /// stored.
        /// </summary>
        public delegate void RecoverAllPlayerTroopsModifierEventHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float> e);
        public delegate void RecoverAllEnemyTroopsModifierEventHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float> e);

        /// <summary>
        /// Instant-zone handlers get the seven-slot zone array as both arguments.
        /// </summary>
        public delegate void LifeZoneInstantAllPlayerEventHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float[]> e);
        public delegate void LifeZoneInstantAllEnemyEventHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float[]> e);

        /// <summary>
        /// Raised right after the matching group has been reset, so handlers add onto zeroed
        /// totals, with passive production starting from 1.
        /// </summary>
        public delegate void ComputeGlobalPassiveModifiersEventHandler(BehaviourModifiersManager sender, EventArgs e);
        public delegate void ComputeGlobalCombatModifiersEventHandler(BehaviourModifiersManager sender, EventArgs e);

        /// <summary>
        /// Subscribers attach to these events. Each raise goes through a Notify method that skips
        /// the call when no handler is attached.
        /// </summary>
        public event SpeedPlayerModifierEventHandler OnSpeedPlayerModifier;
        public event LifePlayerModifierEventHandler OnLifePlayerModifier;
        public event DamagePlayerModifierEventHandler OnDamagePlayerModifier;

        public event SpeedEnemyModifierEventHandler OnSpeedEnemyModifier;
        public event LifeEnemyModifierEventHandler OnLifeEnemyModifier;
        public event DamageEnemyModifierEventHandler OnDamageEnemyModifier;

        public event SpeedPlayerHeroesModifierEventHandler OnSpeedPlayerHeroesModifier;
        public event LifePlayerHeroesModifierEventHandler OnLifePlayerHeroesModifier;
        public event DamagePlayerHeroesModifierEventHandler OnDamagePlayerHeroesModifier;

        public event SpeedEnemyHeroesModifierEventHandler OnSpeedEnemyHeroesModifier;
        public event LifeEnemyHeroesModifierEventHandler OnLifeEnemyHeroesModifier;
        public event DamageEnemyHeroesModifierEventHandler OnDamageEnemyHeroesModifier;

        public event RecoverAllPlayerTroopsModifierEventHandler OnRecoverAllPlayerTroopsModifier;
        public event RecoverAllEnemyTroopsModifierEventHandler OnRecoverAllEnemyTroopsModifier;

        public event LifeZoneInstantAllPlayerEventHandler OnLifeZoneInstantAllPlayer;
        public event LifeZoneInstantAllEnemyEventHandler OnLifeZoneInstantAllEnemy;

        /// <summary>
        /// Each compute event lets subscribers re-add the skills and meta values they own after the
        /// totals are cleared.
        /// </summary>
        public event ComputeGlobalPassiveModifiersEventHandler OnComputeGlobalPassiveModifiers;
        public event ComputeGlobalPassiveModifiersEventHandler OnComputeGlobalCombatModifiers;

        #endregion

        #region Public Entities
        /// <summary>
        /// GetIndexSkillByName matches these member names against the Type strings of
        /// behaviour-modifier documents, and IsSkillAffectingSelf and IsSkillAffectingBattleReward
        /// scan them for substrings. Renaming a member therefore changes parsing and both checks.
        /// The numeric values are explicit, so reordering members keeps them.
        /// </summary>
        public enum HeroSkill {
            /// <summary>
            /// The speed, health and damage groups come in ALLUNITS, HEROES and ALL variants. ALL
            /// drives both the unit router and the hero router.
            /// </summary>
            SPEED_SELF_ALLUNITS 			= 0, 
			SPEED_SELF_HEROES 				= 1, 
			SPEED_SELF_ALL 					= 2, 

			/// <summary>
			/// CONTRARY in a name sends the effect to the opposite side and makes
			/// IsSkillAffectingSelf return false.
			/// </summary>
			SPEED_CONTRARY_ALLUNITS 		= 3, 
			SPEED_CONTRARY_HEROES 			= 4, 
			SPEED_CONTRARY_ALL 				= 5, 
			
			HEALTH_SELF_ALLUNITS 			= 6, 
			HEALTH_SELF_HEROES 				= 7, 
			HEALTH_SELF_ALL 				= 8, 
			
			HEALTH_CONTRARY_ALLUNITS 		= 9, 
			HEALTH_CONTRARY_HEROES 			= 10, 
			HEALTH_CONTRARY_ALL 			= 11, 
			
			DAMAGE_SELF_ALLUNITS 			= 12, 
			DAMAGE_SELF_HEROES 				= 13, 
			DAMAGE_SELF_ALL 				= 14, 
			
			DAMAGE_CONTRARY_ALLUNITS 		= 15, 
			DAMAGE_CONTRARY_HEROES 			= 16, 
			DAMAGE_CONTRARY_ALL 			= 17, 
			
			/// <summary>
			/// Heal entries feed the healing totals, which accumulate without raising an event.
			/// </summary>
			HEAL_SELF_ALLUNITS 				= 18, 
			HEAL_SELF_HEROES 				= 19, 
			HEAL_SELF_ALL 					= 20,	

			HEALTH_SELF_ALLUNITS_OFENSIVE	= 21, 
			HEALTH_SELF_HEROES_OFENSIVE 	= 22, 
			HEALTH_SELF_ALL_OFENSIVE 		= 23, 
			
			DAMAGE_SELF_ALLUNITS_DEFENSIVE  = 24, 
			DAMAGE_SELF_HEROES_DEFENSIVE 	= 25, 
			DAMAGE_SELF_ALL_DEFENSIVE 		= 26,

			/// <summary>
			/// Troop-specific entries write one slot of the three-slot unit arrays: spearman 0,
			/// maiden 1, warrior 2.
			/// </summary>
			DAMAGE_SELF_SPEARMAN			= 27,
			DAMAGE_SELF_MAIDEN				= 28,
			DAMAGE_SELF_WARRIOR				= 29,

			HEALTH_SELF_SPEARMAN			= 30,
			HEALTH_SELF_MAIDEN				= 31,
			HEALTH_SELF_WARRIOR				= 32,

			DAMAGE_CONTRARY_SPEARMAN		= 33,
			DAMAGE_CONTRARY_MAIDEN			= 34,
			DAMAGE_CONTRARY_WARRIOR			= 35,

			HEALTH_CONTRARY_SPEARMAN		= 36,
			HEALTH_CONTRARY_MAIDEN			= 37,
			HEALTH_CONTRARY_WARRIOR			= 38,

			BLOCK_POWERUP_1					= 39, 
			BLOCK_POWERUP_2					= 40,
			BLOCK_POWERUP_3					= 41,
			BLOCK_POWERUP_4					= 42,
			BOOST_POWERUP_1					= 43,
			BOOST_POWERUP_2					= 44,
			BOOST_POWERUP_3					= 45,
			BOOST_POWERUP_4					= 46,

			GIVE_POWERUP_1					= 47,
			GIVE_POWERUP_2					= 48,
			GIVE_POWERUP_3					= 49,
			GIVE_POWERUP_4					= 50,
		
			/// <summary>
			/// Spawn entries feed the spawn ratio totals, either on the caster's side or on the
			/// opposite side.
			/// </summary>
			SPAWN_SELF						= 51,
			SPAWN_CONTRARY					= 52,

			/// <summary>
			/// Economy entries reach the player-only production totals, so an enemy cast of one of
			/// them changes nothing.
			/// </summary>
			IMPROVE_CURRENCY_1_PASSIVE		= 53, 
			IMPROVE_CURRENCY_1_ACTIVE		= 54, 
			IMPROVE_CURRENCY_1_COMBO		= 55, 
			IMPROVE_CURRENCY_2_BOUNTY		= 56, 
			IMPROVE_CURRENCY_1_PASIVE_OFFLINE		= 57,
            IMPROVE_CURRENCY_2_PASIVE_OFFLINE		= 58,

            IMPROVE_ALL_CURRENCIES          = 59,
            IMPROVE_APPLE_BOUNTY			= 60, 
			IMPROVE_MEAD_BOUNTY				= 61,
            IMPROVE_ALL_ITEMS_BOUNTY			= 62,

			IMPROVE_CRITIC_BOUNTY			= 63,
            IMPROVE_GEMS_BOUNTY			= 64,

			IMPROVE_XP_BATTLE				= 65,
            IMPROVE_PRESTIGE_BATTLE			= 66,

            RUSH_LIFE						= 67,
            RUSH_REVIVE						= 68,

            DISCOUNT_CURRENCY_1				= 69,
            DISCOUNT_CURRENCY_2				= 70,
            DISCOUNT_ALL_CURRENCIES			= 71,
            DISCOUNT_GEMS			= 72,

            GIFT_CURRENCY_2					= 73,
            GIFT_APPLE						= 74,
            /// <summary>
            /// Contains REWARD, so IsSkillAffectingBattleReward returns true for it, as it does for
            /// every name containing BOUNTY.
            /// </summary>
            IMPROVE_REWARD					= 75, 
            GIFT_GEMS = 76
        };
        
        /// <summary>
        /// RunPowerup parses these names from a label string. An unknown label makes Enum.Parse
        /// throw before any effect runs.
        /// </summary>
        public enum Powerups {
            DIVINE_HEALING_POWERUP = 0 ,
            METEOR_POWERUP = 1,
            POND_POISON_POWERUP = 2,
            RESURRECTION_POWERUP = 3
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Allocates the unit and zone arrays and sets the passive baselines. Run it before any
        /// skill or powerup, because the unit Modify methods index into those arrays.
        /// </summary>
        public void Init () {
			ResetCombatModifiers ();
            ResetPassiveModifiers ();
		}

        // SKILL MAPPERS - IN THIS SECTION WE ASSOCIATE THE COMPUTING EFFECTORS WITH EACH SELF/CONTRARY IN THE CAMPAIGN AND CARDS

        public HeroSkill GetIndexSkillByName(string name)
        {
            // Enum.Parse here is case-sensitive and throws ArgumentException for a name that is
            // not a member, such as a misspelled document Type. It also accepts a numeric string,
            // so "12" maps to DAMAGE_SELF_ALLUNITS.
            var retHeroSkill = (HeroSkill)Enum.Parse(typeof(HeroSkill), name);
            return retHeroSkill;
        }


		/// <summary>
		/// Replaces the unit and zone arrays with fresh zero-filled ones instead of clearing them
		/// in place. An array a subscriber kept from an earlier event therefore stops tracking new
		/// totals after a reset.
		/// </summary>
		public void ResetCombatModifiers () {
			_speedPlayerUnitsModifierValues = new float[3];
			_lifePlayerUnitsModifierValues = new float[3];
			_damagePlayerUnitsModifierValues = new float[3];
			
			_speedPlayerHeroesModifierValue = 0;
			_lifePlayerHeroesModifierValue = 0;
			_damagePlayerHeroesModifierValue = 0;
			
			_spawnTroopsRatioPlayerModifierValue = 0;
			_healingTroopsPlayerModifierValue = 0;
			_healingTroopsPlayerHeroesModifierValue = 0;

            // Seven slots match the layout RunPowerup builds for zone powerups.
            _lifePlayerZoneModifierValues = new float[7];
			
			// ENEMY
			
			_speedEnemyUnitsModifierValues = new float[3];
			_lifeEnemyUnitsModifierValues = new float[3];
			_damageEnemyUnitsModifierValues = new float[3];
			
			_speedEnemyHeroesModifierValue = 0;
			_lifeEnemyHeroesModifierValue = 0;
			_damageEnemyHeroesModifierValue = 0;
			
			_spawnTroopsRatioEnemyModifierValue = 0;
			_healingTroopsEnemyModifierValue = 0;
			_healingTroopsEnemyHeroesModifierValue = 0;

            _lifeEnemyZoneModifierValues = new float[7];
        }

        /// <summary>
        /// Clears the economy, meta and meta-combat totals but leaves the combat arrays alone.
        /// Passive production restarts at 1 while every other total restarts at 0, so a single
        /// +0.25 passive skill leaves it at 1.25.
        /// </summary>
        public void ResetPassiveModifiers()
        {
            _offlineProductionModifierValue = 0f;
            _activeProductionModifierValue = 0f;
            _passiveProductionModifierValue = 1f;
            _rewardProductionModifierValue = 0f;
            _rewardCriticC2ProductionModifierValue = 0f;
            _rewardCriticApplesProductionModifierValue = 0f;
            _rewardCriticHcProductionModifierValue = 0f;
            _speedTimeRecoveryLifeHeroesModifierValue = 0f;
            _speedTimeReviveHeroesModifierValue = 0f;
            _comboProductionModifierValue = 0f;
            _comboTimeModifierValue = 0f;
            _pricesModifierValue = 0f;
            _idunAppleByTimeModifierValue = 0f;

            _xpMatchCardModifierValue = 0f;
            _xpMatchClassModifierValue = 0f;
            _xpMatchHeroModifierValue = 0f;
            _xpMatchLevelModifierValue = 0f;
            _xpPerVideoModifierValue = 0f;
            _resC2PassiveModifierValue = 0f;
            _resMinigameRewardModifierValue = 0f;
            _resOfflineTimeModifierValue = 0f;
            _resPrestigeModifierValue = 0f;
            _resRewardHCModifierValue = 0f;
            _resVideoCurrencyModifierValue = 0f;

            _combatHeroAttackRadiusModifierValue = 0f;
            _combatAllyHeroDamageByEnemyUnitsModifierValue = 0f;
            _combatAllyUnitsDamageToEnemyHeroModifierValue = 0f;
            _combatQTEDamageModifierValue = 0f;
        }

        /// <summary>
        /// isPlayer names the caster. Divine healing and resurrection act on the caster's own side,
        /// while meteor and poison go through Contrary routers and hit the other side. pinfo.Values
        /// needs at least two entries for meteor and poison, and at least one for the other two
        /// powerups.
        /// </summary>
        public void RunPowerup(string powerupLabelId, PowerupInfo pinfo, bool isPlayer = false)
        {
            switch ((Powerups)Enum.Parse(typeof(Powerups), powerupLabelId)) 
			{
                case Powerups.DIVINE_HEALING_POWERUP:
                    // Adds Values[0] to the caster's hero life total and raises the hero life
                    // event for that side.
                    ModifyLifeHeroesSelf(pinfo.Values[0], isPlayer);
                    break;
                case Powerups.METEOR_POWERUP:
                    // Packs the effect into the seven-slot zone layout. For Values {30, 5}, Area 2
                    // and Position (4, -1), the array is {5, 5, 5, 30, 2, 4, -1}.
                    var valuesMeteor = new float[] { pinfo.Values[1], pinfo.Values[1], pinfo.Values[1], pinfo.Values[0], pinfo.Area, pinfo.Position.x, pinfo.Position.y };
                    // The effect waits MeteorCastTime seconds in a coroutine, and then the
                    // instant-zone event fires for the opposite side. If this component is
                    // disabled or destroyed before the wait ends, the coroutine stops and the
                    // callback never runs.
                    StartCoroutine(StartPowerUpCastTime(valuesMeteor, isPlayer, EconomyManager.GlobalParameters.MeteorCastTime, ModifyLifeZoneInstantAllContrary));
					break;
                case Powerups.POND_POISON_POWERUP:
                    var valuesPond = new float[] { pinfo.Values[1], pinfo.Values[1], pinfo.Values[1], pinfo.Values[0], pinfo.Area, pinfo.Position.x, pinfo.Position.y };
                    // Poison applies at once and stores the array as the opposite side's zone
                    // values, replacing any earlier zone array.
                    ModifyLifeZoneAllContrary(valuesPond, isPlayer);
					break;
                case Powerups.RESURRECTION_POWERUP:
                    // Raises the recover-all event for the caster's side with Values[0]. No total
                    // is stored.
                    ModifyRecoverAllTroopsSelf(pinfo.Values[0], isPlayer);
					break;
			}
		}

        /// <summary>
        /// Looks up the behaviour-modifier document by index, parses its Type into a HeroSkill, and
        /// routes the value for skillLevel to the matching Self or Contrary modifier. isPlayer is
        /// the caster's side. skillLevel indexes ValueFunctionals directly, so it must fall inside
        /// that list.
        /// </summary>
        public void RunSkillHero(int indexBehaviourModifier, int skillLevel, bool isPlayer = false)
        {
            DocBehaviourModifier bm = EconomyManager.Instance.GetBehaviourModifiers(indexBehaviourModifier);

            // Only player casts get the hero affinity bonus, and the final value is base + base *
            // affinity. A base of 0.2 with affinity 0.5 gives 0.3 for the player and 0.2 for an
            // enemy cast.
            float modifierSkillValue = isPlayer ? HeroesManager.Instance.AffinityModifier(indexBehaviourModifier) : 0;
            // An unknown Type throws from Enum.Parse before any total changes.
            switch (GetIndexSkillByName(bm.Type))
            {
                case HeroSkill.SPEED_SELF_ALLUNITS:
                    // All-unit speed repeats the same value in all three troop slots.
                    ModifySpeedSelf(new float[]{bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue}
                                    , isPlayer);
                    break;

                case HeroSkill.SPEED_CONTRARY_ALLUNITS:
                    // Contrary cases call the same router with isPlayer flipped, so a player cast
                    // here adds to the enemy's speed array.
                    ModifySpeedContrary(new float[]{bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue}
                                    , isPlayer);
                    break;
                case HeroSkill.HEALTH_SELF_SPEARMAN:
                    // Troop-specific cases fill one slot, here spearman at index 0. The zeros
                    // leave the other two slots as they were, because the modify loop adds element
                    // by element.
                    ModifyLifeSelf(new float[]{bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 0, 0}, isPlayer);
                    break;

                case HeroSkill.HEALTH_CONTRARY_SPEARMAN:
                    ModifyLifeContrary(new float []{bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 0, 0}, isPlayer);
                    break;
                case HeroSkill.HEALTH_SELF_MAIDEN:
                    // Maiden effects use index 1.
                    ModifyLifeSelf(new float[]{0, bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 0}, isPlayer);
                    break;

                case HeroSkill.HEALTH_CONTRARY_MAIDEN:
                    ModifyLifeContrary(new float[]{0, bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 0}, isPlayer);
                    break;
                case HeroSkill.HEALTH_SELF_WARRIOR:
                    // Warrior effects use index 2.
                    ModifyLifeSelf(new float[]{0, 0, bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue}, isPlayer);
                    break;

                case HeroSkill.HEALTH_CONTRARY_WARRIOR:
                    ModifyLifeContrary(new float[]{0, 0, bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue}, isPlayer);
                    break;
                case HeroSkill.HEALTH_SELF_ALLUNITS:
                    ModifyLifeSelf(new float[]{bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue}, isPlayer);
                    break;

                case HeroSkill.HEALTH_CONTRARY_ALLUNITS:
                    ModifyLifeContrary(new float[]{bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue}, isPlayer);
                    break;
                case HeroSkill.DAMAGE_SELF_SPEARMAN:
                    ModifyDamageSelf(new float[]{bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 0, 0}, isPlayer);
                    break;

                case HeroSkill.DAMAGE_CONTRARY_SPEARMAN:
                    ModifyDamageContrary(new float[]{bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 0, 0}, isPlayer);
                    break;
                case HeroSkill.DAMAGE_SELF_MAIDEN:
                    ModifyDamageSelf(new float[]{0, bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 0}, isPlayer);
                    break;

                case HeroSkill.DAMAGE_CONTRARY_MAIDEN:
                    ModifyDamageContrary(new float[]{0, bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 0}, isPlayer);
                    break;
                case HeroSkill.DAMAGE_SELF_WARRIOR:
                    ModifyDamageSelf(new float[]{0, 0, bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue}, isPlayer);
                    break;

                case HeroSkill.DAMAGE_CONTRARY_WARRIOR:
                    ModifyDamageContrary(new float[]{0, 0, bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue}, isPlayer);
                    break;
                case HeroSkill.DAMAGE_SELF_ALLUNITS:
                    ModifyDamageSelf(new float[]{bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue}, isPlayer);
                    break;

                case HeroSkill.DAMAGE_CONTRARY_ALLUNITS:
                    ModifyDamageContrary(new float[]{bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue}, isPlayer);
                    break;
                case HeroSkill.SPEED_SELF_HEROES:
                    // Hero-only speed updates the single hero total, not the unit arrays.
                    ModifySpeedHeroesSelf(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;

                case HeroSkill.SPEED_CONTRARY_HEROES:
                    ModifySpeedHeroesContrary(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;
                case HeroSkill.HEALTH_SELF_HEROES:
                    break;

                case HeroSkill.HEALTH_CONTRARY_HEROES:
                    break;
                case HeroSkill.DAMAGE_SELF_HEROES:
                    ModifyDamageHeroesSelf(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;

                case HeroSkill.DAMAGE_CONTRARY_HEROES:
                    ModifyDamageHeroesContrary(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;
                case HeroSkill.SPEED_SELF_ALL:
                    // ALL variants call the unit router and then the hero router with the same
                    // value, so two events fire: the unit array event first, then the hero event.
                    ModifySpeedSelf(new float[]{bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue,
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue,
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue}, 
                                   isPlayer);
                    ModifySpeedHeroesSelf(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;

                case HeroSkill.SPEED_CONTRARY_ALL:
                    ModifySpeedContrary(new float[]{bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue,
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue,
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue}, 
                                   isPlayer);
                    ModifySpeedHeroesContrary(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;
                case HeroSkill.HEALTH_SELF_ALL:
                    ModifyLifeSelf(new float[]{bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue}, isPlayer);
                    break;

                case HeroSkill.HEALTH_CONTRARY_ALL:
                    ModifyLifeContrary(new float[]{bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, 
                                                bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue}, isPlayer);
                    break;
                case HeroSkill.DAMAGE_SELF_ALL:
                    ModifyDamageSelf(new float[]{bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue,
                                                 bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue,
                                                 bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue}, 
                                     isPlayer);
                    ModifyDamageHeroesSelf(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;

                case HeroSkill.DAMAGE_CONTRARY_ALL:
                    ModifyDamageContrary(new float[]{bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue,
                                                    bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue,
                                                    bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue}, 
                                        isPlayer);
                    ModifyDamageHeroesContrary(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;
                case HeroSkill.SPAWN_SELF:
                    // Spawn skills add to a ratio total without notifying anyone.
                    ModifySpawnRatioSelf(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;

                case HeroSkill.SPAWN_CONTRARY:
                    ModifySpawnRatioContrary(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;
                case HeroSkill.HEAL_SELF_ALLUNITS:
                    ModifyHealingTroopsSelf(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;

                case HeroSkill.HEAL_SELF_HEROES:
                    ModifyHealingTroopsHeroesSelf(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;
                case HeroSkill.HEAL_SELF_ALL:
                    // HEAL_SELF_ALL adds the same value to both the troop and the hero healing
                    // totals on the caster's side.
                    ModifyHealingTroopsSelf(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    ModifyHealingTroopsHeroesSelf(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;

                    // CAMPAIGN_SKILLS

                case HeroSkill.IMPROVE_CURRENCY_1_PASSIVE:
                    // Economy cases pass isPlayer through, and the target methods ignore the call
                    // unless it is true, so these skills cast by an enemy change nothing.
                    ModifyPassiveProductionValue(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;

                case HeroSkill.IMPROVE_CURRENCY_1_ACTIVE:
                    ModifyActiveProductionValue(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;

                case HeroSkill.IMPROVE_CURRENCY_1_COMBO:
                    ModifyComboProductionValue(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;

                case HeroSkill.IMPROVE_REWARD:
                    ModifyRewardProductionValue(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;
                case HeroSkill.IMPROVE_CURRENCY_2_BOUNTY:
                    // The bounty cases keep C2, apple and gem rewards in separate critic totals.
                    ModifyRewardCriticC2ProductionValue(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;
                case HeroSkill.IMPROVE_APPLE_BOUNTY:
                    ModifyRewardCriticAppleProductionValue(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;
                case HeroSkill.IMPROVE_GEMS_BOUNTY:
                    ModifyRewardCriticGemsProductionValue(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;

                case HeroSkill.IMPROVE_ALL_CURRENCIES:
                    // Adds the same value to passive, active and offline production. After a
                    // reset, 0.1 takes passive from 1 to 1.1 and the other two from 0 to 0.1.
                    ModifyPassiveProductionValue(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    ModifyActiveProductionValue(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    ModifyOfflineProductionValue(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;

                case HeroSkill.DISCOUNT_ALL_CURRENCIES:
                    ModifyPricesValue(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;
                case HeroSkill.RUSH_LIFE:
                    // Rush skills share their totals with the meta hero life and revive time
                    // skills, so both sources add together.
                    ModifySpeedTimeRecoveryLifeHeroesValue(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;
                case HeroSkill.RUSH_REVIVE:
                    ModifySpeedTimeReviveHeroesValue(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;
                case HeroSkill.GIFT_APPLE:
                    ModifyIdunAppleByTime(bm.ValueFunctionals[skillLevel] + bm.ValueFunctionals[skillLevel] * modifierSkillValue, isPlayer);
                    break;
            }
        }

        //this skills affects future tunings
        public void RunMetaSkill(string skillType, float value, bool isPlayer = true)
        {
            // Matches exact, case-sensitive strings. An unknown string falls to default and
            // changes nothing. Several meta skills share totals with hero skills (passive, active,
            // reward, combo, hero recovery and revive times, hero speed) and stack with them,
            // while the rest write meta-only totals. isPlayer defaults to true, which the
            // player-gated economy methods need before they take effect.
            switch (skillType) {
                case "META_XP_MATCH_CARD":
                    ModifyXpMatchCardModifierValue(value);
                    break;
                case "META_XP_MATCH_CLASS":
                    ModifyXpMatchClassModifierValue(value);
                    break;
                case "META_XP_MATCH_HERO":
                    ModifyXpMatchHeroModifierValue(value);
                    break;
                case "META_XP_MATCH_LEVEL":
                    ModifyXpMatchLevelModifierValue(value);
                    break;
                case "META_XP_INCREASE_VIDEO":
                    break;
                case "META_RES_INCREASE_C1_PASSIVE":
                    // Passive production starts at 1, so a meta value of 0.2 leaves it at 1.2 when
                    // nothing else has added to it.
                    ModifyPassiveProductionValue(value, isPlayer);
                    break;
                case "META_RES_INCREASE_C1_ACTIVE":
                    ModifyActiveProductionValue(value, isPlayer);
                    break;
                case "META_RES_INCREASE_REWARD":
                    ModifyRewardProductionValue(value, isPlayer);
                    break;
                case "META_RES_INCREASE_C2_PASSIVE":
                    ModifyResC2PassiveModifierValue(value);
                    break;
                case "META_RES_BUILDER_MINIGAME_REWARD":
                    ModifyResMinigameRewardModifierValue(value);
                    break;
                case "META_RES_TIME_OFFLINE":
                    ModifyResOfflineTimeModifierValue(value);
                    break;
                case "META_RES_BUILDER_COMBO_MULTIPLIER":
                    ModifyComboProductionValue(value, isPlayer);
                    break;
                case "META_RES_BUILDER_COMBO_TIME_MULTIPLIER":
                    ModifyComboTimeValue(value, isPlayer);
                    break;
                case "META_RES_PRESTIGE_MODIFIER":
                    ModifyResPrestigeModifierValue(value);
                    break;
                case "META_RES_INCREASE_HC_REWARD":
                    ModifyResRewardHCModifierValue(value);
                    break;
                case "META_RES_INCREASE_VIDEO_REWARD":
                    ModifyResVideoCurrencyModifierValue(value);
                    break;
                case "META_COMBAT_HERO_LIFE_TIME":
                    ModifySpeedTimeRecoveryLifeHeroesValue(value, isPlayer);
                    break;
                case "META_COMBAT_HERO_REVIVE_TIME":
                    ModifySpeedTimeReviveHeroesValue(value, isPlayer);
                    break;
                case "META_COMBAT_HERO_SPEED":
                    // Goes through the hero speed router, which also raises the hero speed event.
                    // With isPlayer false it would change the enemy hero total instead.
                    ModifySpeedHeroesSelf(value, isPlayer);
                    break;
                case "META_COMBAT_HERO_ATTACK_RADIUS":
                    ModifyCombatHeroAttackRadiusModifierValue(value);
                    break;
                case "META_COMBAT_ALLY_HERO_DAMAGE_BY_ENEMY_UNITS":
                    ModifyCombatAllyHeroDamageByEnemyUnitsModifierValue(value);
                    break;
                case "META_COMBAT_ALLY_UNITS_DAMAGE_TO_ENEMY_HERO":
                    ModifyCombatAllyUnitsDamageToEnemyHeroModifierValue(value);
                    break;
                case "META_COMBAT_QTE_DAMAGE":
                    ModifyCombatQTEDamageModifierValue(value);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The reset has to come first. Subscribers re-add their contributions, and without the
        /// reset each recompute would stack them again on top of the old totals. With no
        /// subscribers, the group simply stays at its reset values.
        /// </summary>
        public void ComputeGlobalPassiveModifiers()
        {
            ResetPassiveModifiers();
            if (this.OnComputeGlobalPassiveModifiers != null) {
                this.OnComputeGlobalPassiveModifiers(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Same pattern for the combat group. The fresh arrays exist before the handlers run, so
        /// their additions land in the new arrays.
        /// </summary>
        public void ComputeGlobalCombatModifiers()
        {
            ResetCombatModifiers();
            if (this.OnComputeGlobalCombatModifiers != null) {
                this.OnComputeGlobalCombatModifiers(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Decides from the enum name alone: any name without the substring CONTRARY counts as
        /// self. HEALTH_CONTRARY_MAIDEN gives false and BOOST_POWERUP_1 gives true.
        /// </summary>
        public bool IsSkillAffectingSelf(HeroSkill heroSkill)
        {
            return heroSkill.ToString().IndexOf("CONTRARY") < 0;
        }

        /// <summary>
        /// Also decided from the name. IMPROVE_REWARD and IMPROVE_APPLE_BOUNTY give true, and
        /// IMPROVE_XP_BATTLE gives false.
        /// </summary>
        public bool IsSkillAffectingBattleReward(HeroSkill heroSkill)
        {
            return heroSkill.ToString().IndexOf("REWARD") >= 0 || heroSkill.ToString().IndexOf("BOUNTY") >= 0;
        }
        #endregion

        #region Private Methods
        #region Effects Indexers 
        /// <summary>
        /// Self routers send the value to the caster's side. Each Contrary partner calls its Self
        /// router with isPlayer negated, so both directions share one code path.
        /// </summary>
        private void ModifySpeedSelf(float[] vals, bool isPlayer) {
			if (isPlayer) {
				ModifySpeedPlayerUnitsValues(vals);
			} else {
				ModifySpeedEnemyUnitsValues(vals);
			}
		}
		
		/// <summary>
		/// Negating isPlayer is the whole contrary rule: a player cast (true) becomes an enemy
		/// update (false), and an enemy cast becomes a player update.
		/// </summary>
		private void ModifySpeedContrary(float[] vals, bool isPlayer) {
			ModifySpeedSelf(vals, !isPlayer);
		}

        private void ModifyLifeSelf(float[] vals, bool isPlayer) {
			if (isPlayer) {
				ModifyLifePlayerUnitsValues(vals);
			} else {
				ModifyLifeEnemyUnitsValues(vals);
			}
		}
		
		private void ModifyLifeContrary(float[] vals, bool isPlayer) {
			ModifyLifeSelf(vals, !isPlayer);
		}
		
		private void ModifyDamageSelf(float[] vals, bool isPlayer) {
			if (isPlayer) {
				ModifyDamagePlayerUnitsValues(vals);
			} else {
				ModifyDamageEnemyUnitsValues(vals);
			}
		}
		
		private void ModifyDamageContrary(float[] vals, bool isPlayer) {
			ModifyDamageSelf(vals, !isPlayer);
		}

		private void ModifySpeedHeroesSelf(float val, bool isPlayer) {
			if (isPlayer) {
				ModifySpeedPlayerHeroesValues(val);
			} else {
				ModifySpeedEnemyHeroesValues(val);
			}
		}
		
		private void ModifySpeedHeroesContrary(float val, bool isPlayer) {
			ModifySpeedHeroesSelf(val, !isPlayer);
		}
		
		private void ModifyLifeHeroesSelf(float val, bool isPlayer) {
			if (isPlayer) {
				ModifyLifePlayerHeroesValues(val);
			} else {
				ModifyLifeEnemyHeroesValues(val);
			}
		}
		
		private void ModifyLifeHeroesContrary(float val, bool isPlayer) {
            ModifyLifeHeroesSelf(val, !isPlayer);
		}
		
		private void ModifyDamageHeroesSelf(float val, bool isPlayer) {
			if (isPlayer) {
				ModifyDamagePlayerHeroesValues(val);
			} else {
				ModifyDamageEnemyHeroesValues(val);
			}
		}
		
		private void ModifyDamageHeroesContrary(float val, bool isPlayer) {
			ModifyDamageHeroesSelf(val, !isPlayer);
		}

		private void ModifySpawnRatioSelf(float val, bool isPlayer) {
			if (isPlayer) {
				ModifySpawnTroopsRatioPlayerValue(val);
			} else {
				ModifySpawnTroopsRatioEnemyValue(val);
			}
		}
		
		private void ModifySpawnRatioContrary(float val, bool isPlayer) {
			ModifySpawnRatioSelf(val, !isPlayer);
		}

		private void ModifyHealingTroopsSelf(float val, bool isPlayer) {
			if (isPlayer) {
				ModifyHealingTroopsPlayerValue(val);
			} else {
				ModifyHealingTroopsEnemyValue(val);
			}
		}
		
		private void ModifyHealingTroopsContrary(float val, bool isPlayer) {
			ModifyHealingTroopsSelf(val, !isPlayer);
		}
		
		private void ModifyHealingTroopsHeroesSelf(float val, bool isPlayer) {
			if (isPlayer) {
				ModifyHealingTroopsPlayerHeroesValue(val);
			} else {
				ModifyHealingTroopsEnemyHeroesValue(val);
			}
		}
		
		private void ModifyHealingTroopsHeroesContrary(float val, bool isPlayer) {
			ModifyHealingTroopsHeroesSelf(val, !isPlayer);
		}
		
		/// <summary>
		/// Recovery has no stored total. The router only picks which side's event to raise.
		/// </summary>
		private void ModifyRecoverAllTroopsSelf(float val, bool isPlayer) {
			if (isPlayer) {
				ModifyRecoverAllPlayerTroops(val);
			} else {
				ModifyRecoverAllEnemyTroops(val);
			}
		}
		
		private void ModifyRecoverAllPlayerTroopsContrary(float val, bool isPlayer) {
			ModifyRecoverAllTroopsSelf(val, !isPlayer);
		}

		/// <summary>
		/// Stores the array on the chosen side without raising an event, unlike the instant variant
		/// below, which raises an event and stores nothing.
		/// </summary>
		private void ModifyLifeZoneAllSelf(float[] vals, bool isPlayer) {
			if (isPlayer) {
				ModifyLifeZoneAllPlayer(vals);
			} else {
				ModifyLifeZoneAllEnemy(vals);
			}
		}
		
		private void ModifyLifeZoneAllContrary(float[] vals, bool isPlayer) {
			ModifyLifeZoneAllSelf(vals, !isPlayer);
		}
		
		/// <summary>
		/// Reached only from the meteor coroutine, after the cast delay.
		/// </summary>
		private void ModifyLifeZoneInstantAllSelf(float[] vals, bool isPlayer) {
			if (isPlayer) {
				ModifyLifeZoneInstantAllPlayer(vals);
			} else {
				ModifyLifeZoneInstantAllEnemy(vals);
			}
		}
		
		private void ModifyLifeZoneInstantAllContrary(float[] vals, bool isPlayer) {
			ModifyLifeZoneInstantAllSelf(vals, !isPlayer);
		}

		#endregion  

		#region Real Modifiers
		
		/// <summary>
		/// Adds vals element by element into the stored three-slot array, then raises the event
		/// with the change and the live array. A shorter vals leaves the later slots alone, and a
		/// longer one indexes past the array and throws. Stored {0.1, 0, 0} plus vals {0, 0.2, 0}
		/// gives {0.1, 0.2, 0}.
		/// </summary>
		private void ModifySpeedPlayerUnitsValues (float[] vals) {
			for (int i = 0; i < vals.Length; i++) {
				SpeedPlayerUnitsModifierValues[i] += vals[i];
			}
			var e = new BehaviourModifierEventArgs<float[]> (vals, SpeedPlayerUnitsModifierValues);
			NotifySpeedPlayerModifier (e);
		}

		/// <summary>
		/// Same element-wise accumulation for life. The event receives the incoming increments and
		/// the stored array after the addition.
		/// </summary>
		private void ModifyLifePlayerUnitsValues (float[] vals) {
			for (int i = 0; i < vals.Length; i++) {
				LifePlayerUnitsModifierValues[i] += vals[i];
			}
			BehaviourModifierEventArgs<float[]> e = new BehaviourModifierEventArgs<float[]> (vals, LifePlayerUnitsModifierValues);
			NotifyLifePlayerModifier (e);
		}
		
		private void ModifyDamagePlayerUnitsValues (float[] vals) {
			for (int i = 0; i < vals.Length; i++) {
				DamagePlayerUnitsModifierValues[i] += vals[i];
			}
			BehaviourModifierEventArgs<float[]> e = new BehaviourModifierEventArgs<float[]> (vals, DamagePlayerUnitsModifierValues);
			NotifyDamagePlayerModifier (e);
		}

		/// <summary>
		/// Adds to the hero total through the property and reports both the increment and the new
		/// sum. Calls with 0.1 and then 0.15 produce events carrying (0.1, 0.1) and (0.15, 0.25).
		/// </summary>
		private void ModifySpeedPlayerHeroesValues (float val) {
			SpeedPlayerHeroesModifierValue += val;
			BehaviourModifierEventArgs<float> e = new BehaviourModifierEventArgs<float> (val, SpeedPlayerHeroesModifierValue);
			NotifySpeedPlayerHeroesModifier (e);
		}

		private void ModifyLifePlayerHeroesValues (float val) {
			LifePlayerHeroesModifierValue += val;
			BehaviourModifierEventArgs<float> e = new BehaviourModifierEventArgs<float> (val, LifePlayerHeroesModifierValue);
			NotifyLifePlayerHeroesModifier (e);
		}
		
		private void ModifyDamagePlayerHeroesValues (float val) {
			DamagePlayerHeroesModifierValue += val;
			BehaviourModifierEventArgs<float> e = new BehaviourModifierEventArgs<float> (val, DamagePlayerHeroesModifierValue);
			NotifyDamagePlayerHeroesModifier (e);
		}

		/// <summary>
		/// Spawn and healing totals only accumulate. No notification goes out.
		/// </summary>
		private void ModifySpawnTroopsRatioPlayerValue (float val) {
			SpawnTroopsRatioPlayerModifierValue += val;
		}
		
		private void ModifyHealingTroopsPlayerValue (float val) {
			HealingTroopsPlayerModifierValue += val;
		}
		
		private void ModifyHealingTroopsPlayerHeroesValue (float val) {
			HealingTroopsPlayerHeroesModifierValue += val;
		}
		
		/// <summary>
		/// Nothing is stored for recovery. The value is only broadcast, as both the change and the
		/// total.
		/// </summary>
		private void ModifyRecoverAllPlayerTroops (float val) {
			BehaviourModifierEventArgs<float> e = new BehaviourModifierEventArgs<float> (val, val);
			NotifyRecoverAllPlayerTroopsModifier (e);
		}

		/// <summary>
		/// Assigns rather than adds, so the latest zone powerup replaces the previous zone array
		/// for this side.
		/// </summary>
		private void ModifyLifeZoneAllPlayer (float[] vals) {
			LifePlayerZoneModifierValues = vals;
		}

		/// <summary>
		/// In this class it is reached only from a meteor cast by the enemy side, because the
		/// Contrary router flips the caster flag.
		/// </summary>
		private void ModifyLifeZoneInstantAllPlayer (float[] vals) {
			BehaviourModifierEventArgs<float[]> e = new BehaviourModifierEventArgs<float[]> (vals, vals);
			NotifyLifeZoneInstantAllPlayer (e);
		}

		// ENEMY 

		private void ModifySpeedEnemyUnitsValues (float[] vals) {
			// The enemy loop mirrors the player one, with the same three-slot bounds.
			for (int i = 0; i < vals.Length; i++) {
				SpeedEnemyUnitsModifierValues[i] += vals[i];
			}
			BehaviourModifierEventArgs<float[]> e = new BehaviourModifierEventArgs<float[]> (vals, SpeedEnemyUnitsModifierValues);
			NotifySpeedEnemyModifier (e);
		}

		private void ModifyLifeEnemyUnitsValues (float[] vals) {
			for (int i = 0; i < vals.Length; i++) {
				LifeEnemyUnitsModifierValues[i] += vals[i];
			}
			BehaviourModifierEventArgs<float[]> e = new BehaviourModifierEventArgs<float[]> (vals, LifeEnemyUnitsModifierValues);
			NotifyLifeEnemyModifier (e);
		}
		
		private void ModifyDamageEnemyUnitsValues (float[] vals) {
			for (int i = 0; i < vals.Length; i++) {
				DamageEnemyUnitsModifierValues[i] += vals[i];
			}
			BehaviourModifierEventArgs<float[]> e = new BehaviourModifierEventArgs<float[]> (vals, DamageEnemyUnitsModifierValues);
			NotifyDamageEnemyModifier (e);
		}
		
		/// <summary>
		/// The enemy hero totals follow the same add-then-notify pattern as the player ones.
		/// </summary>
		private void ModifySpeedEnemyHeroesValues (float val) {
			SpeedEnemyHeroesModifierValue += val;
			BehaviourModifierEventArgs<float> e = new BehaviourModifierEventArgs<float> (val, SpeedEnemyHeroesModifierValue);
			NotifySpeedEnemyHeroesModifier (e);
		}

		private void ModifyLifeEnemyHeroesValues (float val) {
			LifeEnemyHeroesModifierValue += val;
			BehaviourModifierEventArgs<float> e = new BehaviourModifierEventArgs<float> (val, LifeEnemyHeroesModifierValue);
			NotifyLifeEnemyHeroesModifier (e);
		}
		
		private void ModifyDamageEnemyHeroesValues (float val) {
			DamageEnemyHeroesModifierValue += val;
			BehaviourModifierEventArgs<float> e = new BehaviourModifierEventArgs<float> (val, DamageEnemyHeroesModifierValue);
			NotifyDamageEnemyHeroesModifier (e);
		}
		
		private void ModifySpawnTroopsRatioEnemyValue (float val) {
			SpawnTroopsRatioEnemyModifierValue += val;
		}
		
		private void ModifyHealingTroopsEnemyValue (float val) {
			HealingTroopsEnemyModifierValue += val;
		}
		
		private void ModifyHealingTroopsEnemyHeroesValue (float val) {
			HealingTroopsEnemyHeroesModifierValue += val;
		}
		
		/// <summary>
		/// Reached for a resurrection cast on the enemy side. The value is broadcast without being
		/// stored.
		/// </summary>
		private void ModifyRecoverAllEnemyTroops (float val) {
			BehaviourModifierEventArgs<float> e = new BehaviourModifierEventArgs<float> (val, val);
			NotifyRecoverAllEnemyTroopsModifier (e);
		}

		/// <summary>
		/// Set by a poison powerup cast by the player. The array replaces the enemy's previous zone
		/// values.
		/// </summary>
		private void ModifyLifeZoneAllEnemy (float[] vals) {
			LifeEnemyZoneModifierValues = vals;
		}
		
		/// <summary>
		/// In this class it is reached only from a meteor cast by the player, after the cast delay.
		/// </summary>
		private void ModifyLifeZoneInstantAllEnemy (float[] vals) {
			BehaviourModifierEventArgs<float[]> e = new BehaviourModifierEventArgs<float[]> (vals, vals);
			NotifyLifeZoneInstantAllEnemy (e);
		}

        /// <summary>
        /// Economy modifiers have no enemy totals: when isPlayer is false, the call does nothing.
        /// </summary>
        private void ModifyOfflineProductionValue(float val, bool isPlayer)
        {
            if (isPlayer)
            {
                OfflineProductionModifierValue += val;
            }
        }

        private void ModifyActiveProductionValue(float val, bool isPlayer)
        {
            if (isPlayer)
            {
                ActiveProductionModifierValue += val;
            }
        }

        /// <summary>
        /// Adds on top of the baseline of 1 set by ResetPassiveModifiers, unlike the other economy
        /// totals, which start from 0.
        /// </summary>
        private void ModifyPassiveProductionValue(float val, bool isPlayer)
        {
            if (isPlayer)
            {
                PassiveProductionModifierValue += val;
            }
        }

        private void ModifyRewardProductionValue(float val, bool isPlayer)
        {
            if (isPlayer)
            {
                RewardProductionModifierValue += val;
            }
        }
        private void ModifyRewardCriticC2ProductionValue(float val, bool isPlayer)
        {
            if (isPlayer)
            {
                RewardCriticC2ProductionModifierValue += val;
            }
        }
        private void ModifyRewardCriticAppleProductionValue(float val, bool isPlayer)
        {
            if (isPlayer)
            {
                RewardCriticApplesProductionModifierValue += val;
            }
        }
        /// <summary>
        /// Gem bounties accumulate into the HC critic total.
        /// </summary>
        private void ModifyRewardCriticGemsProductionValue(float val, bool isPlayer)
        {
            if (isPlayer)
            {
                RewardCriticHCProductionModifierValue += val;
            }
        }

        private void ModifyComboProductionValue(float val, bool isPlayer)
        {
            if (isPlayer)
            {
                ComboProductionModifierValue += val;
            }
        }

        private void ModifyComboTimeValue(float val, bool isPlayer)
        {
            if (isPlayer)
            {
                ComboTimeModifierValue += val;
            }
        }

        private void ModifySpeedTimeRecoveryLifeHeroesValue(float val, bool isPlayer)
        {
            if (isPlayer)
            {
                SpeedTimeRecoveryLifeHeroesModifierValue += val;
            }
        }

        private void ModifySpeedTimeReviveHeroesValue(float val, bool isPlayer)
        {
            if (isPlayer)
            {
                SpeedTimeReviveHeroesModifierValue += val;
            }
        }

        /// <summary>
        /// Discounts accumulate, so two casts of 0.1 leave the prices total at 0.2 after a reset.
        /// </summary>
        private void ModifyPricesValue(float val, bool isPlayer)
        {
            if (isPlayer)
            {
                PricesModifierValue += val;
            }
        }

        private void ModifyIdunAppleByTime(float val, bool isPlayer)
        {
            if (isPlayer)
            {
                IdunAppleByTimeModifierValue += val;
            }
        }

        /// <summary>
        /// Meta modifiers take no side flag and always add to their single stored total.
        /// </summary>
        private void ModifyXpMatchCardModifierValue(float val)
        {
            _xpMatchCardModifierValue += val;
        }

        private void ModifyXpMatchClassModifierValue(float val)
        {
            _xpMatchClassModifierValue += val;
        }

        private void ModifyXpMatchHeroModifierValue(float val)
        {
            _xpMatchHeroModifierValue += val;
        }

        private void ModifyXpMatchLevelModifierValue(float val)
        {
            _xpMatchLevelModifierValue += val;
        }

        private void ModifyXpPerVideoModifierValue(float val)
        {
            _xpPerVideoModifierValue += val;
        }

        private void ModifyResC2PassiveModifierValue(float val)
        {
            _resC2PassiveModifierValue += val;
        }

        private void ModifyResMinigameRewardModifierValue(float val)
        {
            _resMinigameRewardModifierValue += val;
        }

        private void ModifyResOfflineTimeModifierValue(float val)
        {
            _resOfflineTimeModifierValue += val;
        }

        private void ModifyResPrestigeModifierValue(float val)
        {
            _resPrestigeModifierValue += val;
        }

        private void ModifyResRewardHCModifierValue(float val)
        {
            _resRewardHCModifierValue += val;
        }

        private void ModifyResVideoCurrencyModifierValue(float val)
        {
            _resVideoCurrencyModifierValue += val;
        }

        /// <summary>
        /// Meta combat totals have no event, so their values are read through the read-only
        /// properties.
        /// </summary>
        private void ModifyCombatHeroAttackRadiusModifierValue(float val)
        {
            _combatHeroAttackRadiusModifierValue += val;
        }
        private void ModifyCombatAllyHeroDamageByEnemyUnitsModifierValue(float val)
        {
            _combatAllyHeroDamageByEnemyUnitsModifierValue += val;
        }
        private void ModifyCombatAllyUnitsDamageToEnemyHeroModifierValue(float val)
        {
            _combatAllyUnitsDamageToEnemyHeroModifierValue += val;
        }
        private void ModifyCombatQTEDamageModifierValue(float val)
        {
            _combatQTEDamageModifierValue += val;
        }
#endregion

        /// <summary>
        /// Waits castTime seconds of scaled game time through WaitForSeconds, then passes the
        /// prepared values and the caster flag to the callback. vals is built before the wait, so
        /// the effect uses the position and values taken when the powerup was run.
        /// </summary>
        private IEnumerator StartPowerUpCastTime(float []vals, bool isPlayer, float castTime, Action<float[], bool> modifyCallback)
        {
            yield return new WaitForSeconds(castTime);
            modifyCallback(vals, isPlayer);
        }

        #region Notifiers

        /// <summary>
        /// Each notifier checks for attached handlers first, because invoking an event with none
        /// attached would throw a NullReferenceException. Handlers run synchronously inside the
        /// Modify call that raised them.
        /// </summary>
        private void NotifySpeedPlayerModifier (BehaviourModifierEventArgs<float[]> e) {
			if (this.OnSpeedPlayerModifier != null) {
				this.OnSpeedPlayerModifier (this, e);
			}
		}
	
		private void NotifyLifePlayerModifier (BehaviourModifierEventArgs<float[]> e) {
			if (this.OnLifePlayerModifier != null) {
				this.OnLifePlayerModifier (this, e);
			}
		}
		
		private void NotifyDamagePlayerModifier (BehaviourModifierEventArgs<float[]> e) {
			if (this.OnDamagePlayerModifier != null) {
				this.OnDamagePlayerModifier (this, e);
			}
		}
		
		private void NotifySpeedEnemyModifier (BehaviourModifierEventArgs<float[]> e) {
			if (this.OnSpeedEnemyModifier != null) {
				this.OnSpeedEnemyModifier (this, e);
			}
		}
		
		private void NotifyLifeEnemyModifier (BehaviourModifierEventArgs<float[]> e) {
			if (this.OnLifeEnemyModifier != null) {
				this.OnLifeEnemyModifier (this, e);
			}
		}
		
		private void NotifyDamageEnemyModifier (BehaviourModifierEventArgs<float[]> e) {
			if (this.OnDamageEnemyModifier != null) {
				this.OnDamageEnemyModifier (this, e);
			}
		}
		
		private void NotifySpeedPlayerHeroesModifier (BehaviourModifierEventArgs<float> e) {
			if (this.OnSpeedPlayerHeroesModifier != null) {
				this.OnSpeedPlayerHeroesModifier (this, e);
			}
		}
		
		private void NotifyLifePlayerHeroesModifier (BehaviourModifierEventArgs<float> e) {
			if (this.OnLifePlayerHeroesModifier != null) {
				this.OnLifePlayerHeroesModifier (this, e);
			}
		}
		
		private void NotifyDamagePlayerHeroesModifier (BehaviourModifierEventArgs<float> e) {
			if (this.OnDamagePlayerHeroesModifier != null) {
				this.OnDamagePlayerHeroesModifier (this, e);
			}
		}
		
		private void NotifySpeedEnemyHeroesModifier (BehaviourModifierEventArgs<float> e) {
			if (this.OnSpeedEnemyHeroesModifier != null) {
				this.OnSpeedEnemyHeroesModifier (this, e);
			}
		}
		
		private void NotifyLifeEnemyHeroesModifier (BehaviourModifierEventArgs<float> e) {
			if (this.OnLifeEnemyHeroesModifier != null) {
				this.OnLifeEnemyHeroesModifier (this, e);
			}
		}
		
		private void NotifyDamageEnemyHeroesModifier (BehaviourModifierEventArgs<float> e) {
			if (this.OnDamageEnemyHeroesModifier != null) {
				this.OnDamageEnemyHeroesModifier (this, e);
			}
		}

		private void NotifyRecoverAllPlayerTroopsModifier (BehaviourModifierEventArgs<float> e) {
			if (this.OnRecoverAllPlayerTroopsModifier != null) {
				this.OnRecoverAllPlayerTroopsModifier (this, e);
			}
		}
		
		private void NotifyRecoverAllEnemyTroopsModifier (BehaviourModifierEventArgs<float> e) {
			if (this.OnRecoverAllEnemyTroopsModifier != null) {
				this.OnRecoverAllEnemyTroopsModifier (this, e);
			}
		}

		private void NotifyLifeZoneInstantAllPlayer (BehaviourModifierEventArgs<float[]> e) {
			if (this.OnLifeZoneInstantAllPlayer != null) {
				this.OnLifeZoneInstantAllPlayer (this, e);
			}
		}
		
		private void NotifyLifeZoneInstantAllEnemy (BehaviourModifierEventArgs<float[]> e) {
			if (this.OnLifeZoneInstantAllEnemy != null) {
				this.OnLifeZoneInstantAllEnemy (this, e);
			}
		}
    }
    #endregion
    #endregion
}
