/*
 * Drives a melee unit's battle behaviour each tick. It walks toward the opposing side until it
 * finds an opponent, then chases and strikes that opponent, and it ends the battle once the unit
 * stands on the offensive base. UpdateIA picks either the first-battle routine or the standard
 * routine from _firstBattleIA. Both routines call Init lazily before they act. Move asks the
 * subclass, through SetNewTargetIfHeroIsInBattle, for a target that may be bent around the closest
 * hero in a list. CalculateMoveDirection keeps that detour point in two fields for a short hold.
 * MakeDamage lands a queued hit and restarts the damage timer.
 */
using ClashOfClickers.Managers;
using TaldeNor.DesignPatterns;
using UnityEngine;
using System.Collections.Generic;
using ClashOfClickers.Documents;
using TaldeNor.CustomExtensions;
using static ClashOfClickers.Sounds;
using TaldeNor.Audio;
using ClashOfClickers.Pooling;

public abstract class Warrior : Fighter
{

    /// <summary>
    /// Time until which CalculateMoveDirection keeps returning _lastHeroRepositionVector instead of
    /// working out a new point.
    /// </summary>
    protected float _lastHeroRepositionTime = 0;
    protected Vector2 _lastHeroRepositionVector;

    public override void EnableDamageAnimation(float duration)
    {        
    }

    /// <summary>
    /// Raises the attacker cap to 100 and takes the pause between hits from the global IA unit
    /// cooldown.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        _maxAttackers = 100;
        _waitDamage = EconomyManager.GlobalParameters.IAUnitCooldown;
    }
               
    protected override void UpdateIA()
    {
        if (_firstBattleIA)
        {
            FirstBattleAllyIA();
        }
        else
        {
            StandardIA();
        }
    }

    protected override void StandardIA()
    {
        // Nothing runs unless the battle is playing and the unit has neither won nor died, so
        // units stop acting once any of these ends.
        if (_GameBattleManagerInstance.State == GameBattleManager.GameBattleState.Playing && _state != WarriorState.Win && _state != WarriorState.Dead)
        {
            
            if (!_initialized) Init();

            // Reaching the offensive base is checked before any combat step, so a unit already on
            // the base wins even while it is engaged.
            if (IsOffensiveBase(_myTransform.position))
            {
                _state = WarriorState.Win;
                EndedBattle();
            }
            else if (_state == WarriorState.Atacking)
            {
                

                // The target is gone and no swing is in progress. If TryToAttackAnother succeeds
                // the unit chases the new target; otherwise it goes back to walking.
                if (!HasAttackerAimed() && !_isInMiddleOfAttack)
                {
                    if (TryToAttackAnother())
                        MoveToAtacker();
                    else
                        BeginWalking();
                }
                else if (!_reachedAttacker && _attackerAimed != null)
                {
                    _spriteControl.LookAtGoal(_attackerAimed.MyTransform.position);
                    MoveToAtacker();
                }
                else if (this.CanAttack())
                {
                    // Heroes can always be struck. Any other opponent is struck only when it is
                    // not itself in the middle of dealing damage, so the two sides' hits
                    // alternate.
                    if (_attackerAimed is Hero || !_attackerAimed.IsInMiddleOfDoingDamage)
                    {
                        // On first contact with a non-hero whose hp is no greater than this
                        // unit's, the unit does not swing. It resets the opponent's attack,
                        // restarts its own damage timer and shows the idle animation, which delays
                        // the opening exchange.
                        if(_firstTimeFightOponent && _attackerAimed.Hp <= _hp && !(_attackerAimed is Hero))
                        {
                            _attackerAimed.ResetAttack();
                            _damageT = Time.time;
                            _spriteControl.SelfAnimator.SetBool("Idle", true);
                        }
                        else
                        {
                            BeginAttackAnimation();
                            PlayAttackSoundIfNeeded();
                        }
                        _spriteControl.LookAtGoal(_attackerAimed.MyTransform.position);
                        _firstTimeFightOponent = false;
                    }
                    
                }

                // The fight effect spawns once the target is reached, but only while the
                // first-contact flag is still set.
                if(HasAttackerAimed() && _reachedAttacker && _firstTimeFightOponent)
                    _GameBattleManagerInstance.FXBattleSpawnManager.SpawnFightFX(transform, this, _attackerAimed);
            }
            else if (_state == WarriorState.Walking)
            {
                _spriteControl.UpdateLookAt();
                // FindOpponent looks at heroes before warriors. A hit switches the unit to
                // attacking, registers the opponent as an attacker and tells the manager before
                // the unit starts moving.
                _attackerTemp = FindOpponent();
                if (_attackerTemp != null)
                {
                    _state = WarriorState.Atacking;
                    BeginAttack(_attackerTemp);
                    AddAttacker(_attackerTemp);
                    _GameBattleManagerInstance.NotifyBeginAttack(this, _attackerTemp.GetInstanceID());
                    MoveToAtacker();
                }
                else
                {
                    MoveToBaseOpenWide();
                }
            }
        }
    }

    /// <summary>
    /// Keeps the structure of StandardIA with these differences. It searches only warrior
    /// opponents, has no check that alternates hits, and clears the first-contact flag together
    /// with the fight effect so the effect spawns once. It walks with MoveToBase.
    /// </summary>
    protected override void FirstBattleAllyIA()
    {
        if (_GameBattleManagerInstance.State == GameBattleManager.GameBattleState.Playing && _state != WarriorState.Win && _state != WarriorState.Dead)
        {

            if (!_initialized) Init();

            if (IsOffensiveBase(_myTransform.position))
            {
                _state = WarriorState.Win;
                EndedBattle();
            }
            else if (_state == WarriorState.Atacking)
            {
                

                if (!HasAttackerAimed() && !_isInMiddleOfAttack)
                {
                    if (TryToAttackAnother())
                        MoveToAtacker();
                    else
                        BeginWalking();
                }
                else if (!_reachedAttacker && _attackerAimed != null)
                {
                    _spriteControl.UpdateLookAt();
                    MoveToAtacker();
                }
                else if (this.CanAttack())
                {
                    BeginAttackAnimation();
                    PlayAttackSoundIfNeeded();
                }

                if (HasAttackerAimed() && _reachedAttacker && _firstTimeFightOponent) {
                    _GameBattleManagerInstance.FXBattleSpawnManager.SpawnFightFX(transform, this, _attackerAimed);
                    _firstTimeFightOponent = false;
                }
            }
            else if (_state == WarriorState.Walking)
            {
                _spriteControl.UpdateLookAt();
                float tDist;
                _attackerTemp = FindNearestOpponent(GetAllWarriorOpponentSpawned(), _myTransform.position, false, false, true, true, false, out tDist);
                if (_attackerTemp != null)
                {
                    _state = WarriorState.Atacking;
                    BeginAttack(_attackerTemp);
                    AddAttacker(_attackerTemp);
                    _GameBattleManagerInstance.NotifyBeginAttack(this, _attackerTemp.GetInstanceID());
                    MoveToAtacker();
                }
                else
                {
                    MoveToBase();
                }
            }
        }
    }

    /// <summary>
    /// A hero always takes priority. Warriors are searched only when no hero is found, and the same
    /// search flags are passed both times.
    /// </summary>
    protected override Fighter FindOpponent()
    {
        float tDist;
        Fighter tTemp = FindNearestOpponent(GetAllHeroOpponentSpawned(), _myTransform.position, false, false, true, true, false, out tDist);

        if (tTemp == null)
        {
            tTemp = FindNearestOpponent(GetAllWarriorOpponentSpawned(), _myTransform.position, false, false, true, true, false, out tDist);
        }

        return tTemp;
    }

    /// <summary>
    /// Kinematic bodies are left alone. The target is first replaced by any hero detour. Then the
    /// unit's depth is reordered and the target's z is matched to it, so the normalized step stays
    /// in the plane. With speed 10 and a fixed step of 0.02 s, the unit moves 0.2 units per call.
    /// Velocity is zeroed so physics adds no drift of its own.
    /// </summary>
    protected override void Move(Vector3 target)
    {
        if (!_rigidbody2d.isKinematic)
        {
            target = SetNewTargetIfHeroIsInBattle(target);

            _myTransform.position = Singleton<PoolManager>.Instance.DepthReorder.DoDepthReorder(_myTransform.position);
            target.z = _myTransform.position.z;
            _rigidbody2d.MovePosition(_myTransform.position + (target - _myTransform.position).normalized * _unitSpeed * Time.fixedDeltaTime);
            _rigidbody2d.velocity = _vectorZero;
        }
    }

    protected abstract Vector3 SetNewTargetIfHeroIsInBattle(Vector3 target);

    /// <summary>
    /// A detour applies only when the target is more than half the hero living space away and the
    /// closest hero is within that space. The sign of the cross product picks one of two vectors
    /// from the hero: to the target or to this unit. That vector is rotated by half the angle
    /// between them, and the result is a point 10 units from the hero along it. Example: with
    /// living space 4, a target 5 away and a hero 3 away, the detour applies; with a 90° angle, the
    /// vector is rotated by 45°.
    /// </summary>
    protected Vector3 CalculateMoveDirection(Vector3 target, List<Fighter> heroesList)
    {
        if (heroesList.Count > 0)
        {
            Vector3 tHeroPosition = GetClosestHeroPosition(heroesList);

            if ((target - MyTransform.position).magnitude > (EconomyManager.GlobalParameters.IAHeroLivingSpace / 2f))
            {
                if ((tHeroPosition - MyTransform.position).magnitude < EconomyManager.GlobalParameters.IAHeroLivingSpace)
                {
                    _lastHeroRepositionTime = Time.time + 0.2f;
                    float tAngle = Vector2.Angle(MyTransform.position - tHeroPosition, target - tHeroPosition);
                    Vector2 tVectorToCalculate = (Vector3.Cross(MyTransform.position - tHeroPosition, target - tHeroPosition).z < 0) ? target - tHeroPosition : MyTransform.position - tHeroPosition;
                    tAngle /= 2;
                    tVectorToCalculate = tVectorToCalculate.Rotate(tAngle);
                    _lastHeroRepositionVector = (Vector2)tHeroPosition + tVectorToCalculate.normalized * 10;

                    return _lastHeroRepositionVector;
                }
            }

            // During the 0.2 s hold the cached point is returned even if the hero has since moved
            // away.
            if (Time.time < _lastHeroRepositionTime)
            {
                return _lastHeroRepositionVector;
            }

        }

        // Without a detour the cache is overwritten with the plain target.
        _lastHeroRepositionVector = target;
        return target;
    }

    /// <summary>
    /// Linear scan over the list. The strict less-than keeps the earlier hero on ties. The list
    /// must not be empty, which the caller ensures by checking Count.
    /// </summary>
    protected Vector3 GetClosestHeroPosition(List<Fighter> heroesList)
    {
        int tClosest = 0;

        for (int i = 1; i < heroesList.Count; i++)
        {
            if (Vector3.Magnitude(heroesList[i].MyTransform.position - MyTransform.position) < Vector3.Magnitude(heroesList[tClosest].MyTransform.position - MyTransform.position))
                tClosest = i;
        }

        return heroesList[tClosest].MyTransform.position;
    }

    /// <summary>
    /// Warriors take no extra scaling from the attacker's type.
    /// </summary>
    protected override float GetModifyDamageFactor(Fighter attacker)
    {
        return 1;
    }

    #region Combat

    /// <summary>
    /// The busy flag is cleared even when there is no target, so a swing never stays stuck in
    /// progress.
    /// </summary>
    protected override void MakeDamage()
    {
        if (_attackerAimed != null)
        {
            ApplyDamageToUnit(_attackerAimed);
            _attackerAimed.EnableDamageAnimation(Singleton<BattleData>.Instance.DamageFromUnitGlowSeconds);
            _damageT = Time.time;
        }

        _isInMiddleOfDoingDamage = false;
    }

    #endregion


}
