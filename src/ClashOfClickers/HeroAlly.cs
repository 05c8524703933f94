/*
 * Drives a player-side hero in battle. Init derives its hit points, speed and damage from economy
 * documents, the user's saved hero data and the current modifier values, then sets it walking
 * toward a random enemy-base point by way of a random midfield point. The overrides point the
 * shared Hero logic at the ally side, so opponents, bases and areas are taken from the enemy half
 * of the battle manager. Each fixed step, UpdateParameters applies passive healing and any active
 * healing zone. Handlers subscribed in AddListeners react to enemy deaths and instant life
 * changes, and RemoveListeners drops the same subscriptions.
 */
namespace ClashOfClickers {
    using ClashOfClickers.Documents;
    using static ClashOfClickers.Documents.User;
    using ClashOfClickers.Event;
    using ClashOfClickers.Managers;
    using ClashOfClickers.Pooling;
    using TaldeNor.DesignPatterns;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public sealed class HeroAlly : Hero {

        /// <summary>
        /// Hit points before modifiers. Both healing paths scale by this value rather than by
        /// _maxHp, so heals are proportional to the unmodified base.
        /// </summary>
        private float _initialHP;
        /// <summary>
        /// Speed and damage before modifiers, kept beside the modified _unitSpeed and _damage that
        /// Init sets.
        /// </summary>
        private float _initialUnitSpeed;
        private float _initialDamage;
        /// <summary>
        /// The user's saved data for this hero, looked up by _heroId in Init; it supplies the type,
        /// rank, level and an extra Hp multiplier.
        /// </summary>
        private HeroData _heroData;

        #region Optimization

        /// <summary>
        /// Scratch vector reused by both zone calculations to hold this hero's offset from the zone
        /// center.
        /// </summary>
        private Vector2 auxVector2 = new Vector2(0f, 0f);

        #endregion Optimization

        #region Public Methods

        public HeroAlly() {
        }

        /// <summary>
        /// Tints the sprite with the ally damage color for the given time. The FX is spawned only
        /// when the duration marks damage from a hero.
        /// </summary>
        public override void EnableDamageAnimation(float duration) {
            _spriteControl.EnableDamageGlow(Singleton<BattleData>.Instance.AllyDamageColor, duration);

            // Exact float equality, so a caller must pass precisely BattleData's
            // DamageFromHeroGlowSeconds for the hero-damage FX to appear.
            if (duration == Singleton<BattleData>.Instance.DamageFromHeroGlowSeconds) {
                _GameBattleManagerInstance.FXBattleSpawnManager.SpawnHeroDamageEnemyFX(transform);
            }
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void AddListeners() {
            base.AddListeners();

            // Each event is unsubscribed before it is subscribed, so calling AddListeners again
            // leaves only one subscription per handler instead of firing it twice.
            _GameBattleManagerInstance.OnDeadEnemy -= OnDeadEnemyHandler;
            _GameBattleManagerInstance.OnDeadEnemy += OnDeadEnemyHandler;

            Singleton<BehaviourModifiersManager>.Instance.OnSpeedPlayerHeroesModifier -= OnSpeedPlayerHeroesModifierHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnSpeedPlayerHeroesModifier += OnSpeedPlayerHeroesModifierHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnLifePlayerHeroesModifier -= OnLifeHeroAllyModifierHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnLifePlayerHeroesModifier += OnLifeHeroAllyModifierHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnDamagePlayerHeroesModifier -= OnDamagePlayerHeroesModifierHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnDamagePlayerHeroesModifier += OnDamagePlayerHeroesModifierHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnLifeZoneInstantAllPlayer -= OnLifeZoneInstantAllPlayerHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnLifeZoneInstantAllPlayer += OnLifeZoneInstantAllPlayerHandler;
        }

        protected override void RemoveListeners() {
            base.RemoveListeners();

            // Skipped entirely when the battle manager reference is gone, so the modifier events
            // are also left untouched in that case.
            if (_GameBattleManagerInstance != null) {
                _GameBattleManagerInstance.OnDeadEnemy -= OnDeadEnemyHandler;
                Singleton<BehaviourModifiersManager>.Instance.OnSpeedPlayerHeroesModifier -= OnSpeedPlayerHeroesModifierHandler;
                Singleton<BehaviourModifiersManager>.Instance.OnLifePlayerHeroesModifier -= OnLifeHeroAllyModifierHandler;
                Singleton<BehaviourModifiersManager>.Instance.OnDamagePlayerHeroesModifier -= OnDamagePlayerHeroesModifierHandler;
                Singleton<BehaviourModifiersManager>.Instance.OnLifeZoneInstantAllPlayer -= OnLifeZoneInstantAllPlayerHandler;
            }
        }

        /// <summary>
        /// Must run after base.Init, because _heroId and HeroType are used to fetch the hero's data
        /// and tier documents.
        /// </summary>
        protected override void Init() {
            base.Init();

            _heroData = Singleton<UserManager>.Instance.GetAllyHeroDataById(_heroId);

            DocHero docHero = Singleton<EconomyManager>.Instance.GetHeroes((int)_heroData.Type);
            DocUnitStats docUnit = Singleton<EconomyManager>.Instance.GetWarriorStats(Singleton<UserManager>.Instance.UnitLevel, typeof(WarriorAlly));

            if (_heroData != null) {
                // Example: docUnit.Hp 100, tier Health 2 and _heroData.Hp 1.5 give _initialHP 300.
                // A life modifier of 0.1 then makes the starting _hp 330.
                _initialHP = docUnit.Hp * Singleton<EconomyManager>.Instance.GetDocTierHeroes(_heroData.Rank, HeroType, _heroData.Level).Health * _heroData.Hp;
                _hp = _initialHP * (1f + Singleton<BehaviourModifiersManager>.Instance.LifePlayerHeroesModifierValue);
            }

            _initialUnitSpeed = EconomyManager.GlobalParameters.HeroMovementSpeed;
            // The speed and damage modifiers are fractions added to 1. For example, 0.2 turns a
            // base speed of 5 into 6.
            _unitSpeed = _initialUnitSpeed * (1f + Singleton<BehaviourModifiersManager>.Instance.SpeedPlayerHeroesModifierValue);
            _initialDamage = docUnit.Damage * Singleton<EconomyManager>.Instance.GetDocTierHeroes(_heroData.Rank, docHero.Id, _heroData.Level).Damage;
            _damage = _initialDamage * (1f + Singleton<BehaviourModifiersManager>.Instance.DamagePlayerHeroesModifierValue);
            _damageModifier = EconomyManager.GlobalParameters.DamageModifier;
            _defenseModifier = EconomyManager.GlobalParameters.DefenseModifier;

            // Built from only the unit Hp and the tier Health factor. The life modifier handler
            // clamps _hp to this value.
            _maxHp = docUnit.Hp * Singleton<EconomyManager>.Instance.GetDocTierHeroes(_heroData.Rank, docHero.Id, _heroData.Level).Health;
            _state = WarriorState.Walking;
            _damageT = 0f;
            _myTransform = transform;
            // Each hero picks its own random enemy-base target and midfield waypoint, and
            // _reachedMidPos starts false so it heads for the midfield point first.
            _targetBasePos = _GameBattleManagerInstance.GetEnemyBaseRandom;
            _targetMidPos = _GameBattleManagerInstance.GetMidRandomPos;
            _reachedMidPos = false;
            _initialized = true;

            // The life bar shows this hero's position in the player's deck.
            _lifeBar.UpdateNumber(Singleton<HeroesManager>.Instance.GetIndInDeck(Singleton<HeroesManager>.Instance.DeckPlayerHeroes, _heroId));
        }

        /// <summary>
        /// The area and base overrides map the generic defence and offence terms onto the ally
        /// side: defence is the ally half and base, offence is the enemy half and base.
        /// </summary>
        protected override bool IsDefenseArea(Vector3 pos) {
            return _GameBattleManagerInstance.IsAllyArea(pos);
        }

        protected override bool IsOffensiveArea(Vector3 pos) {
            return _GameBattleManagerInstance.IsEnemyArea(pos);
        }

        protected override Vector3 GetDefenseBase() {
            return _GameBattleManagerInstance.AllyBasePos;
        }

        protected override Vector3 GetOffensiveBase() {
            return _GameBattleManagerInstance.EnemyBasePos;
        }

        /// <summary>
        /// Hands the battle manager's live enemy lists to the base class as this hero's possible
        /// targets.
        /// </summary>
        protected override List<Fighter> GetAllWarriorOpponentSpawned() {
            return _GameBattleManagerInstance.WarriorEnemiesSpawned;
        }

        protected override List<Fighter> GetAllHeroOpponentSpawned() {
            return _GameBattleManagerInstance.HeroEnemiesSpawned;
        }

        /// <summary>
        /// After the base death handling, the death glow receives NotifyDeadAlly and this hero, so
        /// the battle manager is told through the sprite control.
        /// </summary>
        protected override void Dead() {
            base.Dead();

            _spriteControl.EnableDeathGlow(_GameBattleManagerInstance.NotifyDeadAlly, this);
        }

        /// <summary>
        /// For the ally side, the battle ends with EndGame(true).
        /// </summary>
        protected override void EndedBattle() {
            _GameBattleManagerInstance.EndGame(true);
        }

        /// <summary>
        /// Runs once per fixed step. For example, a healing value of 0.05 with fixedDeltaTime 0.02
        /// and _initialHP 1000 adds 1 HP per step, which is 5% of the initial HP per second.
        /// </summary>
        protected override void UpdateParameters() {
            _hp += Singleton<BehaviourModifiersManager>.Instance.HealingTroopsPlayerHeroesModifierValue * Time.fixedDeltaTime * _initialHP;

            // The zone counts as active only while element 4 is positive. Element 4 is also the
            // divisor below, so this check rules out dividing by zero.
            if (Singleton<BehaviourModifiersManager>.Instance.LifePlayerZoneModifierValues[4] > 0f) {
                auxVector2.x = _myTransform.position.x - Singleton<BehaviourModifiersManager>.Instance.LifePlayerZoneModifierValues[5];
                auxVector2.y = _myTransform.position.y - Singleton<BehaviourModifiersManager>.Instance.LifePlayerZoneModifierValues[6];

                // Mathf.Lerp clamps its t to the 0–1 range, so the factor is 1 at the point
                // (element 5, element 6), falls linearly with distance, and stays 0 from a
                // distance of element 4 onward. For example, with element 4 at 4 and a distance of
                // 1, the factor is 0.75.
                float valueFactor = Mathf.Lerp(1f, 0f, auxVector2.magnitude / Singleton<BehaviourModifiersManager>.Instance.LifePlayerZoneModifierValues[4]);

                _hp += valueFactor * Singleton<BehaviourModifiersManager>.Instance.LifePlayerZoneModifierValues[3] * Time.fixedDeltaTime * _initialHP;

                // The skull FX is shown while any zone effect reaches this hero and removed once
                // it does not.
                if (!Mathf.Approximately(valueFactor, 0f)) {
                    OnPondEnter(PoolObjType.SkullsAllyFX);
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
        /// The type check is exact, so only attackers whose runtime type is WarriorEnemy, not
        /// subclasses, get the extra factor.
        /// </summary>
        protected override float GetModifyDamageFactor(Fighter attacker) {
            if (attacker.GetType() == typeof(WarriorEnemy)) {
                return 1f + Singleton<BehaviourModifiersManager>.Instance.CombatAllyHeroDamageByEnemyUnitsModifierValue;
            }

            return 1f;
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Any enemy death ends this hero's current attack if it has an aimed attacker, even when
        /// that target is still alive. The dead fighter is also dropped from the attackers list.
        /// </summary>
        private void OnDeadEnemyHandler(Fighter sender, EventArgs e) {
            if (_attackerAimed != null) {
                EndAttack();
            }

            if (_attackers.Contains(sender)) {
                RemoveAttacker(sender);
            }
        }

        private void OnSpeedPlayerHeroesModifierHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float> e) {
        }

        private void OnLifePlayerHeroesModifierHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float> e) {
        }

        private void OnDamagePlayerHeroesModifierHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float> e) {
        }

        /// <summary>
        /// The change is a fraction of _maxHp, and the result is clamped to the range 0 to _maxHp.
        /// For example, with _maxHp 500, _hp 450 and a delta of 0.2, _hp becomes 550, which is
        /// clamped to 500.
        /// </summary>
        private void OnLifeHeroAllyModifierHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float> e) {
            _hp = Mathf.Clamp(_hp + _maxHp * e.DeltaValues, 0f, _maxHp);
        }

        /// <summary>
        /// A one-off burst using the same distance falloff as the zone in UpdateParameters, but
        /// without Time.fixedDeltaTime, so element 3 is applied in full as a fraction of
        /// _initialHP.
        /// </summary>
        private void OnLifeZoneInstantAllPlayerHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float[]> e) {
            auxVector2.x = _myTransform.position.x - e.FinalValues[5];
            auxVector2.y = _myTransform.position.y - e.FinalValues[6];

            _hp += Mathf.Lerp(1f, 0f, auxVector2.magnitude / e.FinalValues[4]) * e.FinalValues[3] * _initialHP;
        }

        /// <summary>
        /// Tells the battle manager directly that this ally has died.
        /// </summary>
        private void OnDeadAnimationEnd(SpriteControl sender, EventArgs e) {
            _GameBattleManagerInstance.NotifyDeadAlly(this);
        }

        #endregion Private Methods
    }
}
