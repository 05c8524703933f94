/*
 * Specialises Fighter for hero units with an area attack, a target search, a life bar and movement
 * by transform translation. StandardIA runs through UpdateIA each Playing tick. Standing on the
 * offensive base wins. In Atacking the hero closes on its aimed fighter and starts a swing when
 * the cooldown allows. In Walking it searches for an opponent and announces the engagement, or
 * heads for the base. MakeDamage lands the hit on every opponent within range, clears the
 * in-damage flag and restarts the cooldown.
 */
using UnityEngine;
using ClashOfClickers;
using ClashOfClickers.Event;
using ClashOfClickers.Managers;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;

public abstract class Hero : Fighter
{
    public int HeroId { get { return _heroId; } set { _heroId = value; } }
    public int HeroType { get { return _heroType; } set { _heroType = value; } }
    public float MaxHP { get { return _maxHp; } }

    protected int _heroId;
    protected int _heroType;
    
    protected Transform _fixedPosOther;
    protected float _fixedPosTime;
    protected float _fixedPosDuration = 0.5f;
    protected float _fixedPosDist = 3.0f;

    protected HeroBattleLife _lifeBar;
    protected float _maxHp;
    protected float _attackRange;
    private float _heroMaxDistPrio = 10.0f;
    
    protected override void Init()
    {
        base.Init();
        // Heroes can take up to 100 attackers, much more than the limit FindNearestOpponent
        // usually checks against.
        _maxAttackers = 100;
        _fixedPosOther = null;
        _fixedPosTime = 0.0f;
        // Re-enabled because Dead disables the collider and the fighter may be reused.
        _collider2d.enabled = true;
        // Example: a base range of 2 with a modifier of 0.25 gives an attack range of 2.5.
        _attackRange = EconomyManager.GlobalParameters.IAHeroAttackRange * (1 + BehaviourModifiersManager.Instance.CombatHeroAttackRadiusModifierValue);
        _waitDamage = EconomyManager.GlobalParameters.IAHeroCooldown;
        _lifeBar = GetComponent<HeroBattleLife>();
    }
    
    protected override void UpdateIA()
    {
        StandardIA();
        UpdateLifeBar();
    }

    protected override void StandardIA()
    {
        if (_GameBattleManagerInstance.State == GameBattleManager.GameBattleState.Playing && _state != WarriorState.Win && _state != WarriorState.Dead)
        {
            if (!_initialized)
            {
                Init();
            }

            if (IsOffensiveBase(_myTransform.position))
            {
                _state = WarriorState.Win;
                EndedBattle();
            }
            else
            {
                if (_state == WarriorState.Atacking)
                {
                    // With the target gone, while opponent heroes remain the hero walks so that
                    // FindOpponent can pick again. Otherwise it falls back to fighters already
                    // engaged with it.
                    if (!HasAttackerAimed())
                    {
                        if (GetAllHeroOpponentSpawned().Count > 0)
                        {
                            BeginWalking();
                        }
                        else
                        {
                            // VE SE NAO TINHA NINGUEM QUE TAVA SEGUINDO SEU ALVO
                            if (TryToAttackAnother())
                            {
                                MoveToAtacker();
                            }
                            else
                            {
                                BeginWalking();
                            }   
                        }
                    }
                    else
                    {
                        // Approaches only until contact and outside a swing. After that it stands
                        // and swings when allowed.
                        if (!_reachedAttacker && !_isInMiddleOfAttack)
                        {
                            _spriteControl.UpdateLookAt();
                             MoveToAtacker();
                        }
                        else
                        {
                            bool attackerAimedIsHero = _attackerAimed is Hero;

                            if (CanAttack())
                            {
                                // BUG CHECK
                                if (!attackerAimedIsHero || (attackerAimedIsHero && !_attackerAimed.IsInMiddleOfDoingDamage))
                                {
                                    BeginAttackAnimation();
                                    PlayAttackSoundIfNeeded();

                                    _GameBattleManagerInstance.FXBattleSpawnManager.SpawnFightFX(transform, this, _attackerAimed);
                                    _firstTimeFightOponent = false;
                                }
                            }
                        }
                    }
                }
                else if (_state == WarriorState.Walking)
                {
                    if (!_isInMiddleOfAttack)
                    {
                        _spriteControl.UpdateLookAt();
                    }

                    // The search runs even mid-swing, but its result is used only once the swing
                    // has ended.
                    _attackerTemp = FindOpponent();

                    if (!_isInMiddleOfAttack)
                    {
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
        }
    }

    protected override void FirstBattleAllyIA()
    {
    }

    /// <summary>
    /// Nearest-opponent distances are squared. A hero within 10 squared units of this hero, about
    /// 3.16 units, wins outright: at distance 3 (9) it is taken, at 4 (16) it is not. Otherwise
    /// heroes and warriors are ranked by closeness to the defended base. Warriors already attacked
    /// by a hero are passed over where possible, and a tie goes to the warrior.
    /// </summary>
    protected override Fighter FindOpponent()
    {
        float distTemp;
        Fighter tempHero = null;
        Fighter tempBuilding = null;

        tempHero = FindNearestOpponent(GetAllHeroOpponentSpawned(), _myTransform.position, false, true, false, false, false, out distTemp);
        if (distTemp < _heroMaxDistPrio)
        {
            return tempHero;
        }
        
        // PRIORIDADE PRO QUE TA PERTO DO TARGET
        tempHero = FindNearestOpponent(GetAllHeroOpponentSpawned(), GetDefenseBase(), false, true, false, false, false, out distTemp);
        float distTempBuilding;
        tempBuilding = FindNearestOpponent(GetAllWarriorOpponentSpawned(), GetDefenseBase(), false, true, false, false, true, out distTempBuilding);
        
        if (tempHero != null && tempBuilding != null)
        {
            return distTemp < distTempBuilding ? tempHero : tempBuilding;
        }

        if (tempHero != null)
        {
            return tempHero;
        }

        return tempBuilding;
    }
    
    protected void UpdateLifeBar()
    {
        if (_lifeBar != null)
        {
            _lifeBar.UpdateBar(_hp, _maxHp);
        }
    }
    
    /// <summary>
    /// Two throttles: 0.4 s per hero and 0.08 s across all fighters. The per-hero stamp advances
    /// even when the global throttle blocks the sound, and one of three attack clips is picked at
    /// random.
    /// </summary>
    protected override void PlayAttackSoundIfNeeded()
    {
        if (Time.unscaledTime - _timeLastAttackSound > 0.4f)
        {
            _timeLastAttackSound = Time.unscaledTime;

            if (Time.unscaledTime - _globalTimeLastAttackSound > 0.08f)
            {
                int ind = UnityEngine.Random.Range(0, 3);
                _globalTimeLastAttackSound = Time.unscaledTime;
                
                AudioController attackSound;
                if (ind == 0)
                {
                    attackSound = Sounds.AudioHeroAttack1;
                }
                else if (ind == 1)
                {
                    attackSound = Sounds.AudioHeroAttack2;
                }
                else
                {
                    attackSound = Sounds.AudioHeroAttack3;
                }
                
                Singleton<AudioManager>.Instance.PlayAudioNewInstance(attackSound, attackSound.Volume, BattleData.Instance.AudioDelay, 1);
            }
        }
    }
    
    /// <summary>
    /// Compares planar distance with _attackRange. A null fighter or transform counts as far away.
    /// </summary>
    protected bool FarFromAttacker(Fighter attacker)
    {
        if (attacker != null && _myTransform != null)
        {
            return ((Vector2)attacker.MyTransform.position - (Vector2)MyTransform.position).magnitude > _attackRange;
        }

        return true;
    }

    /// <summary>
    /// Depth is reordered before moving, and the target takes the current z, so motion stays in the
    /// plane. For _fixedPosDuration seconds after _fixedPosTime, the x part of the direction toward
    /// _fixedPosOther is subtracted. If that cancels the heading exactly, the normalized zero
    /// vector leaves the hero still.
    /// </summary>
    protected override void Move(Vector3 target)
    {
        _myTransform.position = Singleton<PoolManager>.Instance.DepthReorder.DoDepthReorder(_myTransform.position);
        target.z = _myTransform.position.z;

        Vector3 aux = _vectorZero;
        // Tem que ficar em tempo hábil
        if (_fixedPosOther != null && Time.time - _fixedPosTime < _fixedPosDuration)
        {
            Vector3 auxFixed = _fixedPosOther.position;
            auxFixed.z = _myTransform.position.z;

            aux += (auxFixed - _myTransform.position).normalized;
            aux = aux.normalized;
        }

        aux.y = 0.0f;
        aux.z = 0.0f;

        transform.Translate((((target - _myTransform.position).normalized - aux).normalized) * _unitSpeed * Time.fixedDeltaTime);
    }

    /// <summary>
    /// Hits every opponent warrior and hero within _attackRange, not only the aimed one. Only
    /// heroes get the damage glow.
    /// </summary>
    protected override void MakeDamage()
    {
        Fighter[] oponents = GetAllWarriorOpponentSpawned().ToArray();
        for (int i = 0; i < oponents.Length; i++)
        {
            if (FarFromAttacker(oponents[i]) == false)
            {
                ApplyDamageToUnit(oponents[i]);
            }
        }
        
        Fighter[] oponentsHero = GetAllHeroOpponentSpawned().ToArray();
        for (int i = 0; i < oponentsHero.Length; i++)
        {
            if (FarFromAttacker(oponentsHero[i]) == false)
            {
                ApplyDamageToUnit(oponentsHero[i]);
                oponentsHero[i].EnableDamageAnimation(BattleData.Instance.DamageFromHeroGlowSeconds);
            }
        }

        _isInMiddleOfDoingDamage = false;
        _damageT = Time.time;
    }

    protected override void Dead()
    {
        base.Dead();
        
        _GameBattleManagerInstance.FXBattleSpawnManager.SpawnHeroDeadFX(_spriteControl.GetDeadParticlePosition());
        Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioHeroDead, 1, 0.0f, 1f);
        // Turning off the collider stops the corpse from colliding. Init turns it back on.
        _collider2d.enabled = false;
        _spriteControl.SelfAnimator.SetTrigger("Dead");
    }
}
