/*
 * Runs the battle HUD screen by reading live unit counts, remaining time and tap state from
 * GameBattleManager and writing them into the BattleHUDScreenView cast in OnScreenLoaded, so
 * OnScreenLoaded must run before any other member touches the view. OnScreenActivate resets
 * per-battle flags and may start the attack-text and combo-bar animations. UpdateStartFight then
 * waits for a tap, once the attack text has finished, to show the hero bar, raise
 * OnTapToFightClicked and start the battle; after that UpdateHUD keeps counts and clock current.
 * OnControlsActivate subscribes to battle, hero and powerup events whose handlers switch hero card
 * states, enemy skill icons, powerup fill bars and the powerup tap label. Hero and powerup buttons
 * are bound by InitHeroButtons to deck slots 0, 1 and 2.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TaldeNor.UI;
using TaldeNor.Audio;
using ClashOfClickers.Documents;
using ClashOfClickers.Managers;
using ClashOfClickers.Pooling;
using ClashOfClickers.Event;

namespace ClashOfClickers.UI
{
	public class BattleHUDScreenController : ScreenController
	{
		#region attributes
        /// <summary>
        /// Raised from UpdateStartFight right before StartPlaying, at most once per accepted
        /// tap-to-fight.
        /// </summary>
        public event Action OnTapToFightClicked;

        /// <summary>
        /// Set only in OnScreenLoaded; every view access in this class depends on it being
        /// non-null.
        /// </summary>
        private BattleHUDScreenView _battleHUDScreenView;

        /// <summary>
        /// Reset to 0 on each activation and set by UpdateComboBar to the combo progress ratio
        /// between 0 and 1.
        /// </summary>
        private float _currentFillAmountValue;
		
		/// <summary>
		/// Last value passed to the view by ShowWarningScreen, so repeated calls with the same
		/// value do not reach the view again.
		/// </summary>
		private bool _warningScreenShowingState;
			
		//tapping feedback vars
		private float _tappingFeedbackT;
		/// <summary>
		/// True while the player-units label is red and pulsing; _tappingFeedbackT holds the
		/// Time.time of the latest tapping frame.
		/// </summary>
		private bool _tappingFeedbackEnabled;
		/// <summary>
		/// Seconds without taps that must pass before the tapping feedback is switched off.
		/// </summary>
		private const float _tappingFeedbackTimeOut = 0.1f;
		
        /// <summary>
        /// Gates the tap-to-fight check in UpdateStartFight; a tap is accepted only while this is
        /// true.
        /// </summary>
        private bool _showAttackTextAnimationFinished;

        /// <summary>
        /// Scratch holder reused by OnUpdatePowerupStatesHandler for each slot's powerup values.
        /// </summary>
        private PowerupInfo _pwInfoAux;

        /// <summary>
        /// Last counts written to the unit labels, so the text is rebuilt only when
        /// GetAlliesRemaining or GetEnemiesRemaining return a different number.
        /// </summary>
        private int _lastAllyUnitsUpdate;
        private int _lastEnemyUnitsUpdate;
        #endregion

       	#region monobehaviours
       	#endregion
		
		#region properties
        public override string SceneName
        {
            get { return "SCR_BattleHUD"; }
        }
        
        public override ScreenManager.PersistenceHint Persistence
        {
            get { return ScreenManager.PersistenceHint.KeepAlways; }
        }
		
		public static BattleHUDScreenController ScreenController
		{
			get
			{
			    // Looks the screen up through ScreenManager on every access rather than caching
			    // it.
			    return ScreenManager.Instance.GetScreen<BattleHUDScreenController>();					
			}
		}

        public Transform BattleHUDScreenViewTransform
        {
            get { return _battleHUDScreenView.transform; }
        }

        public Vector2 ResurrectionBuddiesSpawnFinalPoint
        {
            // anchoredPosition is relative to the RectTransform's anchors, not a world position.
            get { return _battleHUDScreenView.ResurrectionBuddiesFinalPoint.anchoredPosition; }
        }

        public RectTransform[] ResurrectionBuddiesSpawnPoint
        {
            get { return _battleHUDScreenView.ResurrectionBuddiesSpawnPoint; }
        }
        #endregion

		#region public methods
        public override void OnScreenLoaded()
        {
            base.OnScreenLoaded();

            // With "as", a view of any other type yields null and later view accesses would throw.
            _battleHUDScreenView = _screenView as BattleHUDScreenView;

            // Must follow the cast because InitTappingFeedback stops a tween on a view label.
            InitTappingFeedback();
        }
		
	    public override void OnScreenClose()
	    {
	    }
		
        public override void OnScreenDestroy()
        {
        }

        public override void OnScreenActivate()
        {
            // Forces the flag to false so the first ShowWarningScreen(true) of this battle reaches
            // the view.
            _warningScreenShowingState = false;

            _battleHUDScreenView.Init();

            // When the attack text animates, taps are ignored until its completion callback sets
            // the flag; otherwise taps are accepted at once.
            if(GameBattleManager.Instance.ShowAttackTextAnimation)
            {
                _showAttackTextAnimationFinished = false;

                _battleHUDScreenView.AnimateAttackText(true, () =>
                    {
                        _showAttackTextAnimationFinished = true;
                    });
            }
            else
            {
                _showAttackTextAnimationFinished = true;
            }

            if(GameBattleManager.Instance.ShowComboBarAnimation)
            {
                // Refreshes unit labels before the combo bar animates in so it does not show stale
                // counts.
                UpdatePlayerPower();
                UpdateEnemyPower();

                _battleHUDScreenView.AnimateComboBar(true, null);

                // Both values are passed by ref and filled by GetPowerInBattle before being
                // formatted into the power labels.
                CocInt playerBattlePower = (CocInt)0;
                CocInt enemyBattlePower = (CocInt)1;

                EconomyManager.Instance.GetPowerInBattle(ref playerBattlePower, ref enemyBattlePower);

                _battleHUDScreenView.PlayerPower.text = playerBattlePower.ToPrettyString(2);
                _battleHUDScreenView.EnemyPower.text = enemyBattlePower.ToPrettyString(2);
            }

            // Clears any combo fill left from a previous battle.
            _currentFillAmountValue = 0;		

            AudioManager.Instance.PlayAudio(Sounds.AudioBattleMusic,true);
        }

		public override void OnScreenDeactivate()
		{
            // Releases notifications spawned through ShowNotificationElement so none carry over
            // while the screen is inactive.
            GameBattleManager.Instance.NotificationSpawnManager.ReleaseAll();
		}
		
		public override void OnControlsActivate(bool isEnable)
		{
			base.OnControlsActivate(isEnable);
			
            // Each handler is removed before being added, so repeated enable calls leave exactly
            // one subscription; removing an absent delegate is a no-op in C#.
            if(isEnable)
            {
                GameBattleManager.Instance.SpawnGroupAllies -= OnSpawnGroupAlliesHandler;
                GameBattleManager.Instance.SpawnGroupAllies += OnSpawnGroupAlliesHandler;

                GameBattleManager.Instance.AlliesSpawnManager.OnAllyHasWarriorLeft -= OnAllyHasWarriorsLeftHandler;
                GameBattleManager.Instance.AlliesSpawnManager.OnAllyHasWarriorLeft += OnAllyHasWarriorsLeftHandler;

                GameBattleManager.Instance.SpawnHeroAlly -= SpawnHeroAllyHandler;
                GameBattleManager.Instance.SpawnHeroAlly += SpawnHeroAllyHandler;

                GameBattleManager.Instance.SpawnHeroEnemy -= SpawnHeroEnemyHandler;
                GameBattleManager.Instance.SpawnHeroEnemy += SpawnHeroEnemyHandler;

                GameBattleManager.Instance.OnDeadAlly -= DeadAllyHandler;
                GameBattleManager.Instance.OnDeadAlly += DeadAllyHandler;

                GameBattleManager.Instance.OnDeadEnemy -= DeadEnemyHandler;
                GameBattleManager.Instance.OnDeadEnemy += DeadEnemyHandler;

                HeroesManager.Instance.OnHeroRevive -= HeroReviveHandler;
                HeroesManager.Instance.OnHeroRevive += HeroReviveHandler;

                PowerupManager.Instance.OnUpdatePowerupStates -= OnUpdatePowerupStatesHandler;
                PowerupManager.Instance.OnUpdatePowerupStates += OnUpdatePowerupStatesHandler;

                PowerupManager.Instance.OnPowerupSpawn -= OnPowerupSpawnHandler;
                PowerupManager.Instance.OnPowerupSpawn += OnPowerupSpawnHandler;

                PowerupManager.Instance.OnPowerupCancel -= OnPowerupCancelHandler;
                PowerupManager.Instance.OnPowerupCancel += OnPowerupCancelHandler;
            }
            else
            {
                // Disabling removes the same ten handlers that enabling adds.
                GameBattleManager.Instance.SpawnGroupAllies -= OnSpawnGroupAlliesHandler;
                GameBattleManager.Instance.AlliesSpawnManager.OnAllyHasWarriorLeft -= OnAllyHasWarriorsLeftHandler;
                GameBattleManager.Instance.SpawnHeroAlly -= SpawnHeroAllyHandler;
                GameBattleManager.Instance.SpawnHeroEnemy -= SpawnHeroEnemyHandler;
                GameBattleManager.Instance.OnDeadAlly -= DeadAllyHandler;
                GameBattleManager.Instance.OnDeadEnemy -= DeadEnemyHandler;
                HeroesManager.Instance.OnHeroRevive -= HeroReviveHandler;
                PowerupManager.Instance.OnUpdatePowerupStates -= OnUpdatePowerupStatesHandler;
                PowerupManager.Instance.OnPowerupSpawn -= OnPowerupSpawnHandler;
                PowerupManager.Instance.OnPowerupCancel -= OnPowerupCancelHandler;
            }
		}

        public void InitTappingFeedback()
        {
            _tappingFeedbackT = 0;
            _tappingFeedbackEnabled = false;

            // Stops any looping scale tween left on the player-units label and, with the two
            // resets, starts feedback from an off state.
            TweenManager.Instance.TryStopScaleCurve(_battleHUDScreenView.PlayerUnits);
        }

        public void EndGame()
        {
            // Goes through ShowWarningScreen, so the view is only told to hide if the warning is
            // currently shown.
            ShowWarningScreen(false);

            if(GameBattleManager.Instance.ShowComboBarAnimation)
            {
                _battleHUDScreenView.AnimateComboBar(false, null);
            }
        }
		
        public void UpdateStartFight()
        {
            UpdatePlayerPower();
            UpdateEnemyPower();            
            UpdateClock();
                        
            // Starts the fight only when the attack text is done, at least one tap happened last
            // frame and the battle manager is not blocking interaction.
            if(_showAttackTextAnimationFinished && InputManager.Instance.GetLastFrameTaps(true) > 0 && !GameBattleManager.Instance.BlockInteraction)
            {
                if(GameBattleManager.Instance.ShowAttackTextAnimation)
                {
                    _battleHUDScreenView.AnimateAttackText(false, null);
                }

                // The hero bar and its buttons are set up only when the ally has at least one
                // hero.
                if(HeroesManager.Instance.HasAllyAnyHero())
                {
                    _battleHUDScreenView.ShowHeroesBar(true, true);

                    InitHeroButtons();
                }

                if(OnTapToFightClicked != null)
                {
                    OnTapToFightClicked();
                }

                StartPlaying();

                // Clearing the flag makes later frames skip this block, so StartPlaying runs once
                // per activation.
                _showAttackTextAnimationFinished = false;
            }
        }

        /// <summary>
        /// Same refresh as the first three steps of UpdateStartFight, without the tap-to-fight
        /// check.
        /// </summary>
        public void UpdateHUD()
        {
            UpdatePlayerPower();
            UpdateEnemyPower();            
            UpdateClock();
        }
				
		public void ShowWarningScreen(bool show)
		{
			// Acts only on a change of state; for example show true while already shown does
			// nothing.
			if((show && !_warningScreenShowingState) || 
                    (!show && _warningScreenShowingState))
			{
				_battleHUDScreenView.ShowWarningScreen(show);
				_warningScreenShowingState = show;
			}
		}

        public void ShowNotificationElement(PoolObjType poolObjetType, Vector3 iniPos, string text)
        {
            // Notifications are spawned under the HUD view transform at the given initial
            // position.
            GameBattleManager.Instance.NotificationSpawnManager.SpawnNotification(poolObjetType, BattleHUDScreenViewTransform, iniPos, text);
        }
		#endregion
		
		#region private methods
        /// <summary>
        /// Delegates to GameBattleManager; called only after OnTapToFightClicked has been raised.
        /// </summary>
        private void StartPlaying()
        {
            GameBattleManager.Instance.StartPlaying();
        }

        private void UpdatePlayerPower()
        {
            // Running out of units forces "0" without touching the cached count.
            if(GameBattleManager.Instance.AllyOutOfUnits)
            {
                _battleHUDScreenView.PlayerUnits.text = "0";
            }
            else if(_lastAllyUnitsUpdate != GameBattleManager.Instance.GetAlliesRemaining())
            {
                _lastAllyUnitsUpdate = GameBattleManager.Instance.GetAlliesRemaining();
                _battleHUDScreenView.PlayerUnits.text = _lastAllyUnitsUpdate.ToString();
            }

            // Tapping feedback: the first tapping frame turns the label red and starts a looping
            // elastic scale from 2 to 1; each later tapping frame only refreshes the timestamp.
            // Example: with taps until t=5.20, the label reverts on the first call after t=5.30.
            if(GameBattleManager.Instance.TappingLastFrame && !GameBattleManager.Instance.AllyOutOfUnits)
            {
                if(!IsTappingFeedbackEnabled())
                {
                    EnableTappingFeedback();

                    _battleHUDScreenView.PlayerUnits.color = Color.red;

                    // Scale goes from 2 to 1 with EaseOutElastic in loop mode until
                    // TryStopScaleCurve stops it.
                    TweenManager.Instance.NewScaleCurve(_battleHUDScreenView.PlayerUnits, 
                                                        new Vector3(2f, 2f, 2f), new Vector3(1f, 1f, 1f), 0.8f, TweenManager.Easing.EaseOutElastic,
                                                        0.3f,TweenManager.LoopMode.Loop, 100000f);
                }

                _tappingFeedbackT = Time.time;
            }
            else if(IsTappingFeedbackEnabled() && (Time.time - _tappingFeedbackT ) > _tappingFeedbackTimeOut)
            {
                // Reverts only if taps have actually stopped or the ally ran out of units.
                if(GameBattleManager.Instance.AllyOutOfUnits || 
                        !GameBattleManager.Instance.TappingLastFrame)
                {
                    DisableTappingFeedback();

                    // Restores the view's normal power color in place of the red set while
                    // tapping.
                    _battleHUDScreenView.PlayerUnits.color = _battleHUDScreenView.PlayerPowerColor;

                    TweenManager.Instance.TryStopScaleCurve(_battleHUDScreenView.PlayerUnits);
                }
            }
        }

        private void UpdateEnemyPower()
        {
            // Mirrors UpdatePlayerPower for the enemy label, without tapping feedback.
            if(GameBattleManager.Instance.EnemyOutOfUnits)
            {
                _battleHUDScreenView.EnemyUnits.text = "0";
            }
            else if(_lastEnemyUnitsUpdate != GameBattleManager.Instance.GetEnemiesRemaining())
            {
                _lastEnemyUnitsUpdate = GameBattleManager.Instance.GetEnemiesRemaining();
                _battleHUDScreenView.EnemyUnits.text = _lastEnemyUnitsUpdate.ToString();
            }
        }
		
		private void EnableTappingFeedback()
		{
               _tappingFeedbackEnabled = true;
		}
		
		private void DisableTappingFeedback()
		{
               _tappingFeedbackEnabled = false;
		}
		
		private bool HasToShowTappingFeedback()
		{
			// True only while feedback is enabled and less than the timeout has passed since the
			// last tapping frame.
			return _tappingFeedbackEnabled ? (Time.time - _tappingFeedbackT) < _tappingFeedbackTimeOut : false;
		}
		
        private bool IsTappingFeedbackEnabled()
        {
            return _tappingFeedbackEnabled;
        }

		#region dinamic score update
		private void InitClock()
		{
			// The int cast truncates, so a countdown of 59.9 displays "59".
			_battleHUDScreenView.ClockTextProgress.text = ((int)EconomyManager.GlobalParameters.BattleCountDown).ToString();
			_battleHUDScreenView.ClockImageProgress.fillAmount = 1f;
		}
		
		private void UpdateClock()
		{
			_battleHUDScreenView.ClockTextProgress.text = ((int)GameBattleManager.Instance.TimeRemaining).ToString();
			// Fill is remaining time over the full countdown; 45 of 60 seconds gives 0.75.
			_battleHUDScreenView.ClockImageProgress.fillAmount = GameBattleManager.Instance.TimeRemaining/EconomyManager.GlobalParameters.BattleCountDown;
		}

		private void UpdateComboBar()
		{
			if(GameBattleManager.Instance.AlliesStartedSpawning)
			{
                // Casting both to float avoids integer division; step 3 of 12 gives 0.25 instead
                // of 0.
                _currentFillAmountValue = (float)GameBattleManager.Instance.CurrentComboGlobalStep / (float)GameBattleManager.Instance.TotalComboSteps;
            }
		}
		#endregion

		#endregion

		#region handlers
		private void OnSpawnGroupAlliesHandler(object sender, EventArgs e)
		{
		}
		
		private void OnAllyHasWarriorsLeftHandler(bool hasUnitsLeft)
		{
			if(!hasUnitsLeft)
			{
			}
		}

        #region Powerups
        /// <summary>
        /// Buttons 0 to 2 map to deck slots 0 to 2 through ButtonPowerupCallback.
        /// </summary>
        private void OnButtonPowerup0Click()
        {
            ButtonPowerupCallback(0);
        }

        private void OnButtonPowerup1Click()
        {
            ButtonPowerupCallback(1);
        }

        private void OnButtonPowerup2Click()
        {
            ButtonPowerupCallback(2);
        }

        /// <summary>
        /// When the slot's powerup can be used, shows the tap label, tries the powerup and
        /// subscribes SpawnSound once; the label is hidden again by the spawn or cancel handler.
        /// </summary>
        private void ButtonPowerupCallback(int deckInd)
        {
            if (PowerupManager.Instance.CanUsePowerup(deckInd, true))
            {
                _battleHUDScreenView.PowerUpTapLabel.gameObject.SetActive(true);
                PowerupManager.Instance.TryUsePowerup(deckInd, true);
                // Remove-then-add keeps a single SpawnSound subscription even after several clicks
                // before a spawn.
                PowerupManager.Instance.OnPowerupSpawn -= SpawnSound;
                PowerupManager.Instance.OnPowerupSpawn += SpawnSound;
            }
        }

        private void SpawnSound(PowerupManager p, PowerupManagerEventArgs e)
        {
            // Powerup kinds without a case play no sound but still unsubscribe below.
            switch (e.PowerUp)
            {
                case PowerupManager.PowerupList.METEOR_POWERUP:
            AudioManager.Instance.PlayAudio(Sounds.AudioPowerUpMeteor, false);
                    break;
                case PowerupManager.PowerupList.POND_POISON_POWERUP:
            AudioManager.Instance.PlayAudio(Sounds.AudioPowerUpPond, false);
                    break;
                case PowerupManager.PowerupList.DIVINE_HEALING_POWERUP:
            AudioManager.Instance.PlayAudio(Sounds.AudioPowerUpHealing, false);
                    break;
                case PowerupManager.PowerupList.RESURRECTION_POWERUP:
            AudioManager.Instance.PlayAudio(Sounds.AudioPowerUpResurrection, false);
                    break;
            }
            // SpawnSound removes itself, so it plays only for the first spawn after a click.
            PowerupManager.Instance.OnPowerupSpawn -= SpawnSound;
        }

        /// <summary>
        /// Each of the three slots is handled the same way. Cooling down gives a fill of one minus
        /// elapsed over cooldown, so 3 s into a 12 s cooldown gives 0.75, draining toward 0. Active
        /// gives a full bar. An empty slot or an idle powerup gives 0. Slot i drives
        /// BattleHeroDeckButton i+1.
        /// </summary>
        private void OnUpdatePowerupStatesHandler(PowerupManager pwManager, EventArgs e)
        {
            if (pwManager.CombatPowerupsPlayer[0] != null && pwManager.CombatPowerupsPlayer[0].IsCoolingDown)
            {
                TimeSpan difTime = TimeUtil.Instance.Now() - pwManager.CombatPowerupsPlayer[0].CurrentCooldDownTime;
                _pwInfoAux = MetaSkillManager.Instance.GetAllyPowerupValues(0);
                // If no powerup values are found, the button's fill is left as it was.
                if (_pwInfoAux != null)
                {
                    _battleHUDScreenView.BattleHeroDeckButton1.SetPowerupFillAmount(1 - (float)difTime.TotalSeconds / (float)_pwInfoAux.CooldownDuration);
                }
            }
            else if (pwManager.CombatPowerupsPlayer[0] != null && pwManager.CombatPowerupsPlayer[0].IsActive)
            {
                // difTime is computed here but the active state always shows a full bar.
                TimeSpan difTime = TimeUtil.Instance.Now() - pwManager.CombatPowerupsPlayer[0].ActiveTime;
                _pwInfoAux = MetaSkillManager.Instance.GetAllyPowerupValues(0);
                if (_pwInfoAux != null)
                    _battleHUDScreenView.BattleHeroDeckButton1.SetPowerupFillAmount(1f);
            }
            else
            {
                _battleHUDScreenView.BattleHeroDeckButton1.SetPowerupFillAmount(0);
            }

            if (pwManager.CombatPowerupsPlayer[1] != null && pwManager.CombatPowerupsPlayer[1].IsCoolingDown)
            {
                TimeSpan difTime = TimeUtil.Instance.Now() - pwManager.CombatPowerupsPlayer[1].CurrentCooldDownTime;
                _pwInfoAux = MetaSkillManager.Instance.GetAllyPowerupValues(1);
                if (_pwInfoAux != null)
                {
                    _battleHUDScreenView.BattleHeroDeckButton2.SetPowerupFillAmount(1 - (float)difTime.TotalSeconds / (float)_pwInfoAux.CooldownDuration);
                }
            }
            else if (pwManager.CombatPowerupsPlayer[1] != null && pwManager.CombatPowerupsPlayer[1].IsActive)
            {
                TimeSpan difTime = TimeUtil.Instance.Now() - pwManager.CombatPowerupsPlayer[1].ActiveTime;
                _pwInfoAux = MetaSkillManager.Instance.GetAllyPowerupValues(1);
                if (_pwInfoAux != null)
                    _battleHUDScreenView.BattleHeroDeckButton2.SetPowerupFillAmount(1f);
            }
            else
            {
                _battleHUDScreenView.BattleHeroDeckButton2.SetPowerupFillAmount(0);
            }

            if (pwManager.CombatPowerupsPlayer[2] != null && pwManager.CombatPowerupsPlayer[2].IsCoolingDown)
            {
                TimeSpan difTime = TimeUtil.Instance.Now() - pwManager.CombatPowerupsPlayer[2].CurrentCooldDownTime;
                _pwInfoAux = MetaSkillManager.Instance.GetAllyPowerupValues(2);
                if (_pwInfoAux != null)
                {
                    _battleHUDScreenView.BattleHeroDeckButton3.SetPowerupFillAmount(1 - (float)difTime.TotalSeconds / (float)_pwInfoAux.CooldownDuration);
                }
            }
            else if (pwManager.CombatPowerupsPlayer[2] != null && pwManager.CombatPowerupsPlayer[2].IsActive)
            {
                TimeSpan difTime = TimeUtil.Instance.Now() - pwManager.CombatPowerupsPlayer[2].ActiveTime;
                _pwInfoAux = MetaSkillManager.Instance.GetAllyPowerupValues(2);
                if (_pwInfoAux != null)
                    _battleHUDScreenView.BattleHeroDeckButton3.SetPowerupFillAmount(1f);
            }
            else
            {
                _battleHUDScreenView.BattleHeroDeckButton3.SetPowerupFillAmount(0);
            }
        }
        #endregion

        #region heroes
        private void ButtonHero0Click()
        {
            ButtonHeroCallback(0);
        }

        private void ButtonHero1Click()
        {
            ButtonHeroCallback(1);
        }

        private void ButtonHero2Click()
        {
            ButtonHeroCallback(2);
        }

        private void ButtonHeroCallback(int deckInd)
        {
            // A HeroId of -1 marks an empty deck slot; such clicks do nothing.
            HeroDeckPlayer heroPlayer = HeroesManager.Instance.DeckPlayerHeroes[deckInd];
            if (heroPlayer.HeroId != -1)
            {
                if (HeroesManager.Instance.CanSpawnAllyHero(deckInd))
                {
                    GameBattleManager.Instance.NotifySpawnHeroAlly(heroPlayer.HeroId);
                    // The fight sound is chosen by the type of the ally hero data looked up by id.
                    AudioManager.Instance.PlayAudio(HeroAssetsManager.Instance.GetHeroFightSound((int)UserManager.Instance.GetAllyHeroDataById(heroPlayer.HeroId).Type), false);
                }
            }
        }

        /// <summary>
        /// Maps slots 0, 1 and 2 to the three deck buttons; any other index returns null.
        /// </summary>
        private BattleHeroDeckButton GetHeroCard(int deckInd)
        {
            switch (deckInd)
            {
                case 0:
                    return _battleHUDScreenView.BattleHeroDeckButton1;
                case 1:
                    return _battleHUDScreenView.BattleHeroDeckButton2;
                case 2:
                    return _battleHUDScreenView.BattleHeroDeckButton3;
            }
            return null;
        }

        private void InitHeroButtons()
        {
            // Each button gets its slot's hero id, slot index, hero click callback and powerup
            // click callback.
            _battleHUDScreenView.BattleHeroDeckButton1.Configure(HeroesManager.Instance.DeckPlayerHeroes[0].HeroId, 
                0, ButtonHero0Click, OnButtonPowerup0Click);
            _battleHUDScreenView.BattleHeroDeckButton2.Configure(HeroesManager.Instance.DeckPlayerHeroes[1].HeroId, 
                1, ButtonHero1Click, OnButtonPowerup1Click);
            _battleHUDScreenView.BattleHeroDeckButton3.Configure(HeroesManager.Instance.DeckPlayerHeroes[2].HeroId, 
                2, ButtonHero2Click, OnButtonPowerup2Click);
        }

        private void SpawnHeroAllyHandler(GameBattleManager g, SpawnHeroEventArgs e)
        {
            // Finds which player deck slot the spawned hero occupies and marks that card as in
            // battle.
            int deckInd = HeroesManager.Instance.GetIndInDeck(HeroesManager.Instance.DeckPlayerHeroes, e.HeroId);
            BattleHeroDeckButton heroCard = GetHeroCard(deckInd);
            heroCard.SetState(BattleHeroDeckButton.HeroState.IN_BATTLE);
        }

        private void SpawnHeroEnemyHandler(GameBattleManager g, SpawnHeroEventArgs e)
        {
            // Each enemy hero owns two skill positions starting at deckInd*2, tracked separately
            // for two groups selected by the first ModifyEnemySkills argument. Only passive skills
            // are placed. A skill that does not affect its owner goes to the true group at
            // startInd1, and one that does goes to the false group at startInd2. Example: deckInd
            // 1 makes both counters start at 2. If skill 1 is not self-affecting, it lands at
            // true/2 and startInd1 becomes 3. If skill 2 is self-affecting, it lands at false/2
            // and startInd2 becomes 3.
            int deckInd = HeroesManager.Instance.GetIndInDeck(HeroesManager.Instance.DeckEnemyHeroes, e.HeroId);
            DocHero hero = EconomyManager.Instance.GetHeroes(HeroesManager.Instance.DeckEnemyHeroes[deckInd].HeroType);
            int startInd1 = deckInd * 2;
            int startInd2 = deckInd * 2;
            
            if (hero.Skill1Type == (int)HeroesManager.SkillType.Passive)
            {
                string modi1 = EconomyManager.Instance.GetBehaviourModifiers(hero.Skill1).Type;
                // Enum.Parse throws ArgumentException if the modifier type string is not a
                // HeroSkill member name.
                var behSkill1 = (BehaviourModifiersManager.HeroSkill)Enum.Parse(typeof(BehaviourModifiersManager.HeroSkill), modi1);
                bool isSkillActiveA1 = !BehaviourModifiersManager.Instance.IsSkillAffectingSelf(behSkill1);
                _battleHUDScreenView.ModifyEnemySkills(isSkillActiveA1, isSkillActiveA1 ? startInd1 : startInd2, 
                    true, (HeroesManager.SkillType)hero.Skill1Type, hero.Skill1);
                // Only the counter of the group just used advances; non-passive skills advance
                // neither.
                startInd1 += isSkillActiveA1 ? 1 : 0;
                startInd2 += isSkillActiveA1 ? 0 : 1;
            }
            if (hero.Skill2Type == (int)HeroesManager.SkillType.Passive)
            {
                string modi2 = EconomyManager.Instance.GetBehaviourModifiers(hero.Skill2).Type;
                var behSkill2 = (BehaviourModifiersManager.HeroSkill)Enum.Parse(typeof(BehaviourModifiersManager.HeroSkill), modi2);
                bool isSkillActiveA2 = !BehaviourModifiersManager.Instance.IsSkillAffectingSelf(behSkill2);
                _battleHUDScreenView.ModifyEnemySkills(isSkillActiveA2, isSkillActiveA2 ? startInd1 : startInd2, 
                    true, (HeroesManager.SkillType)hero.Skill2Type, hero.Skill2);
                startInd1 += isSkillActiveA2 ? 1 : 0;
                startInd2 += isSkillActiveA2 ? 0 : 1;
            }
            if (hero.Skill3Type == (int)HeroesManager.SkillType.Passive)
            {
                string modi3 = EconomyManager.Instance.GetBehaviourModifiers(hero.Skill3).Type;
                var behSkill3 = (BehaviourModifiersManager.HeroSkill)Enum.Parse(typeof(BehaviourModifiersManager.HeroSkill), modi3);
                bool isSkillActiveA3 = !BehaviourModifiersManager.Instance.IsSkillAffectingSelf(behSkill3);
                _battleHUDScreenView.ModifyEnemySkills(isSkillActiveA3, isSkillActiveA3 ? startInd1 : startInd2, 
                    true, (HeroesManager.SkillType)hero.Skill3Type, hero.Skill3);
                startInd1 += isSkillActiveA3 ? 1 : 0;
                startInd2 += isSkillActiveA3 ? 0 : 1;
            }
        }

        /// <summary>
        /// Only hero allies change a card; other dead fighters are ignored.
        /// </summary>
        private void DeadAllyHandler(Fighter fighter, EventArgs e)
        {
            if (fighter is HeroAlly)
            {
                HeroAlly ally = (fighter as HeroAlly);
                int deckInd = HeroesManager.Instance.GetIndInDeck(HeroesManager.Instance.DeckPlayerHeroes, ally.HeroId);
                BattleHeroDeckButton heroCard = GetHeroCard(deckInd);
                heroCard.SetState(BattleHeroDeckButton.HeroState.DEAD);
            }
        }

        private void DeadEnemyHandler(Fighter fighter, EventArgs e)
        {
            if (fighter is HeroEnemy)
            {
                // Clears both skill positions of the dead enemy hero in both groups by passing
                // false as the third argument.
                int deckInd = HeroesManager.Instance.GetIndInDeck(HeroesManager.Instance.DeckEnemyHeroes, (fighter as HeroEnemy).GetHeroId());
                int startInd = deckInd * 2;
                _battleHUDScreenView.ModifyEnemySkills(true, startInd, false, HeroesManager.SkillType.Passive, 0);
                _battleHUDScreenView.ModifyEnemySkills(true, startInd + 1, false, HeroesManager.SkillType.Passive, 0);
                _battleHUDScreenView.ModifyEnemySkills(false, startInd, false, HeroesManager.SkillType.Passive, 0);
                _battleHUDScreenView.ModifyEnemySkills(false, startInd + 1, false, HeroesManager.SkillType.Passive, 0);
            }
        }

        private void HeroReviveHandler(HeroesManager sender, EventArgs e, int heroId)
        {
            // A revived hero's card returns to the in-battle state, undoing DEAD from
            // DeadAllyHandler.
            int deckInd = HeroesManager.Instance.GetIndInDeck(HeroesManager.Instance.DeckPlayerHeroes, heroId);
            BattleHeroDeckButton heroCard = GetHeroCard(deckInd);
            heroCard.SetState(BattleHeroDeckButton.HeroState.IN_BATTLE);
        }
        #endregion

        private void OnPowerupSpawnHandler(PowerupManager sender, PowerupManagerEventArgs e)
        {
            // Hides the tap label shown by ButtonPowerupCallback once the powerup actually spawns.
            _battleHUDScreenView.PowerUpTapLabel.gameObject.SetActive(false);
        }

        private void OnPowerupCancelHandler(PowerupManager sender, PowerupManagerEventArgs e)
        {
            // A cancelled powerup hides the tap label too, so it never stays on after a failed
            // use.
            _battleHUDScreenView.PowerUpTapLabel.gameObject.SetActive(false);
        }
		#endregion
	}
}
