/*
 * Player-side warrior. Init reads its base stats from economy data for the user's unit level and
 * scales them by per-archetype player modifiers. Its area, base and opponent-list overrides point
 * the shared warrior AI at the enemy side. It ends the game as a win on reaching the enemy base
 * and reports its death to the battle manager. It plays throttled attack sounds. Each
 * UpdateParameters call adds steady healing plus falloff healing from a zone around a centre
 * point, and an event delivers a one-off zone heal.
 */
using ClashOfClickers.Documents;
using ClashOfClickers.Event;
using ClashOfClickers.Managers;
using ClashOfClickers.Pooling;
using static ClashOfClickers.Sounds;
using TaldeNor.Audio;
using TaldeNor.CustomExtensions;
using TaldeNor.DesignPatterns;
using System;
using UnityEngine;

public sealed class WarriorAlly : Warrior
{
    /// <summary>
    /// Stats before any modifiers. _initialHP is also the scale for every heal below.
    /// </summary>
    private float _initialHP;
    private float _initialDamage;
    private float _initialUnitSpeed;

    /// <summary>
    /// Scratch vector for this unit's offset from a healing zone's centre.
    /// </summary>
    private Vector2 auxVector2 = new Vector2(0, 0);

    #region Listen Events

    /// <summary>
    /// Each handler is removed before it is added, so it stays subscribed only once however many
    /// times this runs.
    /// </summary>
    protected override void AddListeners()
    {
        base.AddListeners();
        _GameBattleManagerInstance.OnDeadEnemy -= OnDeadEnemyHandler;
        _GameBattleManagerInstance.OnDeadEnemy += OnDeadEnemyHandler;
        Singleton<BehaviourModifiersManager>.Instance.OnSpeedPlayerModifier -= OnSpeedPlayerModifierHandler;
        Singleton<BehaviourModifiersManager>.Instance.OnSpeedPlayerModifier += OnSpeedPlayerModifierHandler;
        Singleton<BehaviourModifiersManager>.Instance.OnLifePlayerModifier -= OnLifePlayerModifierHandler;
        Singleton<BehaviourModifiersManager>.Instance.OnLifePlayerModifier += OnLifePlayerModifierHandler;
        Singleton<BehaviourModifiersManager>.Instance.OnDamagePlayerModifier -= OnDamagePlayerModifierHandler;
        Singleton<BehaviourModifiersManager>.Instance.OnDamagePlayerModifier += OnDamagePlayerModifierHandler;
        Singleton<BehaviourModifiersManager>.Instance.OnLifeZoneInstantAllPlayer -= OnLifeZoneInstantAllPlayerHandler;
        Singleton<BehaviourModifiersManager>.Instance.OnLifeZoneInstantAllPlayer += OnLifeZoneInstantAllPlayerHandler;
    }

    /// <summary>
    /// The manager null check also guards the unsubscribes from the modifier singleton.
    /// </summary>
    protected override void RemoveListeners()
    {
        base.RemoveListeners();

        if (_GameBattleManagerInstance != null)
        {
            _GameBattleManagerInstance.OnDeadEnemy -= OnDeadEnemyHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnSpeedPlayerModifier -= OnSpeedPlayerModifierHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnLifePlayerModifier -= OnLifePlayerModifierHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnDamagePlayerModifier -= OnDamagePlayerModifierHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnLifeZoneInstantAllPlayer -= OnLifeZoneInstantAllPlayerHandler;
        }
    }

    #endregion

    protected override void Init()
    {
        base.Init();
        // Fallback stats, kept when the level is negative or no stats exist for this level and
        // type.
        _hp = 10;
        _unitSpeed = 10;
        _damage = 10;

        _damageModifier = 0.5f;
        _defenseModifier = 0.5f;

        int level = Singleton<UserManager>.Instance.UnitLevel;
        if (level >= 0)
        {
            DocUnitStats tMyStats = Singleton<EconomyManager>.Instance.GetWarriorStats(level, this.GetType());
            if (tMyStats != null)
            {
                _initialDamage = tMyStats.Damage;
                // The modifier is a fraction indexed by archetype: a base damage of 20 with a
                // modifier of 0.25 gives 25.
                _damage = _initialDamage * (1f + Singleton<BehaviourModifiersManager>.Instance.DamagePlayerUnitsModifierValues[(int)this._arquetype]);

                _damageModifier = EconomyManager.GlobalParameters.DamageModifier;
                _defenseModifier = EconomyManager.GlobalParameters.DefenseModifier;

                _initialHP = tMyStats.Hp;              
                _hp = _initialHP * (1f + Singleton<BehaviourModifiersManager>.Instance.LifePlayerUnitsModifierValues[(int)this._arquetype]);

                // Speed comes from the global movement parameter, not from the per-level stats.
                _initialUnitSpeed = EconomyManager.GlobalParameters.MovementSpeed;
                _unitSpeed = _initialUnitSpeed * (1f + Singleton<BehaviourModifiersManager>.Instance.SpeedPlayerUnitsModifierValues[(int)this._arquetype]);
            }
        }

        _state = WarriorState.Walking;
        _damageT = 0;
        _myTransform = transform;
        
        // A fresh random enemy base point and midfield point are picked on each Init.
        _targetBasePos = _GameBattleManagerInstance.GetEnemyBaseRandom;
        _targetMidPos = _GameBattleManagerInstance.GetMidRandomPos;      
        _reachedMidPos = false;
        _initialized = true;
    }

    protected override bool IsDefenseArea(Vector3 pos)
    {
        return _GameBattleManagerInstance.IsAllyArea(pos);
    }

    protected override bool IsOffensiveArea(Vector3 pos)
    {
        return _GameBattleManagerInstance.IsEnemyArea(pos);
    }

    protected override Vector3 GetDefenseBase()
    {
        return _GameBattleManagerInstance.AllyBasePos;
    }

    protected override Vector3 GetOffensiveBase()
    {
        return _GameBattleManagerInstance.EnemyBasePos;
    }

    protected override System.Collections.Generic.List<Fighter> GetAllWarriorOpponentSpawned()
    {
        return _GameBattleManagerInstance.WarriorEnemiesSpawned;
    }

    protected override System.Collections.Generic.List<Fighter> GetAllHeroOpponentSpawned()
    {
        return _GameBattleManagerInstance.HeroEnemiesSpawned;
    }

    protected override void Dead()
    {
        base.Dead();
        _GameBattleManagerInstance.NotifyDeadAlly(this);
    }

    protected override void EndedBattle()
    {
        _GameBattleManagerInstance.EndGame(true);
    }

    /// <summary>
    /// Two throttles apply. Each unit waits 0.4 s between sounds, and any sound also needs 0.08 s
    /// since the last one in _globalTimeLastAttackSound. The unit's own timestamp is updated before
    /// the second check, so a unit blocked by the second check still waits another 0.4 s.
    /// </summary>
    protected override void PlayAttackSoundIfNeeded()
    {
        if ((Time.unscaledTime - _timeLastAttackSound) > 0.4f)
        {
            _timeLastAttackSound = Time.unscaledTime;

            if ((Time.unscaledTime - _globalTimeLastAttackSound) > 0.08f)
            {
                float tRandomVol = UnityEngine.Random.Range(0.8f, 1.0f);
                float tRandomPitch = UnityEngine.Random.Range(0.7f, 1.3f);

                // The integer Range excludes its upper bound, so this picks 0, 1 or 2, one of
                // three clips.
                int tRandomSelection = UnityEngine.Random.Range(0, 3);

                _globalTimeLastAttackSound = Time.unscaledTime;

                if (Arquetype == FighterArquetype.A)
                {
                    if (tRandomSelection == 0)
                        Singleton<AudioManager>.Instance.PlayAudioNewInstance(AudioUnitAAttack1, tRandomVol, 0f, tRandomPitch);
                    else if (tRandomSelection == 1)
                        Singleton<AudioManager>.Instance.PlayAudioNewInstance(AudioUnitAAttack2, tRandomVol, 0f, tRandomPitch);
                    else
                        Singleton<AudioManager>.Instance.PlayAudioNewInstance(AudioUnitAAttack3, tRandomVol, 0f, tRandomPitch);
                }
                else if (Arquetype == FighterArquetype.B)
                {
                    if (tRandomSelection == 0)
                        Singleton<AudioManager>.Instance.PlayAudioNewInstance(AudioUnitCAttack1, tRandomVol, 0f, tRandomPitch);
                    else if (tRandomSelection == 1)
                        Singleton<AudioManager>.Instance.PlayAudioNewInstance(AudioUnitCAttack2, tRandomVol, 0f, tRandomPitch);
                    else
                        Singleton<AudioManager>.Instance.PlayAudioNewInstance(AudioUnitCAttack3, tRandomVol, 0f, tRandomPitch);
                }
                else //Arquetype == FighterArquetype.C
                {
                    if (tRandomSelection == 0)
                        Singleton<AudioManager>.Instance.PlayAudioNewInstance(AudioUnitBAttack1, tRandomVol, 0f, tRandomPitch);
                    else if (tRandomSelection == 1)
                        Singleton<AudioManager>.Instance.PlayAudioNewInstance(AudioUnitBAttack2, tRandomVol, 0f, tRandomPitch);
                    else
                        Singleton<AudioManager>.Instance.PlayAudioNewInstance(AudioUnitBAttack3, tRandomVol, 0f, tRandomPitch);
                }
            }     
        }        
    }

    /// <summary>
    /// Healing is a fraction of initial HP per second, applied per fixed step. Example: a value of
    /// 0.05, initial HP 200 and a 0.02 s step add 0.2 hp per call.
    /// </summary>
    protected override void UpdateParameters()
    {
        this._hp += Singleton<BehaviourModifiersManager>.Instance.HealingTroopsPlayerModifierValue * Time.fixedDeltaTime * _initialHP;

        // Zone layout: index 4 is the radius, indices 5 and 6 are the centre's x and y, and the
        // archetype's index gives that type's rate. A radius of zero or less means no zone.
        if (Singleton<BehaviourModifiersManager>.Instance.LifePlayerZoneModifierValues[4] > 0)
        {
            this.auxVector2.x = this._myTransform.position.x - Singleton<BehaviourModifiersManager>.Instance.LifePlayerZoneModifierValues[5];
            this.auxVector2.y = this._myTransform.position.y - Singleton<BehaviourModifiersManager>.Instance.LifePlayerZoneModifierValues[6];

            // Lerp clamps its factor, so the weight falls from 1 at the centre to 0 at the radius
            // and stays 0 beyond it. At 5 units into a radius of 10 it is 0.5.
            var pg = Mathf.Lerp(1f, 0f, this.auxVector2.magnitude / Singleton<BehaviourModifiersManager>.Instance.LifePlayerZoneModifierValues[4]);
            this._hp += pg * Singleton<BehaviourModifiersManager>.Instance.LifePlayerZoneModifierValues[(int)this._arquetype] * Time.fixedDeltaTime * _initialHP;

            // Shows the zone effect while any weight reaches the unit and removes it otherwise.
            if (!Mathf.Approximately(pg, 0f))
            {
                OnPondEnter(PoolObjType.SkullsAllyFX);
            }
            else
            {
                OnPondExit();
            }
        }
        else
        {
            OnPondExit();
        }
    }

    /// <summary>
    /// Allies bend their path around allied heroes.
    /// </summary>
    protected override Vector3 SetNewTargetIfHeroIsInBattle(Vector3 target)
    {
        return CalculateMoveDirection(target, Singleton<GameBattleManager>.Instance.HeroAlliesSpawned);
    }

    #region EventHandlers

    /// <summary>
    /// When an enemy dies, the unit ends its attack if that enemy was the target, and drops the
    /// enemy from its attackers.
    /// </summary>
    private void OnDeadEnemyHandler(Fighter sender, EventArgs e)
    {
        if (_attackerAimed != null && _attackerAimed.GetInstanceID() == sender.GetInstanceID())
        {
            EndAttack();
        }
        if (_attackers.Contains(sender))
        {
            RemoveAttacker(sender);
        }
    }
     
    private void OnSpeedPlayerModifierHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float[]> e)
    {
    }

    private void OnLifePlayerModifierHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float[]> e)
    {
    }

    private void OnDamagePlayerModifierHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float[]> e)
    {
    }

    /// <summary>
    /// Uses the zone falloff from UpdateParameters but without the time step, so the heal is added
    /// in one step. Radius 10, distance 5, rate 0.2 and initial HP 100 give 10 hp.
    /// </summary>
    private void OnLifeZoneInstantAllPlayerHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float[]> e)
    {
        this.auxVector2.x = this._myTransform.position.x - e.FinalValues[5];
        this.auxVector2.y = this._myTransform.position.y - e.FinalValues[6];

        this._hp += Mathf.Lerp(1f, 0f, this.auxVector2.magnitude / e.FinalValues[4]) * e.FinalValues[(int)this._arquetype] * this._initialHP;
    }

    #endregion
}
