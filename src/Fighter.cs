/*
 * Runs the shared battle behaviour of a unit: target search, two-sided engagement bookkeeping,
 * damage maths, death handling and contact through 2D physics. Each tick, an outside caller
 * invokes UpdateMethod, which runs the subclass AI, flags arrival in the offensive area, refreshes
 * parameters and then checks for death. An engagement is announced through GameBattleManager with
 * the target's instance ID. Every fighter's handlers hear every event, and only the fighter with
 * the matching ID records the sender and, if it was free, aims back. Damage is either applied at
 * once by a subclass's MakeDamage or spread over the cooldown by the InterpolateDamage coroutine.
 * OnEnable attaches the listeners and calls Init during PreTransition or Playing, and OnDisable
 * detaches them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ClashOfClickers;
using ClashOfClickers.Event;
using ClashOfClickers.Managers;
using ClashOfClickers.Pooling;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;

public abstract class Fighter : MonoBehaviour
{
    /// <summary>
    /// Archetype values are passed to UserManager.ArquetypeAffinity in both damage formulas to
    /// decide whether the attack bonus and the defense reduction apply.
    /// </summary>
    public enum FighterArquetype
    {
        A = 0,
        B = 1,
        C = 2
    }

    /// <summary>
    /// In Hero.StandardIA, Walking searches for targets and Atacking approaches and swings. Win and
    /// Dead stop any further action.
    /// </summary>
    public enum WarriorState
    {
        Walking,
        Atacking,
        Dead,
        Win
    }

    [SerializeField] // SÃ“ PRA EDITOR
    protected FighterArquetype _arquetype;
    public WarriorState State { get { return _state; } }
    public FighterArquetype Arquetype { get { return _arquetype; } set { _arquetype = value; } }
    public float Hp { get { return _hp; } }
    public float Damage { get { return _damage; } }
    public float DamageModifier { get { return _damageModifier; } }
    public float DefenseModifier { get { return _defenseModifier; } }
    /// <summary>
    /// Counts both directions of engagement, because _attackers receives the fighter this one chose
    /// (AttackNewFighter) and every fighter that announced an attack on it (OnBeginAttackHandler).
    /// </summary>
    public int AttackersCount { get { return _attackers.Count; } }
    public int MaxAttackers { get { return _maxAttackers; } }
    public Transform MyTransform { get { return _myTransform; } }
    public bool IsInMiddleOfAttack { get { return _isInMiddleOfAttack; } }
    public bool IsInMiddleOfDoingDamage { get { return _isInMiddleOfDoingDamage; } }
    public bool FirstTimeFightOponent { get { return _firstTimeFightOponent; } }

    protected float _hp;
    protected float _unitSpeed;
    protected float _damage;
    protected float _damageModifier;
    protected float _defenseModifier;

    protected WarriorState _state;
    protected Fighter _attackerAimed;
    protected Fighter _attackerTemp;
    protected List<Fighter> _attackers = new List<Fighter>();
    /// <summary>
    /// Also sets the span over which InterpolateDamage spreads a hit. Hero.Init overwrites it with
    /// the global hero cooldown.
    /// </summary>
    protected float _waitDamage = 1.0f; // COOLDOWN PRA DAR DANO 

    /// <summary>
    /// Set to Time.time when a swing starts and again when a hero's damage lands, and CanAttack
    /// measures the cooldown from it. ResetAttack sets it to zero, so the next CanAttack succeeds
    /// as soon as Time.time exceeds _waitDamage.
    /// </summary>
    protected float _damageT;
    protected bool _firstBattleIA;

    protected SpriteControl _spriteControl;
    protected Transform _myTransform;
    protected bool _firstTimeFightOponent;
    
    protected Vector2 _tempPos;
    protected Vector3 _targetBasePos;
    protected Vector3 _targetMidPos;
    protected bool _reachedMidPos;
    protected bool _initialized;
    protected bool _awake;
    protected bool _start;
    protected int _maxAttackers;
    protected bool _reachedOffensiveArea;
    
    protected PoolObj _skullsPondFX;

    protected float _timeLastAttackSound = 0; //IndivÃ­dual por herÃ³i
    /// <summary>
    /// Static, so all fighters share it and attack sounds from many units are throttled together,
    /// on top of the per-unit timestamp above.
    /// </summary>
    protected static float _globalTimeLastAttackSound = 0;

    protected GameBattleManager _GameBattleManagerInstance;

    protected float _reachDist = 1.5f; // ALTERA AQUI O TANTO QUE ALGO TEM QUE ESTAR PRA INTERAGIR COM O OUTRO
    protected bool _reachedAttacker;

    protected Rigidbody2D _rigidbody2d;
    protected CircleCollider2D _collider2d;
    
    protected readonly Vector3 _vectorZero = Vector3.zero;

    protected bool _isInMiddleOfAttack;
    protected bool _isInMiddleOfDoingDamage;
    
    /// <summary>
    /// Shared by every fighter: Dead plays at most one death sound per 0.08 s of unscaled time,
    /// however many units die together.
    /// </summary>
    private static float _timeLastDeadSound = 0;
    private const string _untaggedTag = "Untagged";
    
    public abstract void EnableDamageAnimation(float duration);
    protected abstract void UpdateIA();
    protected abstract void StandardIA();
    protected abstract void FirstBattleAllyIA();
    protected abstract void UpdateParameters();
    protected abstract void Move(Vector3 target);
    protected abstract void MakeDamage();
    protected abstract bool IsDefenseArea(Vector3 pos);
    protected abstract bool IsOffensiveArea(Vector3 pos);
    protected abstract Vector3 GetDefenseBase();
    protected abstract Vector3 GetOffensiveBase();
    protected abstract List<Fighter> GetAllWarriorOpponentSpawned();
    protected abstract List<Fighter> GetAllHeroOpponentSpawned();
    protected abstract void EndedBattle();
    protected abstract void PlayAttackSoundIfNeeded();
    protected abstract float GetModifyDamageFactor(Fighter attacker);
    protected abstract Fighter FindOpponent();

    private void Awake()
    {
        OnAwake();
    }

    /// <summary>
    /// Guarded by _awake so that Start and OnEnable can call it if they run before Awake has cached
    /// the manager and components.
    /// </summary>
    private void OnAwake()
    {
        _GameBattleManagerInstance = GameBattleManager.Instance;
        _spriteControl = GetComponent<SpriteControl>();
        _rigidbody2d = GetComponent<Rigidbody2D>();
        _collider2d = GetComponent<CircleCollider2D>();
        _awake = true;
    }

    private void Start()
    {
        OnStart();
    }

    private void OnStart()
    {
        if (!_awake)
        {
            OnAwake();
        }
        // OnEnable calls Init only after this point. Init uses components cached by OnAwake, which
        // is why both guards run first.
        _tempPos = new Vector2(0.0f, 0.0f);
        _start = true;
    }

    private void OnEnable()
    {
        // Runs only while the battle is PreTransition or Playing; when enabled in another state the
        // fighter keeps its listeners off and is not reset.
        if (_GameBattleManagerInstance.State == GameBattleManager.GameBattleState.Playing || _GameBattleManagerInstance.State == GameBattleManager.GameBattleState.PreTransition)
        {
            if (!_awake)
            {
                OnAwake();
            }

            if (!_start)
            {
                OnStart();
            }

            // Cancels any InterpolateDamage left from an earlier activation before Init resets the
            // fighter.
            StopAllCoroutines();
            AddListeners();
            // Exact type comparison, so a subclass of WarriorEnemy does not get the tutorial
            // trigger.
            if (GetType() == typeof(WarriorEnemy) && _GameBattleManagerInstance.IsModeFirstBattleFtue())
            {   
                _spriteControl.SelfAnimator.SetTrigger("IsTutorial");
            }
            Init();
        }
    }

    private void OnDisable()
    {
        RemoveListeners();
        // Lets subclass AI detect a fighter that went inactive. Hero.StandardIA calls Init while
        // this is false.
        _initialized = false;
    }

    /// <summary>
    /// Untagged objects are ignored. Two fighters count as opponents only when neither tag contains
    /// the other as a substring. Overlapping but different tags turn off collision between the two
    /// colliders for good. Identical tags keep normal physics contact.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag(_untaggedTag))
        {
            return;
        }
        if (!tag.Contains(other.gameObject.tag) && !other.gameObject.tag.Contains(tag))
        {
            // PERMITE ATACAR O MESMO DE NOVO SE ELE VIER ANTES DE CHEGA NO FIM

            if (_attackerAimed != null && _attackerAimed.gameObject == other.gameObject)
            {
                // Touching the current target makes the body kinematic and marks it reached, so
                // the fighter stops and stands for the swing.
                StartBattlePositioning();
            }
            else
            {
                    _attackerTemp = other.gameObject.GetComponent<Fighter>();

                    // A new contact becomes the target only if nothing is aimed or the current
                    // target has not been reached yet, so a fighter already in contact is not
                    // pulled away by passers-by.
                    if (_attackerAimed == null)
                    {
                        AttackNewFighter(_attackerTemp);
                        StartBattlePositioning();
                    }
                    else if (!_reachedAttacker)
                    {
                        AttackNewFighter(_attackerTemp);
                        StartBattlePositioning();
                    }
            }
        }
        else if (!other.gameObject.CompareTag(tag))
        {
            Physics2D.IgnoreCollision(other.collider, GetComponent<Collider2D>());
        }
    }

    /// <summary>
    /// Exact type check against HeroAlly and HeroEnemy. FindNearestOpponent uses this result when
    /// ignoreIfAttackedByHero is set.
    /// </summary>
    public bool HasHeroAttackers()
    {
        for (int i = 0; i < _attackers.Count; i++)
        {
            if (_attackers[i].GetType() == typeof(HeroAlly) || _attackers[i].GetType() == typeof(HeroEnemy))
            {
                return true;
            }
        }

        return false;
    }

    public void ResetAttack()
    {
        _damageT = 0.0f;
    }

    public void OnMakeDamageFrameCallback()
    {
        MakeDamage();
    }

    public void OnFinishAttackAnimationFrameCallback()
    {
        EndAttackAnimation();
    }

    /// <summary>
    /// Velocity is zeroed on every call, even outside Playing, so physics contacts never leave
    /// drift. Movement is done by the subclass Move through the transform.
    /// </summary>
    public void UpdateMethod()
    {
        if (_GameBattleManagerInstance.State == GameBattleManager.GameBattleState.Playing)
        {
            UpdateIA();

            // Reported once per life, because Init clears _reachedOffensiveArea.
            if (!_reachedOffensiveArea && IsOffensiveArea(_myTransform.position))
            {
                _reachedOffensiveArea = true;
                _GameBattleManagerInstance.NotifyReachedOffensiveArea(this);
            }
            UpdateParameters();
            // Runs after the AI and parameter update, so hit points lost earlier in this tick are
            // seen before the next AI pass.
            CheckLifeState();
        }

        _rigidbody2d.velocity = _vectorZero;
    }
    
    /// <summary>
    /// Removing before adding keeps exactly one subscription per handler, even when OnEnable runs
    /// again without an OnDisable in between.
    /// </summary>
    protected virtual void AddListeners()
    {
        _GameBattleManagerInstance.OnBeginAttack -= OnBeginAttackHandler;
        _GameBattleManagerInstance.OnBeginAttack += OnBeginAttackHandler;
        _GameBattleManagerInstance.OnEndAttack -= OnEndAttackHandler;
        _GameBattleManagerInstance.OnEndAttack += OnEndAttackHandler;
        _GameBattleManagerInstance.OnReachedAttacker -= OnReachedAttackerHandler;
        _GameBattleManagerInstance.OnReachedAttacker += OnReachedAttackerHandler;
    }

    protected virtual void RemoveListeners()
    {
        if (_GameBattleManagerInstance != null)
        {
            _GameBattleManagerInstance.OnBeginAttack -= OnBeginAttackHandler;
            _GameBattleManagerInstance.OnEndAttack -= OnEndAttackHandler;
            _GameBattleManagerInstance.OnReachedAttacker -= OnReachedAttackerHandler;
        }
    }

    /// <summary>
    /// Called from Init as well, so every life starts with a dynamic body. While the target has not
    /// been reached, it restores a dynamic body and clears Idle so the walking animation resumes.
    /// </summary>
    protected void EndAttackAnimation()
    {
        _isInMiddleOfAttack = false;
        
        if (!_reachedAttacker)
        {
            StopRigibody(false);
            _spriteControl.SelfAnimator.SetBool("Idle", false);
        }
    }

    /// <summary>
    /// Two-leg route: first to _targetMidPos, then to _targetBasePos. &amp;&amp; binds tighter than
    /// ||, so entering the offensive area also switches to the base leg. Example: mid point (4,0),
    /// fighter at (3,0), distance 1 &lt; 1.5, so from then on it heads to the base.
    /// </summary>
    protected void MoveToBaseOpenWide()
    {
        _tempPos.x = _targetMidPos.x - _myTransform.position.x;
        _tempPos.y = _targetMidPos.y - _myTransform.position.y;
        
        if (!_reachedMidPos && _tempPos.magnitude < _reachDist || IsOffensiveArea(_myTransform.position))
        {
            _reachedMidPos = true;
        }
        
        if (!_reachedMidPos)
        {
            Move(_targetMidPos);   
        }
        else
        {
            
            Move(_targetBasePos);
        }
    }

    protected void MoveToBase()
    {
        Move(_targetBasePos);
    }

    protected virtual void Init()
    {
        _firstBattleIA = _GameBattleManagerInstance.IsModeFirstBattleFtue() && GetType() == typeof(WarriorAlly);
        
        _firstTimeFightOponent = true;
        _attackerAimed = null;
        _attackers.Clear();
        _reachedOffensiveArea = false;
        _reachedAttacker = false;
        _isInMiddleOfAttack = false;
        _isInMiddleOfDoingDamage = false;
        
        _collider2d.radius = UnityEngine.Random.Range(0.3f, 0.4f);
        
        EndAttackAnimation();
        OnPondExit();
    }

    /// <summary>
    /// Copies the base z into pos so that depth does not affect the test. Hero uses this as its win
    /// condition.
    /// </summary>
    protected bool IsOffensiveBase(Vector3 pos)
    {
        pos.z = _targetBasePos.z;
        return (_targetBasePos - pos).magnitude < _reachDist;
    }

    protected virtual void Dead()
    {
        _state = WarriorState.Dead;
        // Volume is randomised between 0.7 and 1.0 so that overlapping deaths do not sound
        // identical.
        if (Time.unscaledTime - _timeLastDeadSound > 0.08f)
        {
            _timeLastDeadSound = Time.unscaledTime;
            Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUnitExplosion, Random.Range(0.7f, 1.0f), 0.0f, Random.Range(0.7f, 1.3f));
        }
    }
    
    protected bool HasAttackerAimed()
    {
        return _attackerAimed != null;
    }

    /// <summary>
    /// Re-targets the nearest fighter in _attackers and announces it again. Returns false when the
    /// list is empty.
    /// </summary>
    protected bool TryToAttackAnother()
    {
        if (HasAttackers())
        {
            _attackerTemp = ChooseAmongCurrentAttackers();
            if (_attackerTemp != null)
            {
                AttackNewFighter(_attackerTemp);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Does nothing mid-swing, so the unit holds still while its attack animation plays.
    /// </summary>
    protected void MoveToAtacker()
    {
        if (HasAttackerAimed() && !_isInMiddleOfAttack)
        {
            Move(_attackerAimed.transform.position);
        }
    }

    /// <summary>
    /// Example: _waitDamage 1 and _damageT 10.0. At 10.9 it returns false, and at 11.01 it returns
    /// true if no swing is in progress.
    /// </summary>
    protected bool CanAttack()
    {
        return Time.time - _damageT > _waitDamage && !_isInMiddleOfAttack;
    }

    /// <summary>
    /// No clamping, so hit points can go below zero. CheckLifeState treats any value of zero or
    /// less as death.
    /// </summary>
    protected void RecieveDamage(float damage)
    {
        _hp = _hp - damage;
    }

    /// <summary>
    /// This fighter is the attacker. Its base Damage gains Damage*DamageModifier if its archetype
    /// has affinity over the target. The result loses the target's DefenseModifier share if the
    /// target has affinity back, and is then scaled by GetModifyDamageFactor(this). Example: 10
    /// base, 0.5 modifier gives 15, and a defense of 0.2 removes 3, so 12 is dealt at factor 1.
    /// </summary>
    protected void ApplyDamageToUnit(Fighter attackedFighter)
    {
        float opponentDmgToMe = Damage + (UserManager.Instance.ArquetypeAffinity(Arquetype, attackedFighter.Arquetype) ? Damage * DamageModifier : 0.0f);
        float devenseMe = UserManager.Instance.ArquetypeAffinity(attackedFighter.Arquetype, Arquetype) ? attackedFighter.DefenseModifier * opponentDmgToMe : 0.0f;
        float damageFinal = (opponentDmgToMe - devenseMe) * GetModifyDamageFactor(this);
        attackedFighter.RecieveDamage(damageFinal);
    }
    
    /// <summary>
    /// The same formula with the roles swapped, computed on the receiving side. The coroutine is
    /// started by name so that EndAttack can stop it with StopCoroutine("InterpolateDamage").
    /// </summary>
    protected void StartInterpolateDamage(Fighter attacker)
    {
        float opponentDmgToMe = attacker.Damage + (UserManager.Instance.ArquetypeAffinity(attacker.Arquetype, Arquetype) ? attacker.Damage * attacker.DamageModifier : 0.0f);
        float devenseMe = UserManager.Instance.ArquetypeAffinity(Arquetype, attacker.Arquetype) ? DefenseModifier * opponentDmgToMe : 0.0f;
        StartCoroutine("InterpolateDamage", (opponentDmgToMe - devenseMe) * GetModifyDamageFactor(attacker));
    }

    /// <summary>
    /// Keeps two bests: the nearest Walking candidate, and an Atacking candidate that still has
    /// room for attackers unless ignoreMaxAttackers is set. Dead and Win candidates are skipped.
    /// Distances are squared, and nearestDist stays 1e10 when nothing qualifies. The first eligible
    /// attacking candidate is taken before the hero and attacker-count comparisons apply. It leaves
    /// attackedMinNumAttackers at 10000, so later candidates are compared against it mainly by that
    /// count.
    /// </summary>
    protected Fighter FindNearestOpponent(List<Fighter> candidates, Vector3 targetPos, bool onlyDefenseArea, bool ignoreMaxAttackers, bool walkingPreference, bool lessAttackersPrevailNearestDist, bool ignoreIfAttackedByHero, out float nearestDist)
    {
        Fighter resultWalking = null;
        float distWalking = 1e10f;
        Fighter resultAttacked = null;
        float distAttacked = 1e10f;
        int attackedMinNumAttackers = 10000;

        Fighter f;
        Vector3 fighterPos;
        var candidatesCount = candidates.Count;
        for (int i = 0; i < candidatesCount; i++)
        {
            f = candidates[i];
            fighterPos = f._myTransform.position;
            // Flattens the candidate onto the target's z, so only planar distance counts.
            fighterPos.z = targetPos.z;
            if (!onlyDefenseArea || IsDefenseArea(fighterPos))
            {
                if (f.State == WarriorState.Walking)
                {
                    if (resultWalking == null || (fighterPos - targetPos).sqrMagnitude < distWalking)
                    {
                        resultWalking = f;
                        distWalking = (fighterPos - targetPos).sqrMagnitude;
                    }
                }
                else if (f.State == WarriorState.Atacking)
                {
                    if (ignoreMaxAttackers || f.AttackersCount < f.MaxAttackers)
                    {
                        if (resultAttacked == null)
                        {
                            resultAttacked = f;
                            distAttacked = (fighterPos - targetPos).sqrMagnitude;
                        }
                        else if (!ignoreIfAttackedByHero || !f.HasHeroAttackers())
                        {
                            if (lessAttackersPrevailNearestDist)
                            {
                                if (f.AttackersCount < attackedMinNumAttackers || 
                                    f.AttackersCount == attackedMinNumAttackers && (fighterPos - targetPos).sqrMagnitude < distAttacked) 
                                {
                                    resultAttacked = f;
                                    attackedMinNumAttackers = f.AttackersCount;
                                    distAttacked = (fighterPos - targetPos).sqrMagnitude;
                                }
                            }
                            else
                            {
                                if ((fighterPos - targetPos).sqrMagnitude < distAttacked)
                                {
                                    resultAttacked = f;
                                    distAttacked = (fighterPos - targetPos).sqrMagnitude;
                                }
                            }
                        }
                    }
                }
            }
        }

        // With walkingPreference, any walking fighter wins regardless of distance. Without it, the
        // closer of the two bests is returned, and a tie goes to the attacking one. When both are
        // null, the result is null with nearestDist 1e10.
        if (walkingPreference)
        {
            if (resultWalking != null)
            {
                nearestDist = distWalking;
                return resultWalking;
            }
            else
            {
                nearestDist = distAttacked;
                return resultAttacked;
            }
        }
        else
        {
            if (resultWalking == null)
            {
                nearestDist = distAttacked;
                return resultAttacked;
            }
            else if (resultAttacked == null)
            {
                nearestDist = distWalking;
                return resultWalking;
            }
            else
            {
                if (distWalking < distAttacked)
                {
                    nearestDist = distWalking;
                    return resultWalking;
                }
                else
                {
                    nearestDist = distAttacked;
                    return resultAttacked;
                }
            }
        }
    }

    protected void BeginAttack(Fighter other)
    {
        _attackerAimed = other;
        // _reachedAttacker becomes true only when the new target is already aiming at this fighter
        // and has reached it; for any other target it starts false.
        _reachedAttacker = _attackerAimed._attackerAimed == this && _attackerAimed.ReachedAttacker();
        // Idle is on only when contact already exists. Otherwise the animator keeps walking toward
        // the target.
        _spriteControl.SelfAnimator.SetBool("Idle", _reachedAttacker);
    }
    
    /// <summary>
    /// _isInMiddleOfAttack is cleared by EndAttackAnimation, and _isInMiddleOfDoingDamage by the
    /// subclass MakeDamage, so the two flags can fall at different moments.
    /// </summary>
    protected void BeginAttackAnimation()
    {
        _isInMiddleOfAttack = true;
        _isInMiddleOfDoingDamage = true;
        _spriteControl.SelfAnimator.SetBool("Idle", true);
        _spriteControl.SelfAnimator.SetTrigger("Attack");
        _damageT = Time.time;
    }

    /// <summary>
    /// If a swing is still playing, EndAttackAnimation is left to the animation callback so the
    /// body is not released mid-swing. Any damage still being spread onto this fighter is stopped.
    /// </summary>
    protected void EndAttack()
    {
        _firstTimeFightOponent = true;
        _attackerAimed = null;
        _reachedAttacker = false;
        if (!_isInMiddleOfAttack)
        {
            EndAttackAnimation();
        }
        StopCoroutine("InterpolateDamage");
    }
    
    protected void BeginWalking()
    {
        _state = WarriorState.Walking;
    }
    
    protected void AddAttacker(Fighter other)
    {
        _attackers.Add(other);
    }

    protected void RemoveAttacker(Fighter other)
    {
        _attackers.Remove(other);
    }

    /// <summary>
    /// At most one following effect per fighter, so repeated entries while one exists do nothing.
    /// </summary>
    protected void OnPondEnter(PoolObjType poolObjType)
    {
        if (_skullsPondFX == null)
        {
            _skullsPondFX = _GameBattleManagerInstance.FxPowerUpsSpawnManager.SpawnFighterFollowPowerUp(poolObjType, transform);
        }
    }

    /// <summary>
    /// Also called from Init, so a reused fighter does not carry an old effect into its next life.
    /// </summary>
    protected void OnPondExit()
    {
        if (_skullsPondFX != null)
        {
            _skullsPondFX.Obj.GetComponent<SkullsFX>().OnFXFinished(_skullsPondFX.Type);
            _skullsPondFX = null;
        }
    }
    
    /// <summary>
    /// A kinematic body is not pushed by other fighters, and velocity is cleared in both modes.
    /// </summary>
    protected void StopRigibody(bool stop)
    {
        _rigidbody2d.isKinematic = stop;
        _rigidbody2d.velocity = _vectorZero;
    }

    /// <summary>
    /// The order matters: BeginAttack reads the target's own aim before the notification, and the
    /// instance ID lets only the target's OnBeginAttackHandler record this fighter.
    /// </summary>
    protected void AttackNewFighter(Fighter fighter)
    {
        _state = WarriorState.Atacking;
        BeginAttack(fighter);
        AddAttacker(fighter);
        _GameBattleManagerInstance.NotifyBeginAttack(this, fighter.GetInstanceID());
    }

    protected void StartBattlePositioning()
    {
        StopRigibody(true);
        _reachedAttacker = true;
        _spriteControl.SelfAnimator.SetBool("Idle", true);
    }

    protected bool ReachedAttacker()
    {
        return _reachedAttacker;
    }
    
    /// <summary>
    /// Each notification reaches the attacker whose ID it carries. That attacker's handler then
    /// calls EndAttack and removes this fighter from its own list. The local list is cleared
    /// afterwards.
    /// </summary>
    private void RemoveAllAttackers()
    {
        for (int i = 0; i < _attackers.Count; i++)
        {
            _GameBattleManagerInstance.NotifyEndAttack(this, _attackers[i].GetInstanceID());
        }

        _attackers.Clear();
    }

    private bool HasAttackers()
    {
        return _attackers.Count > 0;
    }

    /// <summary>
    /// Returns the attacker nearest to this fighter, taking the first entry before comparing. It is
    /// null only when the list is empty.
    /// </summary>
    private Fighter ChooseAmongCurrentAttackers()
    {
        Fighter result = null;
        float minDist = 1e7f;

        for (int i = 0; i < _attackers.Count; i++)
        {
            if (!(result == null || (_attackers[i].transform.position - _myTransform.position).magnitude < minDist))
            {
                continue;
            }

            result = _attackers[i];
            minDist = (_attackers[i].transform.position - _myTransform.position).magnitude;
        }

        return result;
    }

    /// <summary>
    /// Counts only attackers that aim at this fighter and are already in contact.
    /// </summary>
    private int GetAttackersDealingDamage()
    {
        int numAttackersAttacking = 0;
        for (int i = 0; i < _attackers.Count; i++)
        {
            if (_attackers[i]._attackerAimed == this && _attackers[i].ReachedAttacker())
            {
                numAttackersAttacking++;
            }
        }

        return numAttackersAttacking;
    }
    
    private void OnBeginAttackHandler(Fighter sender, AttackEventArgs e)
    {
        if (GetInstanceID() == e.WarriorID)
        {
            // A fighter already engaged just records the sender. Only an unengaged one switches to
            // Atacking and aims back.
            if (!HasAttackers())
            {
                _state = WarriorState.Atacking;
                BeginAttack(sender);
            }
            AddAttacker(sender);
        }
    }

    private void OnEndAttackHandler(Fighter sender, AttackEventArgs e)
    {
        if (GetInstanceID() == e.WarriorID)
        {
            // Clears this fighter's own aim whether or not the sender was its target, then drops
            // the sender from the list.
            EndAttack();
            RemoveAttacker(sender);
        }
    }

    private void OnReachedAttackerHandler(Fighter sender, AttackEventArgs e)
    {
        if (GetInstanceID() == e.WarriorID)
        {
            // Starts spreading the sender's hit over the cooldown, applied against this fighter's
            // own defense.
            StartInterpolateDamage(sender);
        }
    }
    
    /// <summary>
    /// Example: totalDamage 12 and _waitDamage 1 give 1.2 hit points every 0.1 s for 10 steps. If
    /// the state leaves Atacking, the loop ends and the remaining steps are never applied.
    /// </summary>
    private IEnumerator InterpolateDamage(float totalDamage)
    {
        int numChunks = 10;
        int chunkInd = 0;
        float chunkDamade = totalDamage / numChunks;
        float chankWait = _waitDamage / numChunks;

        while (chunkInd < numChunks && State == WarriorState.Atacking)
        {
            _hp = _hp - chunkDamade;
            chunkInd++;
            PlayAttackSoundIfNeeded();
            yield return new WaitForSeconds(chankWait);
        }
    }

    private void CheckLifeState()
    {
        // The Dead check makes this run once per life. The fighter first releases its own target,
        // then every engaged fighter, and only then enters Dead.
        if (_hp <= 0 && _state != WarriorState.Dead)
        {
            if (HasAttackerAimed())
            {
                _GameBattleManagerInstance.NotifyEndAttack(this, _attackerAimed.GetInstanceID());
                EndAttack();
            }

            RemoveAllAttackers();            
            Dead();
        }
    }
}
