/*
 * Runs the merchant screen, where each offer sits in a row that the player unlocks with a rewarded
 * ad and then opens as a chest. On load it builds the row pool and refills rows from the offering
 * indices saved in UserManager's pending lists. It then listens for new merchandise from
 * OfferingManager, and each new offer fills the first free row in the view-ad state. Watching the
 * ad marks the row open and saves the offering's index as pending; opening the row removes that
 * index and starts the chest sequence. The chest sequence is a small state machine in
 * _stateOpenedReward, driven by taps on the reward overlay, a coroutine and the optional 2x ad
 * callback. Input and ad-close handlers are attached and detached in OnControlsActivate.
 */
using System.Collections;
using ClashOfClickers.Documents;
using ClashOfClickers.Managers;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using PluginsTemplate.Managers;
using Reports;
using UnityEngine;
using UnityEngine.EventSystems;
namespace ClashOfClickers.UI
{
	public class BuilderMerchantScreenController : ScreenController
	{
		/// <summary>
		/// Row state codes passed to MerchantRowControl.ConfigMerchantRow and
		/// ChangeStateMerchantRow. They are instance fields reached through the static
		/// ScreenController, so the view reads them the same way; ROW_STATE_HIDE keeps the default
		/// value 0.
		/// </summary>
		public int ROW_STATE_VIEWAD = 1;
		public int ROW_STATE_OPEN = 2;
		public int ROW_STATE_HIDE;

		private BuilderMerchantScreenView _builderMerchantScreenView;

		/// <summary>
		/// Row whose ad or chest is in progress. OnPlayAdButtonClick and OnOpenButtonClick set it,
		/// and the ad callbacks and the reward-overlay tap handler read it.
		/// </summary>
		private MerchantRowControl _selectedMerchantRow;

		/// <summary>
		/// Chest step: 0 is a closed chest waiting for a tap, 1 shows the normal reward, 2 shows
		/// the doubled reward after the 2x ad, and 3 means busy or finished, so taps are ignored.
		/// </summary>
		private int _stateOpenedReward;

		public override string SceneName
		{
			get { return "SCR_BuilderMerchant"; }
		}

		public override ScreenManager.PersistenceHint Persistence
		{
			get { return ScreenManager.PersistenceHint.KeepAlways; }
		}

		/// <summary>
		/// Resolved through ScreenManager on every access rather than cached.
		/// </summary>
		public static BuilderMerchantScreenController ScreenController
		{
			get { return ScreenManager.Instance.GetScreen<BuilderMerchantScreenController>(); }
		}

		public BuilderMerchantScreenView BuilderMerchantScreenView
		{
			get { return _builderMerchantScreenView; }
		}

		#region Public methods

		public override void OnScreenLoaded()
		{
			base.OnScreenLoaded();

			_builderMerchantScreenView = _screenView as BuilderMerchantScreenView;
			_builderMerchantScreenView.Init();
			// Rows must exist before the pending offerings below are placed into them.
			_builderMerchantScreenView.InstantiateMerchantRowPrefabs();

			// Saved offerings are restored before new merchandise is requested, so they claim free
			// rows first. The handler is attached before OfflineManagementNewMerchandise runs, so
			// any OnNewMerchandise raised during that call reaches this screen.
			OfflineManagementPendingMerchandise();
			// Removing before adding leaves a single subscription even if the screen loads more
			// than once.
			OfferingManager.Instance.OnNewMerchandise -= OnNewMerchandiseHandler;
			OfferingManager.Instance.OnNewMerchandise += OnNewMerchandiseHandler;
			OfferingManager.Instance.OfflineManagementNewMerchandise();
			// Both rewarded ads are prefetched so the row button and the 2x button can show them.
			AdsManager.Instance.Fetch("Ad-Reward-Merchant", AdType.Rewarded);
			AdsManager.Instance.Fetch("Ad-Reward-Merchant-2x", AdType.Rewarded);
		}

		public override void OnScreenClose()
		{
		}

		public override void OnScreenDestroy()
		{
		}

		public override void OnScreenActivate()
		{
			AnalyticsManager.Instance.SendScreen("MenuMerchant", true);
			BreadCrumbsReport.Log("MenuMerchant");

			AudioManager.Instance.PlayAudio(Sounds.MerchantButton);
			AudioManager.Instance.PlayAudio(Sounds.MerchantAmbient, true);

			// Refreshes the text of every occupied row each time the screen is shown.
			UpdateRows();
			// Hides the reward overlay so a chest sequence left unfinished is not shown again when
			// the screen reopens.
			_builderMerchantScreenView.RewardObject.SetActive(false);
		}

		public override void OnScreenDeactivate()
		{
			AudioManager.Instance.StopAudio(Sounds.MerchantAmbient);
		}

		public override void OnControlsActivate(bool isEnable)
		{
			base.OnControlsActivate(isEnable);
			// Uses the same remove-then-add pattern, so repeated enable calls keep one handler
			// each; the else branch detaches all five handlers.
			if (isEnable)
			{
				_builderMerchantScreenView.RewardControlInput.OnInputClickEvent -= OnCloseRewardButtonClick;
				_builderMerchantScreenView.RewardControlInput.OnInputClickEvent += OnCloseRewardButtonClick;

				_builderMerchantScreenView.CloseButton.OnInputDownEvent -= OnCloseButtonClick;
				_builderMerchantScreenView.CloseButton.OnInputDownEvent += OnCloseButtonClick;

				_builderMerchantScreenView.Reward2xButton.OnInputDownEvent -= OnReward2xButtonClick;
				_builderMerchantScreenView.Reward2xButton.OnInputDownEvent += OnReward2xButtonClick;

				AdsManager.Instance.GetCallbacks("Ad-Reward-Merchant", AdType.Rewarded).OnClose -= OnPlayAdCallback;
				AdsManager.Instance.GetCallbacks("Ad-Reward-Merchant", AdType.Rewarded).OnClose += OnPlayAdCallback;

				AdsManager.Instance.GetCallbacks("Ad-Reward-Merchant-2x", AdType.Rewarded).OnClose -= OnReward2xCallback;
				AdsManager.Instance.GetCallbacks("Ad-Reward-Merchant-2x", AdType.Rewarded).OnClose += OnReward2xCallback;
			}
			else
			{
				_builderMerchantScreenView.RewardControlInput.OnInputClickEvent -= OnCloseRewardButtonClick;
				_builderMerchantScreenView.CloseButton.OnInputDownEvent -= OnCloseButtonClick;
				_builderMerchantScreenView.Reward2xButton.OnInputDownEvent -= OnReward2xButtonClick;

				AdsManager.Instance.GetCallbacks("Ad-Reward-Merchant", AdType.Rewarded).OnClose -= OnPlayAdCallback;
				AdsManager.Instance.GetCallbacks("Ad-Reward-Merchant-2x", AdType.Rewarded).OnClose -= OnReward2xCallback;
			}
		}

		/// <summary>
		/// Moves a row from the free pool to the occupied pool. Remove does nothing if the row is
		/// absent, and Add does not check for duplicates.
		/// </summary>
		public void AddMerchantRow(MerchantRowControl m)
		{
			_builderMerchantScreenView.MerchantOccupiedRowsList.Add(m);
			_builderMerchantScreenView.MerchantAvaliableRowsList.Remove(m);
		}

		/// <summary>
		/// Inverse of AddMerchantRow: returns the row to the free pool.
		/// </summary>
		public void RemoveMerchantRow(MerchantRowControl m)
		{
			_builderMerchantScreenView.MerchantOccupiedRowsList.Remove(m);
			_builderMerchantScreenView.MerchantAvaliableRowsList.Add(m);
		}

		#endregion

		#region Local methods

		/// <summary>
		/// Discard path: hides the row, tells OfferingManager to discard, and reports the offer's
		/// description and value to analytics.
		/// </summary>
		private void OnDiscardButtonClick(MerchantRowControl m)
		{
			AudioManager.Instance.PlayAudio(Sounds.AudioUIButtonDisabled);
			m.ChangeStateMerchantRow(ROW_STATE_HIDE);
			OfferingManager.Instance.DiscardReward();
			AnalyticsManager.Instance.SendEventMerchant(false, false, m.CurrentDocOfferingExtended.docOffering.Description, m.CurrentDocOfferingExtended.docOffering.Val);
		}

		/// <summary>
		/// Remembers the row so OnPlayAdCallback knows which offer the ad was for. Fetching right
		/// after Show gets the next ad ready.
		/// </summary>
		private void OnPlayAdButtonClick(MerchantRowControl m)
		{
			AudioManager.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);
			_selectedMerchantRow = m;
			AdsManager.Instance.Show("Ad-Reward-Merchant", AdType.Rewarded);
			AdsManager.Instance.Fetch("Ad-Reward-Merchant", AdType.Rewarded);
		}

		/// <summary>
		/// Runs when the merchant ad closes. It opens the row and records the offering's index in
		/// EconomyManager.Offerings, so OfflineManagementPendingMerchandise can rebuild the row on
		/// a later load.
		/// </summary>
		private void OnPlayAdCallback()
		{
			_selectedMerchantRow.ChangeStateMerchantRow(ROW_STATE_OPEN);
			// Chooses the list by duration: for example, Time 30 goes to the temporal list and
			// Time 0 to the instant list.
			if (_selectedMerchantRow.CurrentDocOfferingExtended.docOffering.Time > 0f)
			{
				UserManager.Instance.PendingTemporalOfferings.Add(EconomyManager.Instance.Offerings.IndexOf(_selectedMerchantRow.CurrentDocOfferingExtended.docOffering));
			}
			else
			{
				UserManager.Instance.PendingInstantOfferings.Add(EconomyManager.Instance.Offerings.IndexOf(_selectedMerchantRow.CurrentDocOfferingExtended.docOffering));
			}
		}

		/// <summary>
		/// Resets the overlay to a closed chest: sprite 0, Animator on, 2x button and description
		/// hidden, tap prompt shown. The index leaves its pending list because the offer is now
		/// being claimed; List.Remove drops only the first matching index.
		/// </summary>
		private void OnOpenButtonClick(MerchantRowControl m)
		{
			_selectedMerchantRow = m;
			_stateOpenedReward = 0;
			_builderMerchantScreenView.Chest.sprite = _builderMerchantScreenView.SpritesChest[0];
			_builderMerchantScreenView.Chest.GetComponent<Animator>().enabled = true;
			_builderMerchantScreenView.Reward2xButton.gameObject.SetActive(false);
			_builderMerchantScreenView.RewardDescription.SetActive(false);
			_builderMerchantScreenView.TapToOpenObject.SetActive(true);
			_builderMerchantScreenView.RewardObject.SetActive(true);
			_builderMerchantScreenView.ScreenFlash.SetActive(false);

			if (m.CurrentDocOfferingExtended.docOffering.Time > 0f)
			{
				UserManager.Instance.PendingTemporalOfferings.Remove(
					EconomyManager.Instance.Offerings.IndexOf(m.CurrentDocOfferingExtended.docOffering));
			}
			else
			{
				UserManager.Instance.PendingInstantOfferings.Remove(
					EconomyManager.Instance.Offerings.IndexOf(m.CurrentDocOfferingExtended.docOffering));
			}
		}

		/// <summary>
		/// Each tap on the reward overlay advances the chest state; nothing happens when no row is
		/// selected.
		/// </summary>
		private void OnCloseRewardButtonClick(IControlInput controlInput, PointerEventData eventData)
		{
			if (_selectedMerchantRow != null)
			{
				switch (_stateOpenedReward)
				{
				case 0:
					// State 3 is set before the coroutine starts, so taps during the animation
					// cannot start a second transition.
					_stateOpenedReward = 3;
					StartCoroutine(StartTransitionAnimation());
					break;
				case 1:
					// false gives the normal value; case 2 passes true after the 2x ad.
					OfferingManager.Instance.GiveReward(_selectedMerchantRow.CurrentDocOfferingExtended, false);
					_builderMerchantScreenView.RewardObject.SetActive(false);
					_selectedMerchantRow.ChangeStateMerchantRow(ROW_STATE_HIDE);
					_stateOpenedReward = 3;
					break;
				case 2:
					OfferingManager.Instance.GiveReward(_selectedMerchantRow.CurrentDocOfferingExtended, true);
					_builderMerchantScreenView.RewardObject.SetActive(false);
					_selectedMerchantRow.ChangeStateMerchantRow(ROW_STATE_HIDE);
					_stateOpenedReward = 3;
					break;
				default:
					break;
				}
			}
		}

		/// <summary>
		/// Plays the flash and waits for its clip length. It then stops the Animator and resets the
		/// rotation so the chest is not left tilted, and shows the open sprite and the reward
		/// description.
		/// </summary>
		private IEnumerator StartTransitionAnimation()
		{
			AudioManager.Instance.PlayAudio(Sounds.MerchantChest);
			_builderMerchantScreenView.ScreenFlash.SetActive(true);
			yield return new WaitForSeconds(_builderMerchantScreenView.ScreenFlash.GetComponent<Animation>().clip.length);
			_builderMerchantScreenView.TapToOpenObject.SetActive(false);
			_builderMerchantScreenView.Chest.GetComponent<Animator>().enabled = false;
			_builderMerchantScreenView.Chest.rectTransform.localRotation = Quaternion.identity;
			_builderMerchantScreenView.Chest.sprite = _builderMerchantScreenView.SpritesChest[1];

			_builderMerchantScreenView.RewardDescriptionText.text = TextsInGameData.Instance.GetOfferingName(_selectedMerchantRow.CurrentDocOfferingExtended.docOffering.OfferKind);
			_builderMerchantScreenView.RewardDescriptionIcon.sprite = _selectedMerchantRow.DescriptionIcon;
			_builderMerchantScreenView.RewardDescriptionValue.text = OfferingManager.Instance.OfferingInfoFuncs[_selectedMerchantRow.CurrentDocOfferingExtended.docOffering.OfferKind].Invoke(_selectedMerchantRow.CurrentDocOfferingExtended.docOffering.Val);
			_builderMerchantScreenView.RewardDescription.SetActive(true);

			// The 2x button shows only when Enable2x is nonzero and Random.value, which lies in
			// [0,1], falls below Probability2x. For example, 0.25 shows it about one time in four,
			// and 0 never shows it.
			if (_selectedMerchantRow.CurrentDocOfferingExtended.docOffering.Enable2x != 0 && UnityEngine.Random.value < _selectedMerchantRow.CurrentDocOfferingExtended.docOffering.Probability2x)
			{
				_builderMerchantScreenView.Reward2xButton.gameObject.SetActive(true);
			}
			// From now on a tap claims the normal reward, unless the 2x callback moves the state
			// to 2 first.
			_stateOpenedReward = 1;
		}

		private void OnCloseButtonClick(IControlInput controlInput, PointerEventData eventData)
		{
			AudioManager.Instance.PlayAudio(Sounds.AudioUIPanelClose);
			ScreenManager.Instance.CloseScreen(this);
		}

		private void OnReward2xButtonClick(IControlInput controlInput, PointerEventData eventData)
		{
			AudioManager.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);
			AnalyticsManager.Instance.SendEventRewardedAds("Rewarded", "Mercader", _selectedMerchantRow.CurrentDocOfferingExtended.docOffering.Description, _selectedMerchantRow.CurrentDocOfferingExtended.docOffering.Val, true);
			AdsManager.Instance.Show("Ad-Reward-Merchant-2x", AdType.Rewarded);
			AdsManager.Instance.Fetch("Ad-Reward-Merchant-2x", AdType.Rewarded);
		}

		/// <summary>
		/// After the 2x ad closes, the description shows Val2x instead of Val. The button is hidden
		/// so it cannot be used again, and state 2 makes the next tap grant the doubled reward.
		/// </summary>
		private void OnReward2xCallback()
		{
			_builderMerchantScreenView.RewardDescriptionText.text = TextsInGameData.Instance.GetOfferingName(_selectedMerchantRow.CurrentDocOfferingExtended.docOffering.OfferKind);
			_builderMerchantScreenView.RewardDescriptionIcon.sprite = _selectedMerchantRow.DescriptionIcon;
			_builderMerchantScreenView.RewardDescriptionValue.text = OfferingManager.Instance.OfferingInfoFuncs[_selectedMerchantRow.CurrentDocOfferingExtended.docOffering.OfferKind].Invoke(_selectedMerchantRow.CurrentDocOfferingExtended.docOffering.Val2x);
			_builderMerchantScreenView.Reward2xButton.gameObject.SetActive(false);
			_stateOpenedReward = 2;
		}

		/// <summary>
		/// Fills the first free row in the view-ad state, with its icon taken from
		/// MerchantIconsSprite by OfferKind. This handler does not itself move the row to the
		/// occupied list. When no row is free, it leaves the offer unshown.
		/// </summary>
		private void OnNewMerchandiseHandler(DocOfferingExtended sender, System.EventArgs e)
		{
			if (_builderMerchantScreenView.MerchantAvaliableRowsList.Count > 0)
			{
				_builderMerchantScreenView.MerchantAvaliableRowsList[0].ConfigMerchantRow(ScreenController.ROW_STATE_VIEWAD, 
					_builderMerchantScreenView.MerchantIconsSprite[sender.docOffering.OfferKind], null, OnDiscardButtonClick, OnPlayAdButtonClick, OnOpenButtonClick, null,
					sender);
			}
		}

		/// <summary>
		/// Restores temporal offerings first, then instant ones, each into the first free row in
		/// the open state. Indices beyond the free rows are skipped but stay in the pending lists.
		/// </summary>
		private void OfflineManagementPendingMerchandise()
		{
			for (int i = 0; i < UserManager.Instance.PendingTemporalOfferings.Count; i++)
			{
				if (_builderMerchantScreenView.MerchantAvaliableRowsList.Count > 0)
				{
					MerchantRowControl m = _builderMerchantScreenView.MerchantAvaliableRowsList[0];
					DocOffering d = EconomyManager.Instance.GetOfferings(UserManager.Instance.PendingTemporalOfferings[i]);
					DocOfferingExtended doe = new DocOfferingExtended(d);
					m.ConfigMerchantRow(ScreenController.ROW_STATE_OPEN, _builderMerchantScreenView.MerchantIconsSprite[doe.docOffering.OfferKind], null, OnDiscardButtonClick, OnPlayAdButtonClick, OnOpenButtonClick, null, doe);

					// Moving the row to the end of the sibling list places it after rows already
					// shown.
					m.transform.SetAsLastSibling();
					m.transform.gameObject.SetActive(true);
					// AddMerchantRow takes m out of the free list, so index 0 points at the next
					// free row on the next pass.
					ScreenController.AddMerchantRow(m);
				}
			}
			for (int i = 0; i < UserManager.Instance.PendingInstantOfferings.Count; i++)
			{
				if (_builderMerchantScreenView.MerchantAvaliableRowsList.Count > 0)
				{
					MerchantRowControl m = _builderMerchantScreenView.MerchantAvaliableRowsList[0];
					DocOffering d = EconomyManager.Instance.GetOfferings(UserManager.Instance.PendingInstantOfferings[i]);
					DocOfferingExtended doe = new DocOfferingExtended(d);
					m.ConfigMerchantRow(ScreenController.ROW_STATE_OPEN, _builderMerchantScreenView.MerchantIconsSprite[doe.docOffering.OfferKind], null, OnDiscardButtonClick, OnPlayAdButtonClick, OnOpenButtonClick, null, doe);

					m.transform.SetAsLastSibling();
					m.transform.gameObject.SetActive(true);
					ScreenController.AddMerchantRow(m);
				}
			}
		}

		private void UpdateRows()
		{
			int count = _builderMerchantScreenView.MerchantOccupiedRowsList.Count;
			for (int i = 0; i < count; i++)
			{
				_builderMerchantScreenView.MerchantOccupiedRowsList[i].UpdateTexts();
			}
		}

		#endregion
	}
}
