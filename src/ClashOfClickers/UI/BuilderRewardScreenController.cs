/*
 * Runs the post-battle reward screen, where the player taps to break a totem. Activation hides the
 * HUD elements, initializes BattleRewardManager and the view, and resets the two break flags.
 * Update turns any frame with taps into a hit while the totem is intact, and the first hit
 * notifies GameBuilderManager. Each hit rolls whether it is a final shot, which collects the
 * reward and any critical bonus. Once the view reports the totem broken, the total is shown and
 * reported, the player data is saved and the screen closes. Deactivation restores the HUD and
 * notifies GameBuilderManager.
 */
using UnityEngine;
using TaldeNor.UI;
using TaldeNor.Audio;
using Reports;
using TaldeNor.DesignPatterns;
using ClashOfClickers.Managers;
using ClashOfClickers.Pooling;
using System;
using PluginsTemplate.Managers;

namespace ClashOfClickers.UI
{
    public class BuilderRewardScreenController : ScreenController
    {
        public enum ItemType { NULL, APPLE, MEAD };
        public enum PowerUpType { NULL, POWERUP1, POWERUP2, POWERUP3, POWERUP4 };
        public enum CritRewardType { NULL, ITEM, POWERUP, HARD_CURRENCY, DOUBLE_REWARD };

        //----------------------------

        private BuilderRewardScreenView _builderRewardScreenView;

        //----------------------------

        bool _isTotemBroken = false;

        //----------------------------

        bool _playerStartetBreakingTotem = false;

        //----------------------------
        #region Sets and Gets

        public override string SceneName { get { return "SCR_BuilderReward"; } }
        public override ScreenManager.PersistenceHint Persistence { get { return ScreenManager.PersistenceHint.UnloadAlways; } }

        /// <summary>
        /// The controller is looked up through ScreenManager on every access rather than cached.
        /// </summary>
        public static BuilderRewardScreenController ScreenController
        {
            get { return Singleton<ScreenManager>.Instance.GetScreen<BuilderRewardScreenController>(); }
        }

        /// <summary>
        /// Update uses this static flag as its gate. It is set on activation and cleared on
        /// deactivation, so taps only count while the screen is active.
        /// </summary>
        public static bool IsActive { get; set; }

        #endregion

        //----------------------------
        //----------------------------
        #region Overrides Methods

        public override void OnScreenLoaded()
        {
            base.OnScreenLoaded();

            // assign the view for direct access
            _builderRewardScreenView = _screenView as BuilderRewardScreenView;
        }

        public override void OnScreenClose()
        {
        }

        public override void OnScreenDestroy()
        {
        }

        public override void OnScreenActivate()
        {
            IsActive = true;

            Singleton<AnalyticsManager>.Instance.SendScreen("RewardScreen", true);
            BreadCrumbsReport.Log("RewardScreen");

            // The fight button and down bar are hidden only when those menus are allowed, and
            // OnScreenDeactivate mirrors the same checks when showing them again.
            if(UserManager.Instance.AllowBuilderMenu[(int)UserManager.BuilderButtonType.Fight])
                BuilderHUDScreenController.ScreenController.ShowFightButton(false);

            BuilderHUDScreenController.ScreenController.ActivateBuildingCharactersWidget(false);
            BuilderHUDScreenController.ScreenController.ActivateOfferingWidget(false);
            BuilderHUDScreenController.ScreenController.ShowBackButton(false);

            if (UserManager.Instance.AllowBuilderMenu[(int)UserManager.BuilderButtonType.DownBar])
                BuilderHUDMenuScreenController.ScreenController.ShowButtons(false, false);

            // init the battle rewards
            BattleRewardManager.Instance.Init();

            // setup the UI
            _builderRewardScreenView.Init();

            // Both flags are reset on each activation, so reopening the screen starts a new totem
            // and sends a new start-breaking notification.
            _isTotemBroken = false;
            _playerStartetBreakingTotem = false;
        }

        public override void OnScreenDeactivate()
        {
            IsActive = false;

            if (UserManager.Instance.AllowBuilderMenu[(int)UserManager.BuilderButtonType.Fight])
                BuilderHUDScreenController.ScreenController.ShowFightButton(true);

            BuilderHUDScreenController.ScreenController.ActivateBuildingCharactersWidget(true);
            BuilderHUDScreenController.ScreenController.ActivateOfferingWidget(true);

            if (UserManager.Instance.AllowBuilderMenu[(int)UserManager.BuilderButtonType.DownBar])
                BuilderHUDMenuScreenController.ScreenController.ShowButtons(true, true);

            // Restoring the HUD and refreshing the temple happen before GameBuilderManager is told
            // the reward screen has closed.
            BuilderScreenController.ScreenController.UpdateTemple();

            GameBuilderManager.Instance.NotifyCloseReward(this, EventArgs.Empty);
        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);
        }

        private void Update()
        {
            if (IsActive)
            {
                // Any number of taps in one frame counts as a single hit, and hits stop once the
                // totem is broken.
                if (InputManager.Instance.GetLastFrameTaps(true) > 0)
                {
                    if (!_isTotemBroken)
                    {
                        OnDestroyTotemZoneClick();

                        if (!_playerStartetBreakingTotem)
                        {
                            _playerStartetBreakingTotem = true;
                            GameBuilderManager.Instance.NotifyStartBreakingTotem(this, EventArgs.Empty);
                        }
                    }
                }
            }
        }
        #endregion

        //----------------------------
        //----------------------------
        #region Zone Clicked

        private void OnDestroyTotemZoneClick()
        {
            UserManager.Instance.GiveReward = false;

            bool hitFinalShot = false;
            // The roll is a value from 0 to 1, and only values above 0.75 make a final shot, about
            // one hit in four. A roll of 0.8 is a final shot, and a roll of 0.5 is an ordinary hit
            // worth zero.
            float hitFinalShotChance = UnityEngine.Random.Range(0f, 1f);
            if(hitFinalShotChance > 0.75f)
                hitFinalShot = true;

            CocInt accReward = new CocInt("0");

            // verify the final hit and get the accumulate in the hits
            if (hitFinalShot)
            {
                // The second argument is true when the next piece to break is the last one or
                // beyond. With 5 pieces and NextRewardPieceToBreakIndex 4, it is true.
                accReward = BattleRewardManager.Instance.GiveBasicReward(_builderRewardScreenView.RewardPiecesNumber, (_builderRewardScreenView.NextRewardPieceToBreakIndex >= _builderRewardScreenView.RewardPiecesNumber - 1));
                // The critical hit must be determined before it is applied, because
                // ActivateCritReward changes accReward through ref using the result.
                BattleRewardManager.Instance.DetermineCritHit();
                BattleRewardManager.Instance.ActivateCritReward(ref accReward);
            }

            // The view decides whether this hit breaks the totem, and is given the amount and crit
            // info to display.
            _isTotemBroken = _builderRewardScreenView.HitTotem(hitFinalShot, accReward, BattleRewardManager.Instance.CritRewardInfo);

            // verify the totem is broken
            if (_isTotemBroken == true)
            {
                // The payout shown and reported is the sum of the accumulated reward and the
                // accumulated critical reward held by BattleRewardManager.
                CocInt resourcesToSend = BattleRewardManager.Instance.AccumulatedReward + BattleRewardManager.Instance.AccumulatedRewardCritic;

                BuilderHUDScreenController.ScreenController.ShowNotificationElement(PoolObjType.NotificationElementC2Big, new Vector3(0, -500, 0), "+" + resourcesToSend.ToPrettyString(2));

                // The first argument reports whether the amount is not negative, and the current
                // Resource2 balance is sent alongside it.
                AnalyticsManager.Instance.SendEventBalanceCurrency(!resourcesToSend.IsNegative, "Totem", "C2", resourcesToSend.ToString(), UserManager.Instance.Resource2.ToString());

                // Player data is saved before the screen closes, and closing then triggers
                // OnScreenDeactivate.
                UserManager.Instance.SavePlayerData(false);

                AudioManager.Instance.PlayAudio(Sounds.AudioTotemReward, false);

                ScreenManager.Instance.CloseScreen(70, new ScreenTransitionAlpha());

                BuilderHUDScreenController.ScreenController.CheckShowStarterPackPopup();
            }
        }
        #endregion
    }
}
