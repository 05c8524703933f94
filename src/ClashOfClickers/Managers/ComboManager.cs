using UnityEngine;
using TaldeNor.DesignPatterns;
namespace ClashOfClickers.Managers
{
	/// <summary>
	/// A combo manager that controls the combo level up and down
	/// </summary>
	public class ComboManager
	{
		#region Events

		public delegate void ComboLevelUpEventHandler(int comboLevel);
		public event ComboLevelUpEventHandler OnComboLevelUp;
		public event ComboLevelUpEventHandler OnComboLevelDown;

		#endregion

		#region Public enums

		public enum ComboType
		{
			Fight,
			Totem
		};

		private int _comboLv;			// Combo level (0 -> Combos.Length-1)
		private int _comboStep;			// Combo step in the combo level (0 -> Step.length-1)
		private int _taps;				// Taps recorded before the new combo step
		private int _tapsPrev;			// Taps recorded in the last frame to check if the player is tapping
		private int _lastFrameTaps;		// Taps per frame
		private bool _tapping;			// Check if the player is tapping in the current frame
		private float _time;			// Time recorded since the step started
		private int _globalStep;
		private int _totalSteps;
		private ComboType _comboType;

		#endregion

		#region Properties

		public ComboManager(ComboType type)
		{
			_comboType = type;

			_totalSteps = 0;
			// The last combo level is left out of the sum, since steps there never advance the
			// global step further.
			for (int i = 0; i < CombosLength()-1; ++i) 
			{
				_totalSteps += StepsLength(i);
			}
		}

		public int GlobalStep{ get { return _globalStep; } }
		public int TotalSteps{ get { return _totalSteps; } }

		public int ComboLv{ get { return _comboLv; } }
		public int NumCombos{ get { return CombosLength(); } }
		public bool TappingLastFrame{ get { return _tapping; } }
		public int LastFrameTaps { get { return _lastFrameTaps; } }

		#endregion

		/// <summary>
		/// Method to init the combo manager
		/// </summary>
		public void Init()
		{
			_comboLv = 0;
			_comboStep = 0;
			_taps = 0;
			_tapsPrev = -1;
			_tapping = false;

			_time = Time.time;

			_globalStep = 0;

		}

		/// <summary>
		/// Checks the player's input
		/// </summary>
		private void UpdateInput()
		{
			if (_comboType == ComboType.Fight) {
				_taps += Singleton<InputManager>.Instance.GetLastFrameTaps (true);
			} else {
				_taps += Singleton<InputManager>.Instance.GetLastFrameTapsOfZone ("TapZone", true);
			}
		}

		/// <summary>
		/// Updates the combo logic
		/// </summary>
		public void UpdateCombo()
		{		
			if(
				(_comboType == ComboType.Fight && Singleton<GameBattleManager>.Instance.State == GameBattleManager.GameBattleState.Playing) ||
				(_comboType == ComboType.Totem && Singleton<GameBuilderManager>.Instance.State == GameBuilderManager.GameBuilderState.Playing)	
			)
			{
				//Update the player's input
				UpdateInput();
					
				//Check if the player is still tapping
				_tapping = _taps == _tapsPrev ? false : true;

				//Compute the taps this frame
				_lastFrameTaps = _taps - _tapsPrev;
				
				//Check if its a successful step
				if(StepSuccess())
				{
					//Check if is the last step
					if(LastStep())
					{
						//Check if is the last combo level
						if(!LastCombo())
						{
							_comboStep = 0;		
							_globalStep++;
							_comboLv++;	
								
							//Level up callback
							if(OnComboLevelUp != null)
							{
								OnComboLevelUp(_comboLv);		
							}
						}
					}
					else //There are still remaining steps
					{
						_comboStep++;	
						_globalStep++;							
					}

					//Reset taps and time
					_taps = 0;
					// The step timer restarts on success, so the timeout measures time spent in
					// the current step only.
					_time = Time.time;
				}
				//Its not a successful step, perhaps we have to reset combo or delete a step
				else if(StepTimeout())
				{				
					//Check if it was the first step of the combo level					
					if(FistStep())
					{
						//Check if is the first combo level
						if(!FistCombo())
						{
							_comboLv--;	
							// Dropping a level lands on that level's last step, so one more
							// timeout only removes a step, not a whole level.
							_comboStep = StepsLength(_comboLv)-1;
							_globalStep--;
							
							//Level down callback
							if(OnComboLevelDown != null)
							{
								OnComboLevelDown(_comboLv);		
							}
						}
						else if(ComboLv > 0)
						{
							_comboLv = 0;
							_comboStep = 0;
							// Clamped so the global step never goes below zero.
							_globalStep = _globalStep <= 0 ? 0 : _globalStep-1;
							
							//Level down callback
							if(OnComboLevelDown != null)
							{
								OnComboLevelDown(_comboLv);		
							}
						}
					}
					else
					{
						_comboStep--;		
						_globalStep--;
					}

					//Reset taps and time
					_taps = 0;
					_time = Time.time;
				}
				
				
				//Add the active taps on the last frame
				_tapsPrev = _taps;
			}
		}

		/// <summary>
		/// Gets the steps length of a determined combo level
		/// </summary>
		/// <returns>The length.</returns>
		/// <param name="numCombo">Combo level</param>
		public int StepsLength(int numCombo)
		{
			if (_comboType == ComboType.Fight) {
				// Out-of-range levels give 0 steps instead of throwing; the constructor sums
				// lengths through this.
				if (numCombo < 0 || numCombo >= CombosLength ()) {
					return 0;
				}
				else
				{
					return Singleton<EconomyManager>.Instance.ComboFight.Combos[numCombo].StepTaps.Length;
				}
			} else {
				if (numCombo < 0 || numCombo >= CombosLength ()) {
					return 0;
				}
				else 
				{
					return Singleton<EconomyManager>.Instance.ComboTotem.Combos[numCombo].StepTaps.Length;
				}
			}
		}

		#region Private methods

		/// <summary>
		/// Check if is the last combo
		/// </summary>
		/// <returns><c>true</c>, if last combo was, <c>false</c> otherwise.</returns>
		public bool LastCombo()
		{
			// Any level at or above the last index counts as last, so an overshoot still stops
			// level-ups.
			return _comboLv >= CombosLength()-1;
		}

		/// <summary>
		/// Cancels the combo, it starts from 0
		/// </summary>
		public void CancelCombo()
		{
			// Taps and the step timer are kept, so the current step's time keeps running after a
			// cancel.
			_comboLv = 0;
			_comboStep = 0;
			_globalStep = 0;

			//Level down callback
			if(OnComboLevelDown != null)
			{
				OnComboLevelDown(_comboLv);		
			}
		}

		/// <summary>
		/// Is a successful step?
		/// </summary>
		/// <returns><c>true</c>, if the step of a determined combo is success, <c>false</c> otherwise.</returns>
		bool StepSuccess()
		{
			return _taps >= Taps() ? true : false;
		}

		/// <summary>
		/// Is a step time loss?
		/// </summary>
		/// <returns><c>true</c>, if step time the player is losing the combo, <c>false</c> otherwise.</returns>
		bool StepTimeout()
		{
			// Strictly greater: a step that lasts exactly StepTime does not time out yet.
			return (Time.time - _time > StepTime() ? true : false);
		}

		/// <summary>
		/// Is the fist step?
		/// </summary>
		/// <returns><c>true</c>, if the step is the first step of the actual combo level, <c>false</c> otherwise.</returns>
		bool FistStep()
		{
			return _comboStep <= 0 ? true : false;
		}

		/// <summary>
		/// Check if it is the last step
		/// </summary>
		/// <returns><c>true</c>, if the step is the last step of the actual combo level, <c>false</c> otherwise.</returns>
		bool LastStep()
		{
			return _comboStep >= StepsLength(_comboLv)-1 ? true : false;
		}

		bool FistCombo()
		{
			return _comboLv <= 0 ? true : false;
		}

		/// <summary>
		/// Return the combos size
		/// </summary>
		/// <returns>Number of combos</returns>
		int CombosLength()
		{
			if (_comboType == ComboType.Fight) {
				return Singleton<EconomyManager>.Instance.ComboFight.Combos.Length;
			} else {
				return Singleton<EconomyManager>.Instance.ComboTotem.Combos.Length;
			}
		}

		/// <summary>
		/// Return the step time in the actual combo and step
		/// </summary>
		/// <returns>The time.</returns>
		float StepTime()
		{
			if (_comboType == ComboType.Fight) {
				return Singleton<EconomyManager>.Instance.ComboFight.Combos [_comboLv].StepTime;
			} else {
				// Totem time is scaled by both bonuses, for example modifier 0.2 and bonus 0.5
				// turn a 2 s step into 2 × 1.2 × 1.5 = 3.6 s.
				return (1.0f + Singleton<BehaviourModifiersManager>.Instance.ComboTimeModifierValue) * (1.0f + Singleton<OfferingManager>.Instance.TemporalBonusCombo) * Singleton<EconomyManager>.Instance.ComboTotem.Combos [_comboLv].StepTime;
			}
		}

		/// <summary>
		/// Return the number of taps to pass the inexchange step
		/// </summary>
		/// <returns>The tap.</returns>
		int Taps()
		{
			if (_comboType == ComboType.Fight) {
				// Indexes by the current level and step, so both must stay within the combo
				// tables.
				return Singleton<EconomyManager>.Instance.ComboFight.Combos [_comboLv].StepTaps [_comboStep];
			} else {
				return Singleton<EconomyManager>.Instance.ComboTotem.Combos [_comboLv].StepTaps [_comboStep];
			}
		}
		#endregion

	}
}
