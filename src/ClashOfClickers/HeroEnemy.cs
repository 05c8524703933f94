/*
 * Drives an opposing hero in battle. It mirrors the player hero, but its stats come from the
 * current stage's documents and the enemy deck rather than from user data. Init builds its hit
 * points, speed and damage, applies the enemy-side modifier values, then aims it at a random
 * ally-base point through a random midfield point. The overrides swap every side query, so its
 * opponents and targets are on the ally half. Per-step healing and zone effects run in
 * UpdateParameters, and event handlers registered in AddListeners respond to ally deaths and
 * instant life changes.
 */
namespace ClashOfClickers {
    using ClashOfClickers.Documents;
    using ClashOfClickers.Event;
    using ClashOfClickers.Managers;
    using ClashOfClickers.Pooling;
    using TaldeNor.DesignPatterns;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public sealed class HeroEnemy : Hero {

        /// <summary>
        /// Hit points before modifiers. Passive, zone and instant heals are all fractions of this
        /// value.
        /// </summary>
        private float _initialHP;

        /// <summary>
        /// Damage and speed before modifiers, kept beside the modified fields that Init assigns.
        /// </summary>
        private float _initialDamage;
        private float _initialUnitSpeed;

        #region Optimization

        /// <summary>
        /// Scratch vector reused by both zone calculations for this hero's offset from the zone
        /// center.
        /// </summary>
        private Vector2 auxVector2 = new Vector2(0f, 0f);

        #endregion Optimization

        #region Public Methods

        public HeroEnemy() {
        }

        /// <summary>
        /// Exposes the hero id that the base class holds.
        /// </summary>
        public int GetHeroId() {
            return _heroId;
        }

        /// <summary>
        /// Tints the sprite with the enemy damage color and spawns the hero-damage FX only for the
        /// hero-damage duration.
        /// </summary>
        public override void EnableDamageAnimation(float duration) {
            _spriteControl.EnableDamageGlow(Singleton<BattleData>.Instance.EnemyDamageColor, duration);

            // This is an exact float comparison, so any other duration value gives only the glow.
            if (duration == Singleton<BattleData>.Instance.DamageFromHeroGlowSeconds) {
                _GameBattleManagerInstance.FXBattleSpawnManager.SpawnHeroDamageAllyFX(transform);
            }
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void AddListeners() {
            base.AddListeners();

            // Unsubscribing before subscribing keeps each handler registered at most once, even if
            // AddListeners runs repeatedly.
            _GameBattleManagerInstance.OnDeadAlly -= OnDeadAllyHandler;
            _GameBattleManagerInstance.OnDeadAlly += OnDeadAllyHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnSpeedEnemyHeroesModifier -= OnSpeedEnemyHeroesModifierHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnSpeedEnemyHeroesModifier += OnSpeedEnemyHeroesModifierHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnLifeEnemyHeroesModifier -= OnLifeHeroEnemyModifierHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnLifeEnemyHeroesModifier += OnLifeHeroEnemyModifierHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnDamageEnemyHeroesModifier -= OnDamageEnemyHeroesModifierHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnDamageEnemyHeroesModifier += OnDamageEnemyHeroesModifierHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnLifeZoneInstantAllEnemy -= OnLifeZoneInstantAllEnemyHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnLifeZoneInstantAllEnemy += OnLifeZoneInstantAllEnemyHandler;
        }

        protected override void RemoveListeners() {
            base.RemoveListeners();

            // When the battle manager reference is missing, none of the subscriptions are removed,
            // including the modifier ones.
            if (_GameBattleManagerInstance != null) {
                _GameBattleManagerInstance.OnDeadAlly -= OnDeadAllyHandler;
                Singleton<BehaviourModifiersManager>.Instance.OnSpeedEnemyHeroesModifier -= OnSpeedEnemyHeroesModifierHandler;
                Singleton<BehaviourModifiersManager>.Instance.OnLifeEnemyHeroesModifier -= OnLifeHeroEnemyModifierHandler;
                Singleton<BehaviourModifiersManager>.Instance.OnDamageEnemyHeroesModifier -= OnDamageEnemyHeroesModifierHandler;
                Singleton<BehaviourModifiersManager>.Instance.OnLifeZoneInstantAllEnemy -= OnLifeZoneInstantAllEnemyHandler;
            }
        }

        /// <summary>
        /// Uses the stage, not the user's unit level, for both the stage document and the unit
        /// stats. The tier lookups also use the stage document's Level.
        /// </summary>
        protected override void Init() {
            base.Init();
            DocEnemyHeroes docStage = Singleton<EconomyManager>.Instance.GetDocEnemyHeroes(Singleton<UserManager>.Instance.Stage);
            DocUnitStats docUnit = Singleton<EconomyManager>.Instance.GetWarriorStats(Singleton<UserManager>.Instance.Stage, typeof(WarriorEnemy));
            int unitLevel = docStage.Level;

            // Rank defaults to 0 when this hero is not found in the enemy deck. Otherwise the deck
            // entry is cast to HeroDeckEnemy to read its rank.
            HeroDeck heroDeck = Singleton<HeroesManager>.Instance.GetHeroInDeck(Singleton<HeroesManager>.Instance.DeckEnemyHeroes, HeroId);

            int rank = 0;

            if (heroDeck != null) {
                rank = ((HeroDeckEnemy)heroDeck).Rank;
            }

            // Example: docUnit.Hp 80 and tier Health 2.5 give _initialHP 200. An enemy life
            // modifier of 0.25 makes the starting _hp 250.
            _initialHP = docUnit.Hp * Singleton<EconomyManager>.Instance.GetDocTierHeroes(rank, HeroType, unitLevel).Health;
            _hp = _initialHP * (1f + Singleton<BehaviourModifiersManager>.Instance.LifeEnemyHeroesModifierValue);

            _initialUnitSpeed = EconomyManager.GlobalParameters.HeroMovementSpeed;
            _unitSpeed = _initialUnitSpeed * (1f + Singleton<BehaviourModifiersManager>.Instance.SpeedEnemyHeroesModifierValue);
            _initialDamage = docUnit.Damage * Singleton<EconomyManager>.Instance.GetDocTierHeroes(rank, HeroType, unitLevel).Damage;
            // Modifiers add to 1. For example, a damage modifier of -0.1 lowers a base damage of
            // 40 to 36.
            _damage = _initialDamage * (1f + Singleton<BehaviourModifiersManager>.Instance.DamageEnemyHeroesModifierValue);
            _damageModifier = EconomyManager.GlobalParameters.DamageModifier;
            _defenseModifier = EconomyManager.GlobalParameters.DefenseModifier;

            // Equal to _initialHP because the same factors are used. The life modifier handler
            // clamps against it.
            _maxHp = docUnit.Hp * Singleton<EconomyManager>.Instance.GetDocTierHeroes(rank, HeroType, unitLevel).Health;
            _state = WarriorState.Walking;
            _damageT = 0f;
            _myTransform = transform;
            // Targets a random ally-base point after first passing a random midfield point,
            // because _reachedMidPos starts false.
            _targetBasePos = _GameBattleManagerInstance.GetAllyBaseRandom;
            _targetMidPos = _GameBattleManagerInstance.GetMidRandomPos;
            _reachedMidPos = false;
            _initialized = true;
        }

        /// <summary>
        /// Defence here means the enemy half and base, and offence means the ally half and base,
        /// the reverse of the player hero.
        /// </summary>
        protected override bool IsDefenseArea(Vector3 pos) {
            return _GameBattleManagerInstance.IsEnemyArea(pos);
        }

        protected override bool IsOffensiveArea(Vector3 pos) {
            return _GameBattleManagerInstance.IsAllyArea(pos);
        }

        protected override Vector3 GetDefenseBase() {
            return _GameBattleManagerInstance.EnemyBasePos;
        }

        protected override Vector3 GetOffensiveBase() {
            return _GameBattleManagerInstance.AllyBasePos;
        }

        /// <summary>
        /// The ally lists from the battle manager are the pool this hero chooses targets from.
        /// </summary>
        protected override List<Fighter> GetAllWarriorOpponentSpawned() {
            return _GameBattleManagerInstance.WarriorAlliesSpawned;
        }

        protected override List<Fighter> GetAllHeroOpponentSpawned() {
            return _GameBattleManagerInstance.HeroAlliesSpawned;
        }

        /// <summary>
        /// The death glow receives NotifyDeadEnemy and this hero, so the battle manager is informed
        /// through the sprite control.
        /// </summary>
        protected override void Dead() {
            base.Dead();

            _spriteControl.EnableDeathGlow(_GameBattleManagerInstance.NotifyDeadEnemy, this);
        }

        /// <summary>
        /// In non-normal modes this does nothing, so the battle is not ended from the enemy side.
        /// In normal mode it calls EndGame(false).
        /// </summary>
        protected override void EndedBattle() {
            if (_GameBattleManagerInstance.IsModeNormal()) {
                _GameBattleManagerInstance.EndGame(false);
            }
        }

        /// <summary>
        /// Passive healing per fixed step. For example, a value of 0.1 with fixedDeltaTime 0.02 and
        /// _initialHP 500 adds 1 HP per step.
        /// </summary>
        protected override void UpdateParameters() {
            _hp += Singleton<BehaviourModifiersManager>.Instance.HealingTroopsEnemyHeroesModifierValue * Time.fixedDeltaTime * _initialHP;

            // Element 4 must be positive for the zone to act. It also serves as the falloff
            // distance in the division below.
            if (Singleton<BehaviourModifiersManager>.Instance.LifeEnemyZoneModifierValues[4] > 0f) {
                auxVector2.x = _myTransform.position.x - Singleton<BehaviourModifiersManager>.Instance.LifeEnemyZoneModifierValues[5];
                auxVector2.y = _myTransform.position.y - Singleton<BehaviourModifiersManager>.Instance.LifeEnemyZoneModifierValues[6];

                // Because Mathf.Lerp clamps, the factor runs from 1 at the point (element 5,
                // element 6) down to 0 at distance element 4 and beyond. For example, a distance
                // of 3 with element 4 at 6 gives 0.5.
                float valueFactor = Mathf.Lerp(1f, 0f, auxVector2.magnitude / Singleton<BehaviourModifiersManager>.Instance.LifeEnemyZoneModifierValues[4]);

                _hp += valueFactor * Singleton<BehaviourModifiersManager>.Instance.LifeEnemyZoneModifierValues[3] * Time.fixedDeltaTime * _initialHP;

                // The enemy skull FX is shown only while the factor is non-zero.
                if (!Mathf.Approximately(valueFactor, 0f)) {
                    OnPondEnter(PoolObjType.SkullsEnemyFX);
                }
                else {
                    OnPondExit();
                }
            }
            else {
                OnPondExit();
            }
        }

        /// <summary>
        /// Only attackers of exactly type WarriorAlly get the modifier. Every other attacker gives
        /// a factor of 1.
        /// </summary>
        protected override float GetModifyDamageFactor(Fighter attacker) {
            if (attacker.GetType() == typeof(WarriorAlly)) {
                return 1f + Singleton<BehaviourModifiersManager>.Instance.CombatAllyUnitsDamageToEnemyHeroModifierValue;
            }

            return 1f;
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Any ally death ends the current attack when an attacker is aimed, whoever died. The dead
        /// fighter is also removed from the attackers list if present.
        /// </summary>
        private void OnDeadAllyHandler(Fighter sender, EventArgs e) {
            if (_attackerAimed != null) {
                EndAttack();
            }

            if (_attackers.Contains(sender)) {
                RemoveAttacker(sender);
            }
        }

        private void OnSpeedEnemyHeroesModifierHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float> e) {
        }

        private void OnLifeEnemyHeroesModifierHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float> e) {
        }

        private void OnDamageEnemyHeroesModifierHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float> e) {
        }

        /// <summary>
        /// Adds a fraction of _maxHp and clamps the result between 0 and _maxHp. For example, with
        /// _maxHp 200, _hp 50 and a delta of -0.5, the result of -50 is clamped to 0.
        /// </summary>
        private void OnLifeHeroEnemyModifierHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float> e) {
            _hp = Mathf.Clamp(_hp + _maxHp * e.DeltaValues, 0f, _maxHp);
        }

        /// <summary>
        /// An immediate zone heal with the same distance falloff as UpdateParameters. It is not
        /// scaled by the step time, so element 3 is applied in full as a fraction of _initialHP.
        /// </summary>
        private void OnLifeZoneInstantAllEnemyHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float[]> e) {
            auxVector2.x = _myTransform.position.x - e.FinalValues[5];
            auxVector2.y = _myTransform.position.y - e.FinalValues[6];

            _hp += Mathf.Lerp(1f, 0f, auxVector2.magnitude / e.FinalValues[4]) * e.FinalValues[3] * _initialHP;
        }

        /// <summary>
        /// Reports this enemy's death straight to the battle manager.
        /// </summary>
        private void OnDeadAnimationEnd(SpriteControl sender, EventArgs e) {
            _GameBattleManagerInstance.NotifyDeadEnemy(this);
        }

        #endregion Private Methods
    }
}
