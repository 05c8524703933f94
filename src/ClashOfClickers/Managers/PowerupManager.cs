/*
 * Runs the in-battle powerup slots for both the player's deck and the enemy's, with one
 * CombatPowerup per deck position built from MetaSkillManager data. Init must run before Update
 * does anything; it builds the slots and subscribes to modifier recomputation and ally death.
 * TryUsePowerup starts WaitForZoneCoroutine, which waits for a mouse press to pick a world
 * position for the player, or picks a random one for the enemy. It then raises OnPowerupSpawn,
 * applies the effect through BehaviourModifiersManager.RunPowerup and moves the slot into its
 * active or cooldown phase. Each frame Update expires finished phases and raises
 * OnUpdatePowerupStates, and active powerups are reapplied whenever global combat modifiers are
 * recomputed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TaldeNor.DesignPatterns;
using ClashOfClickers.Event;
using ClashOfClickers;
using static ClashOfClickers.Documents.User;

namespace ClashOfClickers.Managers
{
    public class PowerupManager : Singleton<PowerupManager>
    {
        // Events
        public delegate void PowerupSpawnEventHandler(PowerupManager sender, PowerupManagerEventArgs e);
        public delegate void PowerupCancelEventHandler(PowerupManager sender, PowerupManagerEventArgs e);
        public delegate void UpdatePowerupStatesEventHandler(PowerupManager sender, System.EventArgs e);

        /// <summary>
        /// Raised from Update on every frame once the manager is loaded, after the timers are
        /// checked; the event arguments are null.
        /// </summary>
        public event UpdatePowerupStatesEventHandler OnUpdatePowerupStates;
        /// <summary>
        /// Raised from WaitForZoneCoroutine once a target position is known, before the effect is
        /// applied.
        /// </summary>
        public event PowerupSpawnEventHandler OnPowerupSpawn;
        /// <summary>
        /// Raised when a player cast that is waiting for input is stopped because its hero died;
        /// the arguments are null.
        /// </summary>
        public event PowerupCancelEventHandler OnPowerupCancel;

        #region PUBLIC VARIABLES
        //----------------------------------------
        //----------------------------------------
        public enum PowerupList
        {
            /// <summary>
            /// NONE sits at -1 so the real powerups are numbered from 0.
            /// </summary>
            NONE = -1,

            METEOR_POWERUP,
            POND_POISON_POWERUP,
            DIVINE_HEALING_POWERUP,
            RESURRECTION_POWERUP
        }
        //----------------------------------------
        //----------------------------------------
        public CombatPowerup[] CombatPowerupsPlayer
        {
            get{return _combatPowerupsPlayer;}
        }
        #endregion  /////////////////////////// END PUBLIC VARIABLES

        #region PROTECTED VARIABLES
        //----------------------------------------
        //----------------------------------------
        private CombatPowerup[] _combatPowerupsPlayer;
        /// <summary>
        /// Both arrays have one entry per deck position; an entry stays null when MetaSkillManager
        /// returns no PowerupInfo for that position.
        /// </summary>
        private CombatPowerup[] _combatPowerupsEnemy;
        /// <summary>
        /// Stays false until Init finishes, which keeps Update from reading the arrays before they
        /// are built.
        /// </summary>
        private bool            _managerLoaded;
        //----------------------------------------
        //----------------------------------------
        private Coroutine _powerupWaitingInputCoroutine;
        /// <summary>
        /// Deck position of the player hero whose cast is waiting for input; -1 until the first
        /// player cast.
        /// </summary>
        private int _heroWaitingPowerupDeckIndex = -1;
        #endregion  /////////////////////////// END PROTECTED VARIABLES

        #region PUBLIC FUNCTIONS
        //----------------------------------------
        //----------------------------------------
        public void Init()
        {
            // Slots are built first so the handlers subscribed below find the arrays filled.
            ComputeCombatPowerups();

            // Removing before adding keeps a repeated Init from subscribing each handler twice.
            Singleton<BehaviourModifiersManager>.Instance.OnComputeGlobalCombatModifiers -= OnComputeGlobalCombatModifiersHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnComputeGlobalPassiveModifiers -= OnComputeGlobalPassiveModifiersHandler;

            Singleton<BehaviourModifiersManager>.Instance.OnComputeGlobalCombatModifiers += OnComputeGlobalCombatModifiersHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnComputeGlobalPassiveModifiers += OnComputeGlobalPassiveModifiersHandler;

            Singleton<GameBattleManager>.Instance.OnDeadAlly -= DeadAllyHandler;
            Singleton<GameBattleManager>.Instance.OnDeadAlly += DeadAllyHandler;

            _managerLoaded = true;
        }
        // ----------------------------------------------//
        // ----------------------------------------------//
        public void ComputeCombatPowerups()
        {
            // Rebuilding replaces every slot, so any active or cooldown state is dropped; both
            // arrays are sized to the deck maximum.
            _combatPowerupsPlayer = new CombatPowerup[HeroesManager.Instance.MaximumNumberHeroesOnDeck];
            _combatPowerupsEnemy  = new CombatPowerup[HeroesManager.Instance.MaximumNumberHeroesOnDeck];
            
            for (int i = 0; i < _combatPowerupsPlayer.Length; i++)
            {
                PowerupInfo pinfo = Singleton<MetaSkillManager>.Instance.GetAllyPowerupValues(i);
                if(pinfo != null)
                {
                    PowerupList key = Singleton<MetaSkillManager>.Instance.GetAllyPowerupKey(i);
                    // A slot gets a timed active phase only if ActiveDuration is above zero; with
                    // 0, a use goes straight to cooldown.
                    _combatPowerupsPlayer[i] = new CombatPowerup(key, true, (pinfo.ActiveDuration > 0)); 
                }

                pinfo = Singleton<MetaSkillManager>.Instance.GetEnemyPowerupValues(i);
                if (pinfo != null)
                {
                    PowerupList key = Singleton<MetaSkillManager>.Instance.GetEnemyPowerupKey(i);
                    _combatPowerupsEnemy[i] = new CombatPowerup(key, false, (pinfo.ActiveDuration > 0));
                }
            }
        }
        // ----------------------------------------------//
        // ----------------------------------------------//
        public void TryUsePowerup(int deckInd, bool isPlayer)
        {
            PowerupInfo pinfo = null;
            if (isPlayer)
                pinfo = Singleton<MetaSkillManager>.Instance.GetAllyPowerupValues(deckInd);
            else
                pinfo = Singleton<MetaSkillManager>.Instance.GetEnemyPowerupValues(deckInd);

            // Nothing happens when the position has no powerup or CanUsePowerup refuses.
            if (pinfo == null || !CanUsePowerup(deckInd, isPlayer)) return;

            if (!isPlayer)
            {
                // Enemy casts are not kept in the handle, so several can run at once and ally
                // death never cancels them.
                StartCoroutine(WaitForZoneCoroutine(pinfo, isPlayer, deckInd));
                return;
            }

            // A new player request replaces any cast still waiting for a click.
            if (_powerupWaitingInputCoroutine != null)
                StopCoroutine(_powerupWaitingInputCoroutine);

            _powerupWaitingInputCoroutine = StartCoroutine(WaitForZoneCoroutine(pinfo, isPlayer, deckInd));
        }
        // ----------------------------------------------//
        // ----------------------------------------------//
        public bool IsPowerupCoolingDown(int deckInd, bool isPlayer)
        {
            // Enemy slots always report false, since WaitForZoneCoroutine and CheckInActiveTime
            // never put them into cooldown.
            if (isPlayer)
            {
                if (_combatPowerupsPlayer[deckInd] != null)
                    return _combatPowerupsPlayer[deckInd].IsCoolingDown;
                else
                    return false;
            }
            else
                return false;
        }
        // ----------------------------------------------//
        // ----------------------------------------------//
        public void ResetPowerupCooldown(int deckInd)
        {
            if (_combatPowerupsPlayer[deckInd] != null)
                _combatPowerupsPlayer[deckInd].IsCoolingDown = false;
        }
        // ----------------------------------------------//
        // ----------------------------------------------//
        public void ResetAllPowerupsCooldown()
        {
            // Loops to the deck maximum, which equals the array length set in
            // ComputeCombatPowerups.
            for (int i = 0; i < HeroesManager.Instance.MaximumNumberHeroesOnDeck; i++)
                ResetPowerupCooldown(i);
        }
        // ----------------------------------------------//
        // ----------------------------------------------//
        public bool IsPowerupActive(int deckInd, bool isPlayer)
        {
            if (isPlayer)
            {
                if (_combatPowerupsPlayer[deckInd] != null)
                    return _combatPowerupsPlayer[deckInd].IsActive;
                else
                    return false;
            }
            else
            {
                if (_combatPowerupsEnemy[deckInd] != null)
                    return _combatPowerupsEnemy[deckInd].IsActive;
                else
                    return false;
            }
        }
        // ----------------------------------------------//
        // ----------------------------------------------//
        public bool CanUsePowerup(int deckInd, bool isPlayer)
        {
            // A player powerup needs an idle slot and a hero at that deck position who is in
            // battle and alive. Enemy requests always pass, leaving the null PowerupInfo check in
            // TryUsePowerup as their only gate.
            if(isPlayer)
                return !IsPowerupCoolingDown(deckInd, isPlayer) && !IsPowerupActive(deckInd, isPlayer) && HeroesManager.Instance.DeckPlayerHeroes[deckInd].IsInBattle && HeroesManager.Instance.DeckPlayerHeroes[deckInd].IsAlive;
            return true;
        }
        // ----------------------------------------------//
        // ----------------------------------------------//
        public void Update()
        {
            if (!_managerLoaded) return;

            // Cooldowns are checked before active phases, so a phase that ends this frame starts
            // its cooldown now and can finish it only on a later frame.
            CheckCoolDownTimes();
            CheckInActiveTime();

            NotifyUpdatePowerupStates(this, null);
        }
        #endregion  /////////////////////////// END PUBLIC FUNCTIONS

        #region INTERNAL FUNCTIONS
        //----------------------------------------
        //----------------------------------------
        private void CheckCoolDownTimes()
        {
            for (int i = 0; i < HeroesManager.Instance.MaximumNumberHeroesOnDeck; i++)
            {
                if (IsPowerupCoolingDown(i, true))
                {
                    PowerupInfo pinfo = Singleton<MetaSkillManager>.Instance.GetAllyPowerupValues(i);
                    if (pinfo != null)
                    {
                        // Cooldown ends on the first frame where more than CooldownDuration
                        // seconds have passed. For example, with 10 and a cooldown started at time
                        // t, the slot frees on the first frame after t plus 10 seconds.
                        if ((TimeUtil.Instance.Now() - _combatPowerupsPlayer[i].CurrentCooldDownTime).TotalSeconds > pinfo.CooldownDuration)
                            if(_combatPowerupsPlayer[i] != null)
                                _combatPowerupsPlayer[i].IsCoolingDown = false;
                    }
                }
            }
        }
        //----------------------------------------
        //----------------------------------------
        private void CheckInActiveTime()
        {
            for (int i = 0; i < _combatPowerupsPlayer.Length; i++)
            {
                if (_combatPowerupsPlayer[i] != null && _combatPowerupsPlayer[i].HasDuration && _combatPowerupsPlayer[i].IsActive)
                {
                    // Looked up by the slot's powerup key and deck index.
                    PowerupInfo pinfo = Singleton<MetaSkillManager>.Instance.GetAllyPowerupValues(_combatPowerupsPlayer[i].Powerup, i);

                    // When the active phase runs out, a player slot passes straight into cooldown
                    // timed from now.
                    if ((TimeUtil.Instance.Now() - _combatPowerupsPlayer[i].ActiveTime).TotalSeconds > pinfo.ActiveDuration)
                    {
                        _combatPowerupsPlayer[i].CurrentCooldDownTime = TimeUtil.Instance.Now();
                        _combatPowerupsPlayer[i].IsCoolingDown = true;
                        _combatPowerupsPlayer[i].IsActive = false;

                        // Recomputing modifiers means the combat handler no longer reapplies the
                        // powerup that just went inactive.
                        Singleton<BehaviourModifiersManager>.Instance.ComputeGlobalPassiveModifiers();
                        Singleton<BehaviourModifiersManager>.Instance.ComputeGlobalCombatModifiers();
                    }
                }
            }
            for (int i = 0; i < _combatPowerupsEnemy.Length; i++)
            {
                if (_combatPowerupsEnemy[i] != null && _combatPowerupsEnemy[i].HasDuration && _combatPowerupsEnemy[i].IsActive)
                {
                    PowerupInfo pinfo = Singleton<MetaSkillManager>.Instance.GetEnemyPowerupValues(_combatPowerupsEnemy[i].Powerup, i);

                    if ((TimeUtil.Instance.Now() - _combatPowerupsEnemy[i].ActiveTime).TotalSeconds > pinfo.ActiveDuration)
                    {
                        // Enemy slots only return to idle, with no cooldown.
                        _combatPowerupsEnemy[i].IsActive = false;

                        Singleton<BehaviourModifiersManager>.Instance.ComputeGlobalPassiveModifiers();
                        Singleton<BehaviourModifiersManager>.Instance.ComputeGlobalCombatModifiers();
                    }
                }
            }
        }
        //----------------------------------------
        //----------------------------------------
        private void OnComputeGlobalPassiveModifiersHandler(BehaviourModifiersManager sender, System.EventArgs e)
        {
        }
        //----------------------------------------
        //----------------------------------------
        private void OnComputeGlobalCombatModifiersHandler(BehaviourModifiersManager sender, System.EventArgs e)
        {
            // Reapplies every active powerup whenever global combat modifiers are recomputed, so
            // their effects last through recomputation. Player slots run with isPlayer true and
            // enemy slots with false.
            for (int i = 0; i < _combatPowerupsPlayer.Length; i++)
            {
                if (_combatPowerupsPlayer[i] != null && _combatPowerupsPlayer[i].IsActive)
                {
                    PowerupInfo pinfo = Singleton<MetaSkillManager>.Instance.GetAllyPowerupValues(_combatPowerupsPlayer[i].Powerup, i);
                    Singleton<BehaviourModifiersManager>.Instance.RunPowerup(_combatPowerupsPlayer[i].Powerup.ToString(), pinfo, true);
                }
            }

            for (int i = 0; i < _combatPowerupsEnemy.Length; i++)
            {
                if (_combatPowerupsEnemy[i] != null && _combatPowerupsEnemy[i].IsActive)
                {
                    PowerupInfo pinfo = Singleton<MetaSkillManager>.Instance.GetEnemyPowerupValues(_combatPowerupsEnemy[i].Powerup, i);
                    Singleton<BehaviourModifiersManager>.Instance.RunPowerup(_combatPowerupsEnemy[i].Powerup.ToString(), pinfo, false);
                }
            }
        }
        //----------------------------------------
        private void DeadAllyHandler(Fighter fighter, System.EventArgs e)
        {
            // Acts only while a player cast is waiting for input; the dead ally's deck position is
            // found from its HeroId.
            if (fighter is HeroAlly && _powerupWaitingInputCoroutine != null)
            {
                var heroAlly = fighter as HeroAlly;
                int deckInd = HeroesManager.Instance.GetIndInDeck(HeroesManager.Instance.DeckPlayerHeroes, heroAlly.HeroId);
                if (_heroWaitingPowerupDeckIndex == deckInd)
                {
                    // Stopping here means no spawn event, effect, analytics or phase change
                    // follows for that cast.
                    StopCoroutine(_powerupWaitingInputCoroutine);
                    NotifyPowerupCancel(this, null);
                }
            }
        }
        //----------------------------------------
        private IEnumerator WaitForZoneCoroutine(PowerupInfo pinfo, bool isPlayer, int deckInd)
        {
            // Recorded so DeadAllyHandler can tell whether the dying hero owns the pending cast.
            if (isPlayer)
                _heroWaitingPowerupDeckIndex = deckInd;

            PowerupList powerupType;
            if (isPlayer)
                powerupType = Singleton<MetaSkillManager>.Instance.GetAllyPowerupKey(deckInd);
            else
                powerupType = Singleton<MetaSkillManager>.Instance.GetEnemyPowerupKey(deckInd);
  
            if (isPlayer)
            {
               
                // Polls once per frame until the left mouse button is held or the battle leaves
                // the Playing state.
                while (!Input.GetMouseButton(0) && Singleton<GameBattleManager>.Instance.State == GameBattleManager.GameBattleState.Playing)
                {
                    yield return null;
                }

                // If the battle stopped playing while waiting, the cast is abandoned without
                // spawning, applying or starting a phase.
                if (Singleton<GameBattleManager>.Instance.State != GameBattleManager.GameBattleState.Playing)
                    yield break;

                // Converts the pointer's screen position to world space with the main camera and
                // keeps only x and y.
                Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
                pinfo.Position = new Vector2(worldPos.x, worldPos.y);
            }
            else
            {
                // Enemy casts land at a random point in the square from -5 to 5 on each axis.
                pinfo.Position = new Vector2(Random.Range(-5f, 5f), Random.Range(-5f, 5f));
            }
            PowerupManagerEventArgs eventArgs = new PowerupManagerEventArgs(powerupType, pinfo.Position, isPlayer, deckInd);
            NotifyPowerupSpawn(this, eventArgs);

            // Applied once here; timed powerups are reapplied by the combat-modifier handler while
            // they stay active.
            Singleton<BehaviourModifiersManager>.Instance.RunPowerup(powerupType.ToString(), pinfo, isPlayer);

            if (isPlayer)
            {
                // Analytics are sent only for player casts, with the hero data for that deck
                // position.
                HeroData heroData = Singleton<UserManager>.Instance.GetAllyHeroDataById(HeroesManager.Instance.DeckPlayerHeroes[deckInd].HeroId);
                Singleton<PluginsTemplate.Managers.AnalyticsManager>.Instance.SendEventSkillUsed(powerupType.ToString(), heroData);
            }

            if (isPlayer)
            {
                if (_combatPowerupsPlayer[deckInd] != null)
                {
                    // Timed powerups enter the active phase, and CheckInActiveTime starts their
                    // cooldown when it ends; instant ones start cooldown right away.
                    if (_combatPowerupsPlayer[deckInd].HasDuration)
                    {
                        _combatPowerupsPlayer[deckInd].IsActive = true;
                        _combatPowerupsPlayer[deckInd].ActiveTime = TimeUtil.Instance.Now();
                    }
                    else
                    {
                        _combatPowerupsPlayer[deckInd].CurrentCooldDownTime = TimeUtil.Instance.Now();
                        _combatPowerupsPlayer[deckInd].IsCoolingDown = true;
                    }
                }
            }
            else
            {
                // Enemy powerups without a duration leave no state behind.
                if (_combatPowerupsEnemy[deckInd] != null && _combatPowerupsEnemy[deckInd].HasDuration)
                {
                    _combatPowerupsEnemy[deckInd].IsActive = true;
                    _combatPowerupsEnemy[deckInd].ActiveTime = TimeUtil.Instance.Now();
                }
            }
        }
        //----------------------------------------
        //----------------------------------------
        private void NotifyUpdatePowerupStates(PowerupManager p, System.EventArgs e)
        {
            // The null check skips raising the event when nothing is subscribed.
            if (OnUpdatePowerupStates != null)
                OnUpdatePowerupStates(p, e);
        }
        //----------------------------------------
        //----------------------------------------
        private void NotifyPowerupSpawn(PowerupManager p, PowerupManagerEventArgs e)
        {
            if (OnPowerupSpawn != null)
                OnPowerupSpawn(p, e);
        }
        //----------------------------------------
        //----------------------------------------
        private void NotifyPowerupCancel(PowerupManager p, PowerupManagerEventArgs e)
        {
            if (OnPowerupCancel != null)
                OnPowerupCancel(p, e);
        }
        #endregion  /////////////////////////// END INTERNAL FUNCTIONS
    }
}
