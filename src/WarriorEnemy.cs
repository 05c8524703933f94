/*
 * Runs an enemy warrior in battle by filling in the Warrior and Fighter hooks so that the shared
 * fighting logic attacks the ally side (the ally base, the ally area, ally warriors and heroes)
 * and defends the enemy side. Init first sets fallback stats, then replaces them with per-level
 * document stats scaled by the modifier manager's per-archetype enemy arrays. UpdateIA picks a
 * behaviour each frame, and UpdateParameters applies healing and life-zone effects to _hp.
 * AddListeners subscribes to death and modifier events, and RemoveListeners unsubscribes from
 * them.
 */
using UnityEngine;
using TaldeNor.DesignPatterns;
using TaldeNor.Audio;
using ClashOfClickers;
using ClashOfClickers.Pooling;
using ClashOfClickers.Documents;
using ClashOfClickers.Managers;
using ClashOfClickers.Event;

public sealed class WarriorEnemy : Warrior
{

    private float _initialDamage = 0;
    /// <summary>
    /// Base speed before the speed modifier is applied; it is 0 in first-battle tutorial mode.
    /// </summary>
    private float _initialUnitSpeed = 0;
    /// <summary>
    /// Unscaled document HP. Healing and zone effects are multiplied by it, so they add nothing
    /// while it stays 0 because no stats were loaded.
    /// </summary>
    private float _initialHP = 0;
    /// <summary>
    /// Reused to hold the offset from a zone centre, so no new vector is built on each call.
    /// </summary>
    private Vector2 auxVector2 = new Vector2(0, 0);

    /// <summary>
    /// Called each frame to update the IA.
    /// </summary>
    protected override void UpdateIA()
    {
        // During the first-battle tutorial mode, no behaviour runs here and the unit stays put.
        if (!Singleton<GameBattleManager>.Instance.IsModeFirstBattleFtue())
        {
            // _firstBattleIA selects the scripted first-battle behaviour instead of the standard
            // one.
            if (_firstBattleIA)
            {
                FirstBattleAllyIA();
            }
            else
            {
                StandardIA();
            }
        }
    }

    /// <summary>
    /// Adds the listeners to the events.
    /// </summary>
    protected override void AddListeners()
    {
        base.AddListeners();
        // Each handler is removed before it is added, so repeated calls keep a single
        // subscription; removing a delegate that is absent does nothing.
        _GameBattleManagerInstance.OnDeadAlly -= OnDeadAllyHandler;
        _GameBattleManagerInstance.OnDeadAlly += OnDeadAllyHandler;
        Singleton<BehaviourModifiersManager>.Instance.OnSpeedEnemyModifier -= OnSpeedEnemyModifierHandler;
        Singleton<BehaviourModifiersManager>.Instance.OnSpeedEnemyModifier += OnSpeedEnemyModifierHandler;
        Singleton<BehaviourModifiersManager>.Instance.OnLifeEnemyModifier -= OnLifeEnemyModifierHandler;
        Singleton<BehaviourModifiersManager>.Instance.OnLifeEnemyModifier += OnLifeEnemyModifierHandler;
        Singleton<BehaviourModifiersManager>.Instance.OnDamageEnemyModifier -= OnDamageEnemyModifierHandler;
        Singleton<BehaviourModifiersManager>.Instance.OnDamageEnemyModifier += OnDamageEnemyModifierHandler;
        Singleton<BehaviourModifiersManager>.Instance.OnLifeZoneInstantAllEnemy -= OnLifeZoneInstantAllEnemyHandler;
        Singleton<BehaviourModifiersManager>.Instance.OnLifeZoneInstantAllEnemy += OnLifeZoneInstantAllEnemyHandler;
    }

    /// <summary>
    /// Removes the listeners to the event.
    /// </summary>
    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        // All unsubscriptions, including those from the modifier manager, run only when the battle
        // manager reference is set.
        if (_GameBattleManagerInstance != null)
        {
            _GameBattleManagerInstance.OnDeadAlly -= OnDeadAllyHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnSpeedEnemyModifier -= OnSpeedEnemyModifierHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnLifeEnemyModifier -= OnLifeEnemyModifierHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnDamageEnemyModifier -= OnDamageEnemyModifierHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnLifeZoneInstantAllEnemy -= OnLifeZoneInstantAllEnemyHandler;
        }
    }

    /// <summary>
    /// Initialize the fighter.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        // Fallback stats, which stay in effect when the enemy level is negative or no stats
        // document is found.
        _hp = 10f;
        _unitSpeed = 10f;
        _damage = 10f;
        _damageModifier = 0.5f;
        _defenseModifier = 0.5f;

        int _level = Singleton<EconomyManager>.Instance.EnemyLevel;
        if (_level >= 0)
        {
            DocUnitStats docUnitStats = Singleton<EconomyManager>.Instance.GetWarriorStats(_level, this.GetType());
            if (docUnitStats != null)
            {
                // The document value is scaled by the archetype's entry in the damage array. For
                // example, damage 20 with a modifier of 0.25 gives 20 * 1.25 = 25.
                _damage = docUnitStats.Damage * (1f + Singleton<BehaviourModifiersManager>.Instance.DamageEnemyUnitsModifierValues[(int)_arquetype]);
                _damageModifier = EconomyManager.GlobalParameters.DamageModifier;
                _defenseModifier = EconomyManager.GlobalParameters.DefenseModifier;
                _initialHP = docUnitStats.Hp;
                // _initialHP keeps the unscaled value for the HP-relative effects that come later,
                // while _hp gets the life modifier. For example, 100 with 0.1 gives 110.
                _hp = _initialHP * (1f + Singleton<BehaviourModifiersManager>.Instance.LifeEnemyUnitsModifierValues[(int)_arquetype]);
                // A base speed of 0 in tutorial mode makes the scaled speed 0 whatever the
                // modifier is.
                _initialUnitSpeed = Singleton<GameBattleManager>.Instance.IsModeFirstBattleFtue() ? 0.0f : EconomyManager.GlobalParameters.MovementSpeed;
                _unitSpeed = _initialUnitSpeed * (1f + Singleton<BehaviourModifiersManager>.Instance.SpeedEnemyUnitsModifierValues[(int)_arquetype]);
            }
        }

        _state = WarriorState.Walking;

        _damageT = 0.0f;
        _myTransform = this.transform;

        // Both the base target and the midpoint are chosen at random by the battle manager, so
        // enemies spread out over their routes.
        _targetBasePos = _GameBattleManagerInstance.GetAllyBaseRandom;

        // Select intermediate pos randomly
        _targetMidPos = _GameBattleManagerInstance.GetMidRandomPos;

        // Cleared so that each Init starts with the midpoint not yet reached.
        _reachedMidPos = false;

        // Set last, after every stat and target has been assigned.
        _initialized = true;
    }

    /// <summary>
    /// Determines whether given the position the fighter is in the defense area.
    /// </summary>
    /// <param name="pos">The position to test</param>
    /// <returns>True if the positions is in the defense area, otherwise false</returns>
    protected override bool IsDefenseArea(Vector3 pos)
    {
        // For an enemy, the defense area is the enemy area and the offensive area is the ally
        // area.
        return _GameBattleManagerInstance.IsEnemyArea(pos);
    }

    /// <summary>
    /// Determines whether given the position the fighter is in the offensive area.
    /// </summary>
    /// <param name="pos">The position to test</param>
    /// <returns>True if the positions is in the offensive area, otherwise false</returns>
    protected override bool IsOffensiveArea(Vector3 pos)
    {
        return _GameBattleManagerInstance.IsAllyArea(pos);
    }

    /// <summary>
    /// Gets the defense base.
    /// </summary>
    /// <returns>The defense base position</returns>
    protected override Vector3 GetDefenseBase()
    {
        return _GameBattleManagerInstance.EnemyBasePos;
    }

    /// <summary>
    /// Gets the offensive base.
    /// </summary>
    /// <returns>The offensive base position</returns>
    protected override Vector3 GetOffensiveBase()
    {
        return _GameBattleManagerInstance.AllyBasePos;
    }

    /// <summary>
    /// Gets all spanwed warriors of the opponents.
    /// </summary>
    /// <returns>A list of all spawned warriors</returns>
    protected override System.Collections.Generic.List<Fighter> GetAllWarriorOpponentSpawned()
    {
        // The opponents of an enemy are the spawned ally warriors; the next hook returns the ally
        // heroes.
        return _GameBattleManagerInstance.WarriorAlliesSpawned;
    }

    /// <summary>
    /// Gets all spanwed heroes of the opponents.
    /// </summary>
    /// <returns>A list of all spawned heroes</returns>
    protected override System.Collections.Generic.List<Fighter> GetAllHeroOpponentSpawned()
    {
        return _GameBattleManagerInstance.HeroAlliesSpawned;
    }

    /// <summary>
    /// Called when unit dies.
    /// </summary>
    protected override void Dead()
    {
        base.Dead();
        // The battle manager is told of the death after the base death handling has run.
        _GameBattleManagerInstance.NotifyDeadEnemy(this);
    }

    /// <summary>
    /// Called when when detects an end of the battle.
    /// </summary>
    protected override void EndedBattle()
    {
        // The game ends, with false passed, only in normal mode; in other modes this method does
        // nothing.
        if (_GameBattleManagerInstance.IsModeNormal())
        {
            _GameBattleManagerInstance.EndGame(false);
        }
    }

    /// <summary>
    /// Plays the attack sound.
    /// </summary>
    protected override void PlayAttackSoundIfNeeded()
    {
        // Two throttles apply: at most one attempt per unit every 0.4 s, and at most one sound
        // across all fighters every 0.08 s. Unscaled time keeps them independent of the time
        // scale. The unit's timestamp is updated even when the global check blocks the sound.
        if ((Time.unscaledTime - _timeLastAttackSound) > 0.4f)
        {
            _timeLastAttackSound = Time.unscaledTime;

            if ((Time.unscaledTime - Fighter._globalTimeLastAttackSound) > 0.08f)
            {
                float vol = Random.Range(0.8f, 1f);
                float pitch = Random.Range(0.7f, 1.3f);
                // The integer Range excludes its upper bound, so md is 0, 1 or 2 and picks one of
                // three clips.
                int md = Random.Range(0, 3);
                Fighter._globalTimeLastAttackSound = Time.unscaledTime;

                if (Arquetype == Fighter.FighterArquetype.A)
                {
                    if (md == 0)
                    {
                        Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUnitAAttack1, vol, 0, pitch);
                    }
                    else if (md == 1)
                    {
                        Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUnitAAttack2, vol, 0, pitch);
                    }
                    else
                    {
                        Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUnitAAttack3, vol, 0, pitch);
                    }
                }
                else if (Arquetype == Fighter.FighterArquetype.B)
                {
                    if (md == 0)
                    {
                        Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUnitCAttack1, vol, 0, pitch);
                    }
                    else if (md == 1)
                    {
                        Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUnitCAttack2, vol, 0, pitch);
                    }
                    else
                    {
                        Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUnitCAttack3, vol, 0, pitch);
                    }
                }
                else
                {
                    if (md == 0)
                    {
                        Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUnitBAttack1, vol, 0, pitch);
                    }
                    else if (md == 1)
                    {
                        Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUnitBAttack2, vol, 0, pitch);
                    }
                    else
                    {
                        Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUnitBAttack3, vol, 0, pitch);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Updates the parameters of the fighter.
    /// </summary>
    protected override void UpdateParameters()
    {
        //Apply modifiers.
        // Healing troops modifier
        _hp += Singleton<BehaviourModifiersManager>.Instance.HealingTroopsEnemyModifierValue * Time.fixedDeltaTime * _initialHP;

        // The healing line above adds value * fixedDeltaTime * _initialHP; for example, 0.1 * 0.02
        // * 100 = 0.2 HP. The life zone counts only when its radius is above 0.
        if (Singleton<BehaviourModifiersManager>.Instance.LifeEnemyZoneModifierValues[(int)LifeEnemyModifierIndex.RadiusDamageZone] > 0f)
        {
            auxVector2.x = _myTransform.position.x - Singleton<BehaviourModifiersManager>.Instance.LifeEnemyZoneModifierValues[(int)LifeEnemyModifierIndex.PositionX];
            auxVector2.y = _myTransform.position.y - Singleton<BehaviourModifiersManager>.Instance.LifeEnemyZoneModifierValues[(int)LifeEnemyModifierIndex.PositionY];

            // Lerp clamps its parameter to 0–1, so the factor is 1 at the zone centre and falls to
            // 0 at the radius or beyond. For example, a distance of 1 with a radius of 4 gives
            // 0.75.
            float _dist = Mathf.Lerp(1f, 0f, auxVector2.magnitude / Singleton<BehaviourModifiersManager>.Instance.LifeEnemyZoneModifierValues[(int)LifeEnemyModifierIndex.RadiusDamageZone]);
            // The zone array also holds per-archetype values, read by the archetype index. For
            // example, 0.75 * 0.05 * 0.02 * 100 = 0.075 HP per call.
            _hp += _dist * Singleton<BehaviourModifiersManager>.Instance.LifeEnemyZoneModifierValues[(int)_arquetype] * Time.fixedDeltaTime * _initialHP;
            // The skull effect starts while the unit is inside the zone. The pond exit runs both
            // outside the zone and when no zone is active.
            if (!Mathf.Approximately(_dist, 0))
                OnPondEnter(PoolObjType.SkullsEnemyFX);
            else
            OnPondExit();
        }
        else
        {
            OnPondExit();
        }
    }

    protected override Vector3 SetNewTargetIfHeroIsInBattle(Vector3 target)
    {
        // The move target is passed through CalculateMoveDirection together with the list of
        // spawned enemy heroes.
        return CalculateMoveDirection(target, Singleton<GameBattleManager>.Instance.HeroEnemiesSpawned);
    }

    /// <summary>
    /// Called when an dead from the opponent is notified.
    /// </summary>
    /// <param name="sender">The unit which dead</param>
    /// <param name="e">The arguments of the event</param>
    private void OnDeadAllyHandler(Fighter sender, System.EventArgs e)
    {
        // Instance IDs are compared. If the dead ally was this unit's aimed target, the attack
        // ends, and the ally is also dropped from the attacker list.
        if (_attackerAimed != null && _attackerAimed.GetInstanceID() == sender.GetInstanceID())
        {
            EndAttack();
        }
        if (_attackers.Contains(sender))
        {
            RemoveAttacker(sender);
        }
    }

    /// <summary>
    /// This handler and the next two have empty bodies. In this class, the speed, life and damage
    /// arrays are read only in Init, so later changes to them do not rescale this unit.
    /// </summary>
    private void OnSpeedEnemyModifierHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float[]> e)
    {
    }

    private void OnLifeEnemyModifierHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float[]> e)
    {
    }

    private void OnDamageEnemyModifierHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float[]> e)
    {
    }

    private void OnLifeZoneInstantAllEnemyHandler(BehaviourModifiersManager sender, BehaviourModifierEventArgs<float[]> e)
    {
        auxVector2.x = _myTransform.position.x - e.FinalValues[(int)LifeEnemyModifierIndex.PositionX];
        auxVector2.y = _myTransform.position.y - e.FinalValues[(int)LifeEnemyModifierIndex.PositionY];
        // A one-off effect with no fixedDeltaTime factor. For example, at a distance of 2 with a
        // radius of 4, the factor is 0.5, so the HP change is 0.5 * the archetype value *
        // _initialHP.
        _hp += Mathf.Lerp(1f, 0f, auxVector2.magnitude / e.FinalValues[(int)LifeEnemyModifierIndex.RadiusDamageZone]) * e.FinalValues[(int)_arquetype] * _initialHP;
    }
}
