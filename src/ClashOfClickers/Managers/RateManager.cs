/*
 * Decides when to show the rate-the-game popup and records the player's answer. Update polls
 * CheckState, a state machine that starts in INIT and waits in FIRSTDAY, RESTDAYS or POSTPONED
 * until timing thresholds from EconomyManager are met. In PREPARESHOWING it then waits for calm
 * play conditions and a builder screen event before opening the popup. The answer methods count
 * each answer combination on the user and send an analytics event, and the two closing methods set
 * _userAnswer so the machine can move on to COMPLETED or POSTPONED. Init must run first to compute
 * the end of the first day and subscribe to screen transitions.
 */
using UnityEngine;
using System;
using Facebook.Unity;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using TaldeNor.Audio;
using PluginsTemplate.Managers;
using ClashOfClickers.Pooling;
using ClashOfClickers.Event;
using static ClashOfClickers.Documents.User;
using UnityEngine.SceneManagement;
using ClashOfClickers.UI;

namespace ClashOfClickers.Managers
{
	public class RateManager : Singleton<RateManager>
	{

		float _updateDelta;
		float _lastUpdateT;

		/// <summary>
		/// Label for what triggered the popup, sent with each analytics event; the screen
		/// transition handler sets it.
		/// </summary>
		string _detonator = string.Empty;

		private enum RateMeState
		{
			INIT,
			FIRSTDAY,
			RESTDAYS,
			POSTPONED,
			PREPARESHOWING,
			SHOWING,
			SHOWINGCOMPLETED,
			COMPLETED
		}

		/// <summary>
		/// The state CheckState acts on; it starts at INIT, the enum default.
		/// </summary>
		RateMeState _currentState;
		RateMeState _auxState;

		DateTime _calmConditionsStartedTime;
		DateTime _firstPlayDateEnd;

		bool _calmConditionsStart;
		bool _eventHappened;
		bool _userAnswer;
		bool _isOpen;

		public RateManager()
		{
		}

		void Update()
		{
			// Runs CheckState once more than _updateDelta seconds have passed since the last run.
			if ((Time.time - _lastUpdateT) > _updateDelta) 
			{

				CheckState ();

				_lastUpdateT = Time.time;
			}
		}

		public void Init()
		{
			// End of the first day, 24 hours after the first play date; the rest-days check
			// measures from this point.
			_firstPlayDateEnd = UserManager.Instance.FirstPlayDate.AddHours (24);

			if (CheckFirstDay ()) {

				// Each Init within the first 24 hours counts one more first-day session toward
				// RateNumSessionsFirstDay.
				UserManager.Instance.CurrentNumSessionsFirstDay++;
				
			}

			UserManager.Instance.SavePlayerData (false);

			// Unsubscribing first keeps the handler from being added twice if Init runs again.
			ScreenManager.Instance.OnScreenTransitionEnd -= OnScreenTransitionEnd;

			ScreenManager.Instance.OnScreenTransitionEnd += OnScreenTransitionEnd;

		}

		public void Rate()
		{

			PluginsTemplate.Managers.SocialManager.Instance.ShowRateUs ();

			// Marks rating as done, so this showing ends in COMPLETED and later INIT checks go
			// straight to COMPLETED.
			UserManager.Instance.RateCompleted = true;

			UserManager.Instance.SavePlayerData (false);

			// The counter for this answer is read, incremented and saved back, and the new total
			// goes to analytics.
			int solTimes = UserManager.Instance.GetRateComboSolutionTimes (RateComboSolution.Yes_Yes) + 1;

			UserManager.Instance.SetRateComboSolutionTimes (RateComboSolution.Yes_Yes, solTimes);

			PluginsTemplate.Managers.AnalyticsManager.Instance.SendEventPopupRating ("Yes_Yes", _detonator,
				UserManager.Instance.NumberTimesPopUpRateShown,GetHoursSinceInstall(), solTimes);	
		}

		public void Feedback()
		{

			PluginsTemplate.Managers.SocialManager.Instance.ShowMail ();

			int solTimes = UserManager.Instance.GetRateComboSolutionTimes (RateComboSolution.No_Yes) + 1;

			UserManager.Instance.SetRateComboSolutionTimes (RateComboSolution.No_Yes, solTimes);

			PluginsTemplate.Managers.AnalyticsManager.Instance.SendEventPopupRating ("No_Yes", _detonator,
					UserManager.Instance.NumberTimesPopUpRateShown,GetHoursSinceInstall(), solTimes);	
		
		}

		public void OpenMainPanel()
		{
			// _isOpen keeps the popup from opening twice; only SHOWINGCOMPLETED clears it.
			if (!_isOpen) {

				PopupsScreenController.EnjoyingPopup.Show (true, true, null);

				_isOpen = true;
			}

		}

		public void CloseFeedbackPanel()
		{

			_userAnswer = true;

			int solTimes = UserManager.Instance.GetRateComboSolutionTimes (RateComboSolution.No_No) + 1;

			UserManager.Instance.SetRateComboSolutionTimes (RateComboSolution.No_No, solTimes);

			PluginsTemplate.Managers.AnalyticsManager.Instance.SendEventPopupRating ("No_No", _detonator,
					UserManager.Instance.NumberTimesPopUpRateShown,GetHoursSinceInstall(), solTimes);	

		}

		public void CloseRatingPanel()
		{

			_userAnswer = true;

			int solTimes = UserManager.Instance.GetRateComboSolutionTimes (RateComboSolution.Yes_No) + 1;

			UserManager.Instance.SetRateComboSolutionTimes (RateComboSolution.Yes_No, solTimes);

			PluginsTemplate.Managers.AnalyticsManager.Instance.SendEventPopupRating ("Yes_No", _detonator,
					UserManager.Instance.NumberTimesPopUpRateShown,GetHoursSinceInstall(), solTimes);	

		}

		void OnScreenTransitionEnd (ScreenController screenController, bool isTransitionIn)
		{
			// A builder event counts when the builder HUD finishes transitioning in with no reward
			// pending, or when the builder reward screen finishes transitioning out.
			if (isTransitionIn) {

				if (!UserManager.Instance.GiveReward) {

					if (screenController == BuilderHUDScreenController.ScreenController) {

						_detonator = "Builder";

						_eventHappened = true;

					}

				}

			}
			else {
				if (screenController == BuilderRewardScreenController.ScreenController) {

					_detonator = "Builder";

					_eventHappened = true;

				}
			}
		}

		void CheckState()
		{

			_auxState = _currentState;

			// At most one state change happens per call, so INIT takes one poll to move on.
			switch (_currentState) {

			case RateMeState.INIT:

				if (!UserManager.Instance.RateCompleted) {


					// A player who postponed skips the first-day and rest-day rules and waits on
					// the postponed timer instead.
					if (UserManager.Instance.RatePostponed) {

						_currentState = RateMeState.POSTPONED;

					} else {

						if (CheckFirstDay()) {
							_currentState = RateMeState.FIRSTDAY;

						} else {
							_currentState = RateMeState.RESTDAYS;

						}
					}
				
				}
				else {
				
					_currentState = RateMeState.COMPLETED;
				
				}

				break;

			case RateMeState.FIRSTDAY:

				if (!CheckFirstDay()) {

					_currentState = RateMeState.RESTDAYS;

				}
				else {

					// On the first day the popup needs both enough sessions and enough seconds
					// since this launch of the app.
					if (CheckFirstDayShowConditions()) {
					
						_currentState = RateMeState.PREPARESHOWING;

					}
				}

				break;


			case RateMeState.RESTDAYS:

				if (CheckRestDaysShowConditions()) {
				
					_currentState = RateMeState.PREPARESHOWING;

				}

				break;

			case RateMeState.POSTPONED:

				if (CheckPostponedShowConditions()) {

					_currentState = RateMeState.PREPARESHOWING;

				}

				break;

			case RateMeState.PREPARESHOWING:

				// The builder event must happen while in this state, because the waiting states
				// clear _eventHappened on every poll.
				if (CheckCalmConditionsTime() && _eventHappened) {
				
					_currentState = RateMeState.SHOWING;

				}

				break;

			case RateMeState.SHOWING:

				// An answer from a closing method ends the showing; the flag is reset so the next
				// showing needs a new answer.
				if (_userAnswer) {

					_userAnswer = false;

					_currentState = RateMeState.SHOWINGCOMPLETED;

				}
				else {

					// The shown counter is raised and saved once per opening, because
					// OpenMainPanel sets _isOpen and this branch is then skipped while the panel
					// stays open.
					if (!_isOpen) {

						//save
						UserManager.Instance.NumberTimesPopUpRateShown++;
						UserManager.Instance.SavePlayerData(false);
							
						OpenMainPanel();
					}

				}

				break;

			case RateMeState.SHOWINGCOMPLETED:

				// Calm timing restarts, so the next showing needs the full calm delay again.
				_calmConditionsStart = false;

				_calmConditionsStartedTime = TimeUtil.Instance.Now();

				if (UserManager.Instance.RateCompleted) {
				
					_currentState = RateMeState.COMPLETED;

				}
				else {

					// If the player has not rated, the popup is postponed and the current time is
					// saved as the start of the postponed wait.
					UserManager.Instance.RatePostponed = true;

					UserManager.Instance.PopUpRateLastShown =  TimeUtil.Instance.Now();

					UserManager.Instance.SavePlayerData(false);
				
					_currentState = RateMeState.POSTPONED;

				}

				// Cleared so the next showing can open the panel again and needs a new event.
				_isOpen = false;
				_eventHappened = false;

				break;
			}


			// In the waiting states any event seen is dropped, so only events after reaching
			// PREPARESHOWING can trigger a showing.
			switch (_currentState) {

			case RateMeState.INIT:
			case RateMeState.FIRSTDAY:
			case RateMeState.RESTDAYS:
			case RateMeState.POSTPONED:
				_eventHappened = false;
				break;
			}
		}

		bool CheckFirstDay()
		{
			// 86400 seconds is 24 hours from the first play date.
			return (TimeUtil.Instance.Now() - UserManager.Instance.FirstPlayDate).TotalSeconds < 86400;

		}

		bool CheckFirstDayShowConditions()
		{

			// Time.realtimeSinceStartup counts seconds since this launch of the app, so the time
			// threshold applies per run, not to total play time.
			return  UserManager.Instance.CurrentNumSessionsFirstDay >= EconomyManager.GlobalParameters.RateNumSessionsFirstDay &&
				Time.realtimeSinceStartup >= EconomyManager.GlobalParameters.RateNumSecondsFirstDay ;
		}


		bool CheckRestDaysShowConditions()
		{
			// Seconds since the first day ended, negative while still on day one; for example, a
			// setting of 3600 allows showing one hour after day one ends.
			return EconomyManager.GlobalParameters.RateSecondsAfterFirstDay <= (TimeUtil.Instance.Now() - _firstPlayDateEnd).TotalSeconds ;

		}

		bool CheckPostponedShowConditions()
		{

			// Measured from PopUpRateLastShown, which is set when the previous showing was
			// postponed.
			return  EconomyManager.GlobalParameters.RateSecondsAfterFirstDayPopUpShown <= (TimeUtil.Instance.Now() - UserManager.Instance.PopUpRateLastShown).TotalSeconds;

		}

		bool CheckPlayerStage()
		{
			return UserManager.Instance.Stage >= EconomyManager.GlobalParameters.RateMinimumStage;

		}

		bool CheckCalmConditions()
		{

			// Calm means no reward pending, the tutorial finished and a stage of at least
			// RateMinimumStage.
			if (!UserManager.Instance.GiveReward
				&& UserManager.Instance.CurrentTutorial == TutorialState.DONE
				&& CheckPlayerStage()) {

				return true;

			} 

			return false;
		}

		bool CheckCalmConditionsTime()
		{
		
			// The timer starts on the first calm poll and resets whenever calm breaks. For
			// example, with a 30 second delay this returns true from the first poll more than 30
			// seconds after calm began, provided calm held throughout.
			if (CheckCalmConditions ()) {

				if (!_calmConditionsStart) {

					_calmConditionsStart = true;

					_calmConditionsStartedTime = TimeUtil.Instance.Now ();
				}

				if (_calmConditionsStart) {
				
					if ((TimeUtil.Instance.Now() - _calmConditionsStartedTime).TotalSeconds >
						EconomyManager.GlobalParameters.RateCalmConditionsDelay) {

						return true;

					}
				}
			
			}
			else {

				_calmConditionsStart = false;
			
			}

			return false;
		}

		int GetHoursSinceInstall()
		{

			// The cast truncates, so 47.9 hours reports 47.
			int hoursD = (int)(TimeUtil.Instance.Now() - UserManager.Instance.FirstPlayDate).TotalHours;

			return hoursD;
		}

	}

}
