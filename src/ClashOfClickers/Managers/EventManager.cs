using TaldeNor.DesignPatterns;
using ClashOfClickers.UI;
using ClashOfClickers.Event;

namespace ClashOfClickers.Managers
{
    /// <summary>
    /// Class used to manage event on the game.
    /// </summary>
    public class EventManager : Singleton<EventManager>
    {
		/// <summary>
		/// Event handler for gem deal gem event change.
		/// </summary>
		public delegate void OnGemDealGemEventChangeHandler(object sender, ItemDealEventArgs e);

		/// <summary>
		/// Event handler for item deal event change.
		/// </summary>
		public delegate void OnItemDealEventChangeHandler(object sender, ItemDealEventArgs e);

		/// <summary>
		/// OnGemDealGemEventChange is triggered when the gem deal gem state of the event changes.
		/// </summary>
		public event OnGemDealGemEventChangeHandler OnGemDealGemEventChange;

		/// <summary>
		/// OnItemDealEventChange is triggered when the item deal state of the event changes.
		/// </summary>
		public event OnItemDealEventChangeHandler OnItemDealEventChange;

        /// <summary>
        /// Cached gem deal gem event status.
        /// An entry is set to true if the event of that pack is currently running.
        /// </summary>
        private bool[] _isGemDealGemActive;

        /// <summary>
        /// Gets the active status of gem deal gem events for the current GemStore profile.
        /// </summary>
        /// <value>The active status of deal events true/false for each pack.</value>
        public bool[] IsGemDealGemActive
        {
            get
            {
                return _isGemDealGemActive;
            }
        }

        /// <summary>
        /// Cached item deal event status.
        /// An entry is set to true if the event of that item is currently running.
        /// </summary>
        private bool[] _isItemDealActive;

        /// <summary>
        /// Gets current item deal event status.
        /// </summary>
        /// <value>The active status of deal events true/false for each item.</value>
        public bool[] IsItemDealActive
        {
            get
            {
                return _isItemDealActive;
            }
        }

        /// <summary>
        /// Deals only advance outside battle, in normal builder mode with the shop screen present,
        /// so a deal that expires mid-battle is switched off at the next qualifying frame.
        /// </summary>
        void Update()
        {   
			//Update events when the game is not battling
			//And when the player is in the builder scene
			if(Singleton<GameBattleManager>.Instance.State != GameBattleManager.GameBattleState.Playing &&
			  BuilderShopMainScreenController.ScreenController != null &&
				Singleton<GameBuilderManager>.Instance.IsModeNormal()) {

					//Update gem deal gem event
					for(int i = 0; i < _isGemDealGemActive.Length; i++) {
						// Packs whose deal is disabled are skipped entirely, so their cached flag
						// keeps its last value and no disable event fires for them.
						if(Singleton<EconomyManager>.Instance.GetShopGems(i).DealGemEnabled)
							CheckGemDealGem(i);
					}

					//Update item deal event
					for(int i = 0; i < _isItemDealActive.Length; i++) {
						if(Singleton<EconomyManager>.Instance.GetShopItems(i).DealEnabled)
							CheckItemDeal(i);
					}
			}
        }

        /// <summary>
        /// Init this instance.
        /// </summary>
        public void Init()
        {
            // Both arrays are sized once from the shop counts; Update walks these lengths, so Init
            // must run before the first Update, and shops added later get no deal tracking.
            _isGemDealGemActive = new bool[Singleton<EconomyManager>.Instance.GetShopGemsCount()];
            _isItemDealActive = new bool[Singleton<EconomyManager>.Instance.GetShopItemsCount()];
        }

        /// <summary>
        /// Check the progress of gem deal gem event.
        /// </summary>
        private void CheckGemDealGem(int indexGemDealGem)
        {
            // The deal window runs from the stored next-event time for DealGemDurationTime
            // minutes, e.g. next event 12:00 with duration 30 ends at 12:30.
            System.DateTime finishDate = Singleton<UserManager>.Instance.GemsExtraGemsNextEvent[indexGemDealGem].AddMinutes(Singleton<EconomyManager>.Instance.GetShopGems(indexGemDealGem).DealGemDurationTime);

            //Checks if gem deal gem is in progress
            if (Singleton<UserManager>.Instance.GemsExtraGemsFisrtEventDateSet[indexGemDealGem] && Singleton<UserManager>.Instance.GemsExtraGemsNextEvent[indexGemDealGem] < TimeUtil.Instance.Now() && finishDate > TimeUtil.Instance.Now())
            {
                // The event fires only on the false-to-true transition, so listeners get one
                // notification per deal start rather than one per frame.
                bool notified = !_isGemDealGemActive[indexGemDealGem];
                _isGemDealGemActive[indexGemDealGem] = true;
                if (notified)
                    EnableGemDealGemEvent(indexGemDealGem);
            }
            else
            {
                // Captures whether the deal was running, so the disable event fires once on the
                // true-to-false transition.
                bool notified = _isGemDealGemActive[indexGemDealGem];
                _isGemDealGemActive[indexGemDealGem] = false;
                if (notified)
                    DisableGemDealGemEvent(indexGemDealGem);

                // Once the start time has passed (the window is over, or the first date has not
                // been scheduled yet), the start time is pushed forward. If the device was away
                // longer than one cycle, it advances one cycle per frame until it is back in the
                // future.
                if (Singleton<UserManager>.Instance.GemsExtraGemsNextEvent[indexGemDealGem] < TimeUtil.Instance.Now())
                    SetGemDealGemEvent(indexGemDealGem);
            }
        }
            
        /// <summary>
        /// Check the progress of the item deal.
        /// </summary>
        private void CheckItemDeal(int indexItemDeal)
        {
            // Same window rule as gem deals, using DealDurationTime minutes from the stored
            // next-event time.
            System.DateTime finishDate = Singleton<UserManager>.Instance.ItemsExtraItemsNextEvent[indexItemDeal].AddMinutes(Singleton<EconomyManager>.Instance.GetShopItems(indexItemDeal).DealDurationTime);

            //checks if there is an active item deal
            if (Singleton<UserManager>.Instance.ItemsExtraItemsFisrtEventDateSet[indexItemDeal] && Singleton<UserManager>.Instance.ItemsExtraItemsNextEvent[indexItemDeal] < TimeUtil.Instance.Now() && finishDate > TimeUtil.Instance.Now())
            {
                // Notify only when the deal turns on, not on every frame it stays active.
                bool notified = !_isItemDealActive[indexItemDeal];
                _isItemDealActive[indexItemDeal] = true;
                if (notified)
                    EnableItemDealEvent(indexItemDeal);
            }
            else
            {
                bool notified = _isItemDealActive[indexItemDeal];
                _isItemDealActive[indexItemDeal] = false;
                if (notified)
                    DisableItemDealEvent(indexItemDeal);

                // Moves the start time forward by one cycle per call; repeated frames catch up
                // after long absences.
                if (Singleton<UserManager>.Instance.ItemsExtraItemsNextEvent[indexItemDeal] < TimeUtil.Instance.Now())
                    SetItemDealEvent(indexItemDeal);
            }
        }

        /// <summary>
        /// Enables the gem deal gem event dispatching OnGemDealGemEventChange with argument set to true.
        /// </summary>
        /// <param name="packId">Pack identifier.</param>
        private void EnableGemDealGemEvent(int packId)
        {
			// A null check so dispatching with no subscribers does not throw.
			if(OnGemDealGemEventChange != null)
                OnGemDealGemEventChange(this, new ItemDealEventArgs(packId, true));
        }

        /// <summary>
        /// Disables the gem deal gem event dispatching OnGemDealGemEventChange with argument set to false.
        /// </summary>
        /// <param name="packId">Pack identifier.</param>
        private void DisableGemDealGemEvent(int packId)
        {
			if(OnGemDealGemEventChange != null)
                OnGemDealGemEventChange(this, new ItemDealEventArgs(packId, false));
        }

        /// <summary>
        /// Enables the item deal event dispatching OnItemDealEventChange with argument set to true
        /// </summary>
        /// <param name="itemID">Item identifier.</param>
        private void EnableItemDealEvent(int itemID)
        {
            if (OnItemDealEventChange != null)
                OnItemDealEventChange(this, new ItemDealEventArgs(itemID, true));
        }

        /// <summary>
        /// Disables the item deal event dispatching OnItemDealEventChange with argument set to false
        /// </summary>
        /// <param name="itemID">Item identifier.</param>
        private void DisableItemDealEvent(int itemID)
        {
            if (OnItemDealEventChange != null)
                OnItemDealEventChange(this, new ItemDealEventArgs(itemID, false));
        }

        /// <summary>
        /// Sets the next gem deal gem event date.
        /// </summary>
        private void SetGemDealGemEvent(int indexGemDealGem)
        {
            // Minutes to add to the current start time.
            int waitTime;

            //Set gem deal gem wait time
            //Checks if gem deal gem has been locked at least once
            if (Singleton<UserManager>.Instance.GemsExtraGemsFisrtEventDateSet[indexGemDealGem])
            {
                // A full cycle is duration plus wait, so the next start lies that far after the
                // previous one, e.g. 30 + 90 = 120 minutes.
                waitTime = Singleton<EconomyManager>.Instance.GetShopGems(indexGemDealGem).DealGemDurationTime + Singleton<EconomyManager>.Instance.GetShopGems(indexGemDealGem).DealGemWaitTime;
            }
            else
            {
                // The first schedule uses its own delay and sets the flag, so later calls use the
                // regular cycle.
                waitTime = Singleton<EconomyManager>.Instance.GetShopGems(indexGemDealGem).DealGemWaitTimeFirstTime;
                Singleton<UserManager>.Instance.GemsExtraGemsFisrtEventDateSet[indexGemDealGem] = true;
            }
            // This adds to the stored time rather than to now, so the deals stay on a fixed grid
            // anchored to the first date.
            Singleton<UserManager>.Instance.GemsExtraGemsNextEvent[indexGemDealGem] = Singleton<UserManager>.Instance.GemsExtraGemsNextEvent[indexGemDealGem].AddMinutes(waitTime);
        }
            
        /// <summary>
        /// Sets the item deal.
        /// </summary>
        private void SetItemDealEvent(int indexItemDeal)
        {
            int waitTime;

            //Checks if items deal has been locked at least once
            if (Singleton<UserManager>.Instance.ItemsExtraItemsFisrtEventDateSet[indexItemDeal])
            {
                // Duration plus wait between consecutive item deal starts.
                waitTime = Singleton<EconomyManager>.Instance.GetShopItems(indexItemDeal).DealDurationTime + Singleton<EconomyManager>.Instance.GetShopItems(indexItemDeal).DealWaitTime;
            }
            else
            {
                // First scheduling: its own delay, and the flag is set so this branch runs only
                // once per item.
                waitTime = Singleton<EconomyManager>.Instance.GetShopItems(indexItemDeal).DealWaitTimeFirstTime;
                Singleton<UserManager>.Instance.ItemsExtraItemsFisrtEventDateSet[indexItemDeal] = true;
            }
            // Advances from the previous start rather than from now, keeping a fixed cycle.
            Singleton<UserManager>.Instance.ItemsExtraItemsNextEvent[indexItemDeal] = Singleton<UserManager>.Instance.ItemsExtraItemsNextEvent[indexItemDeal].AddMinutes(waitTime);
        }
    }
}
