/*
 * Drives the hero selection panel: it pages through hero cards, shows a hero's info when its card
 * is clicked, and lets the player drag cards onto three deck slots or remove them. The view
 * reports card clicks and drags through callbacks given to it at load time. Button clicks and
 * drops arrive through control-input events that are wired only while controls are enabled. Deck
 * changes go through HeroesManager, and the current slots are read back from
 * UserManager.IdsDeckPlayerHeroes. After each change the view's panel is refreshed. One field
 * holds the id of the card being dragged and ties the begin, drop, cancel and end steps together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using TaldeNor.Audio;
using ClashOfClickers.Managers;
using PluginsTemplate.Managers;
using ClashOfClickers.Documents;
using ClashOfClickers.Event;
using Reports;
using static ClashOfClickers.Documents.User;


namespace ClashOfClickers.UI
{
    /// <summary>
    /// A <see cref="ScreenController"/> that is used to control the select hero screen.
    /// </summary>
    public class BuilderPanelHeroesScreenController : ScreenController
    {
        #region Public class

        /// <summary>
        /// Returns the scene name of select hero 
        /// </summary>
        public override string SceneName { get { return "SCR_BuilderPanelHeroes"; } }

        /// <summary>
        /// Returns persistence hint of select hero screen
        /// </summary>
        public override ScreenManager.PersistenceHint Persistence { get { return ScreenManager.PersistenceHint.KeepAlways; } }

        /// <summary>
        /// Returns the screen controller of select hero screen.
        /// </summary>
        public static BuilderPanelHeroesScreenController ScreenController
        {
            // Looks the screen up in the ScreenManager on every access, so it is only useful once
            // the screen has been loaded.
            get { return Singleton<ScreenManager>.Instance.GetScreen<BuilderPanelHeroesScreenController>(); }
        }
        #endregion

        #region Life cycle

        /// <summary>
        /// Start screen settings
        /// </summary>
        public override void OnScreenLoaded()
        {
            base.OnScreenLoaded();
            // Every later call on the view goes through this cast, so the screen view must be a
            // BuilderPanelHeroesScreenView; a different type leaves the field null.
            _builderPanelHeroesScreenView = _screenView as BuilderPanelHeroesScreenView;
            // The three callbacks are how card clicks and drags reach this controller; nothing
            // else in this class subscribes to the cards directly.
            _builderPanelHeroesScreenView.Init(HeroCardClicked, HeroCardBeginDrag, HeroCardEndDrag);
            // Removing a handler before adding it keeps it attached once, even if the screen is
            // loaded again and this method runs a second time.
            Singleton<HeroesManager>.Instance.OnHeroAdded -= OnHeroAddedEventHandler;
            Singleton<HeroesManager>.Instance.OnHeroAdded += OnHeroAddedEventHandler;
            Singleton<HeroesManager>.Instance.OnHeroRemoved -= OnHeroRemovedEventHandler;
            Singleton<HeroesManager>.Instance.OnHeroRemoved += OnHeroRemovedEventHandler;
        }

        /// <summary>
        /// Called when screen is closed.
        /// </summary>
        public override void OnScreenClose()
        {
        }

        /// <summary>
        /// Called on screen destroy.
        /// </summary>
        public override void OnScreenDestroy()
        {
        }

        /// <summary>
        /// Called on screen activated.
        /// </summary>
        public override void OnScreenActivate()
        {
            // Each activation records the screen view in analytics and breadcrumbs, then rebuilds
            // the panel with RefreshPanel(true).
            Singleton<AnalyticsManager>.Instance.SendScreen("MenuHeroes", true);
            BreadCrumbsReport.Log("MenuHeroes");
            _builderPanelHeroesScreenView.RefreshPanel(true);
            Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUIPanelEnter, 1, 0, 1);
            // Runs the heroes notification check when the panel opens, and SetHeroesAsSeen runs it
            // again when the panel closes.
            Singleton<CallToActionManager>.Instance.CheckHeroesNotification();
        }

        /// <summary>
        /// Called on screen deactivated.
        /// </summary>
        public override void OnScreenDeactivate()
        {
            // A card still being dragged when the screen deactivates goes through the cancel path:
            // it leaves its deck slot and the drag state is cleared. SetHeroesAsSeen then marks
            // every ally hero as seen.
            CancelCardDrag();
            SetHeroesAsSeen();
        }

        /// <summary>
        /// Enable or disable input controls.
        /// </summary>
        /// <param name="isEnable">Enable or disable.</param>
        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            // Enabling wires every button and drop target, using remove-then-add so nothing is
            // subscribed twice. Disabling detaches the same handlers, so the panel ignores input
            // while controls are off.
            if (isEnable)
            {
                _builderPanelHeroesScreenView.CloseButtonControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _builderPanelHeroesScreenView.CloseButtonControlInput.OnInputClickEvent += OnCloseButtonClick;

                _builderPanelHeroesScreenView.ButtonLeftControlInput.OnInputClickEvent -= OnLeftButtonClick;
                _builderPanelHeroesScreenView.ButtonLeftControlInput.OnInputClickEvent += OnLeftButtonClick;

                _builderPanelHeroesScreenView.ButtonRightControlInput.OnInputClickEvent -= OnRightButtonClick;
                _builderPanelHeroesScreenView.ButtonRightControlInput.OnInputClickEvent += OnRightButtonClick;

                // The view's controls are numbered from 1, but each handler passes a slot index
                // from 0 to DropOnDeck or RemoveFromDeck.
                _builderPanelHeroesScreenView.DeckButtonControlInput1.OnDropEvent -= OnDeckButton0Drop;
                _builderPanelHeroesScreenView.DeckButtonControlInput1.OnDropEvent += OnDeckButton0Drop;

                _builderPanelHeroesScreenView.DeckButtonControlInput2.OnDropEvent -= OnDeckButton1Drop;
                _builderPanelHeroesScreenView.DeckButtonControlInput2.OnDropEvent += OnDeckButton1Drop;

                _builderPanelHeroesScreenView.DeckButtonControlInput3.OnDropEvent -= OnDeckButton2Drop;
                _builderPanelHeroesScreenView.DeckButtonControlInput3.OnDropEvent += OnDeckButton2Drop;

                // A drop on the deck block area, outside the three slots, is handled as a
                // cancelled drag.
                _builderPanelHeroesScreenView.DeckBlockControlInput.OnDropEvent -= OnDeckBlockInputDrop;
                _builderPanelHeroesScreenView.DeckBlockControlInput.OnDropEvent += OnDeckBlockInputDrop;

                _builderPanelHeroesScreenView.DeckBlockControlInput.OnInputExitEvent -= OnDeckBlockInputPointerExit;
                _builderPanelHeroesScreenView.DeckBlockControlInput.OnInputExitEvent += OnDeckBlockInputPointerExit;

                _builderPanelHeroesScreenView.DeckRemoveCardControlInput1.OnInputClickEvent -= OnDeckRemoveCard1Click;
                _builderPanelHeroesScreenView.DeckRemoveCardControlInput1.OnInputClickEvent += OnDeckRemoveCard1Click;

                _builderPanelHeroesScreenView.DeckRemoveCardControlInput2.OnInputClickEvent -= OnDeckRemoveCard2Click;
                _builderPanelHeroesScreenView.DeckRemoveCardControlInput2.OnInputClickEvent += OnDeckRemoveCard2Click;

                _builderPanelHeroesScreenView.DeckRemoveCardControlInput3.OnInputClickEvent -= OnDeckRemoveCard3Click;
                _builderPanelHeroesScreenView.DeckRemoveCardControlInput3.OnInputClickEvent += OnDeckRemoveCard3Click;

                _builderPanelHeroesScreenView.DeckButtonNoCardControlInput1.OnInputClickEvent -= OnDeckNoCardButton1Click;
                _builderPanelHeroesScreenView.DeckButtonNoCardControlInput1.OnInputClickEvent += OnDeckNoCardButton1Click;

                _builderPanelHeroesScreenView.DeckButtonNoCardControlInput2.OnInputClickEvent -= OnDeckNoCardButton2Click;
                _builderPanelHeroesScreenView.DeckButtonNoCardControlInput2.OnInputClickEvent += OnDeckNoCardButton2Click;

                _builderPanelHeroesScreenView.DeckButtonNoCardControlInput3.OnInputClickEvent -= OnDeckNoCardButton3Click;
                _builderPanelHeroesScreenView.DeckButtonNoCardControlInput3.OnInputClickEvent += OnDeckNoCardButton3Click;

                // The revive subscription is tied to enabled controls, unlike the hero added and
                // removed subscriptions made in OnScreenLoaded.
                Singleton<HeroesManager>.Instance.OnHeroRevive -= OnHeroReviveEventHandler;
                Singleton<HeroesManager>.Instance.OnHeroRevive += OnHeroReviveEventHandler;

                //GoFirstPage
                TryGoToPage(0, false);
            }
            else
            {
                _builderPanelHeroesScreenView.CloseButtonControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _builderPanelHeroesScreenView.ButtonLeftControlInput.OnInputClickEvent -= OnLeftButtonClick;
                _builderPanelHeroesScreenView.ButtonRightControlInput.OnInputClickEvent -= OnRightButtonClick;

                _builderPanelHeroesScreenView.DeckButtonControlInput1.OnDropEvent -= OnDeckButton0Drop;
                _builderPanelHeroesScreenView.DeckButtonControlInput2.OnDropEvent -= OnDeckButton1Drop;
                _builderPanelHeroesScreenView.DeckButtonControlInput3.OnDropEvent -= OnDeckButton2Drop;

                _builderPanelHeroesScreenView.DeckBlockControlInput.OnDropEvent -= OnDeckBlockInputDrop;
                _builderPanelHeroesScreenView.DeckBlockControlInput.OnInputExitEvent -= OnDeckBlockInputPointerExit;

                _builderPanelHeroesScreenView.DeckRemoveCardControlInput1.OnInputClickEvent -= OnDeckRemoveCard1Click;
                _builderPanelHeroesScreenView.DeckRemoveCardControlInput2.OnInputClickEvent -= OnDeckRemoveCard2Click;
                _builderPanelHeroesScreenView.DeckRemoveCardControlInput3.OnInputClickEvent -= OnDeckRemoveCard3Click;

                _builderPanelHeroesScreenView.DeckButtonNoCardControlInput1.OnInputClickEvent -= OnDeckNoCardButton1Click;
                _builderPanelHeroesScreenView.DeckButtonNoCardControlInput2.OnInputClickEvent -= OnDeckNoCardButton2Click;
                _builderPanelHeroesScreenView.DeckButtonNoCardControlInput3.OnInputClickEvent -= OnDeckNoCardButton3Click;

                Singleton<HeroesManager>.Instance.OnHeroRevive -= OnHeroReviveEventHandler;
            }
        }

        /// <summary>
        /// Gets the hero card control with id.
        /// </summary>
        /// <param name="heroId">Id.</param>
        public HeroCardControl GetHeroCardControl(int heroId)
        {
            // The view resolves the card by hero id, not by its position in the list.
            return _builderPanelHeroesScreenView.GetHeroCardControlById(heroId);
        }

        /// <summary>
        /// Disables the notifications.
        /// </summary>
        public void DisableNotifications()
        {
            _builderPanelHeroesScreenView.DisableNotifications();
        }

        /// <summary>
        /// Refreshs the hero card view.
        /// </summary>
        /// <param name="heroIndex">Hero index.</param>
        public void RefreshCardView(int heroIndex)
        {
            // The index is passed straight to the view; OnHeroReviveEventHandler calls this with a
            // hero id.
            _builderPanelHeroesScreenView.RefreshCard(heroIndex);
        }

        /// <summary>
        /// Refreshs the hero card view.
        /// </summary>
        public void RefreshCardView()
        {
            // Rebuilds the whole panel without the flag that OnScreenActivate passes.
            _builderPanelHeroesScreenView.RefreshPanel(false);
        }

        /// <summary>
        /// Refreshs the hero card parent.
        /// </summary>
        public void RefreshCardsParent()
        {
            _builderPanelHeroesScreenView.ResetCardsParent();
        }

        /// <summary>
        /// Enables the card clicking.
        /// </summary>
        /// <param name="enable">If set to <c>true</c> enable.</param>
        public void EnableCardClicking(bool enable)
        {
            // The three enable flags only gate the handlers of this class. Clicking checks
            // _enabledCardClicking in HeroCardClicked, dragging checks _enabledCardDragging, and
            // removing checks _enabledCardRemoving in RemoveFromDeck.
            _enabledCardClicking = enable;
        }

        /// <summary>
        /// Enables the card dragging.
        /// </summary>
        /// <param name="enable">If set to <c>true</c> enable.</param>
        public void EnableCardDragging(bool enable)
        {
            _enabledCardDragging = enable;
        }

        /// <summary>
        /// Enables the card removing.
        /// </summary>
        /// <param name="enable">If set to <c>true</c> enable.</param>
        public void EnableCardRemoving(bool enable)
        {
            _enabledCardRemoving = enable;
        }

        /// <summary>
        /// Go to page that contains card of hero with id.
        /// </summary>
        public void GoToPageThatContainsCardOfHeroWithId(int heroId, bool animate = false)
        {
            // Does nothing when the hero is in one of the three deck slots. It also does nothing
            // when the id is missing from the view's sorted list.
            if (!IsHeroInDeck(heroId))
            {
                IList<BuilderPanelHeroesScreenView.HeroCardSortData> heroCards = _builderPanelHeroesScreenView.SortedHeroCards;
                int i = 0;
                int count = heroCards.Count;

                // Linear search for the card's position in the view's sorted order; the loop
                // leaves i equal to count when nothing matches.
                for (; i < count; i++)
                {
                    if (heroCards[i].Id == heroId)
                        break;
                }

                if (i < count)
                {
                    // Each page holds six cards. For example, a card at sorted index 13 gives 13 /
                    // 6 = 2, so the third page is shown.
                    int numPage = i / 6;
                    TryGoToPage(numPage, animate);
                }
            }
        }

        #endregion
        #region Private

        /// <summary>
        /// Assigned in OnScreenLoaded; every method that uses the view depends on that call having
        /// run first.
        /// </summary>
        private BuilderPanelHeroesScreenView _builderPanelHeroesScreenView;
        /// <summary>
        /// Changes only after the view accepts a page change, so left and right clicks step from
        /// the last page actually shown.
        /// </summary>
        private int _currentPage;
        private bool _enabledCardClicking = true;
        private bool _enabledCardDragging = true;
        private bool _enabledCardRemoving = true;
        /// <summary>
        /// Holds the hero id of the card being dragged, or -1 when no drag is in progress;
        /// begin-drag checks it so only one card is dragged at a time.
        /// </summary>
        private int _currentDraggingHeroCard = -1;

        private void OnCloseButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            // Turns off the card glow before the panel closes.
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
            _builderPanelHeroesScreenView.ShowGlowActivateCards(false);

            // How the panel closes depends on what is under it. With the prefight screen visible,
            // that screen is closed. Otherwise the HUD menu screen is loaded or fetched and told
            // to close its open menu.
            if (Singleton<ScreenManager>.Instance.IsScreenVisible<BuilderPrefightScreenController>())
            {
                Singleton<ScreenManager>.Instance.CloseScreen(33);
            }
            else
            {
                Singleton<ScreenManager>.Instance.LoadAsyncOrGetScreen<BuilderHUDMenuScreenController>().CloseOpenMenu(true);
            }

        }

        private void OnLeftButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            // Asks for the previous page. If the view rejects the page, for example -1 when the
            // first page is shown, _currentPage stays the same.
            TryGoToPage(_currentPage - 1, true);
        }

        private void OnRightButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            TryGoToPage(_currentPage + 1, true);
        }

        private void OnDeckButton0Drop(IControlInput controlInput, PointerEventData eventData)
        {
            // The first argument is the slot dropped on and the other two are the remaining slots,
            // which DropOnDeck checks so it can move or swap a card already in the deck.
            DropOnDeck(_currentDraggingHeroCard, 0, 1, 2);
        }

        private void OnDeckButton1Drop(IControlInput controlInput, PointerEventData eventData)
        {
            DropOnDeck(_currentDraggingHeroCard, 1, 0, 2);
        }

        private void OnDeckButton2Drop(IControlInput controlInput, PointerEventData eventData)
        {
            DropOnDeck(_currentDraggingHeroCard, 2, 0, 1);
        }

        private void OnDeckBlockInputDrop(IControlInput controlInput, PointerEventData eventData)
        {
            // When the dragged card came from a deck slot, that slot is emptied, so dragging a
            // deck card out onto this area removes it from the deck.
            CancelCardDrag();
        }

        private void OnDeckBlockInputPointerExit(IControlInput controlInput, PointerEventData eventData)
        {
            
        }

        private void OnDeckRemoveCard1Click(IControlInput controlInput, PointerEventData eventData)
        {
            RemoveFromDeck(0);
        }

        private void OnDeckRemoveCard2Click(IControlInput controlInput, PointerEventData eventData)
        {
            RemoveFromDeck(1);
        }

        private void OnDeckRemoveCard3Click(IControlInput controlInput, PointerEventData eventData)
        {
            RemoveFromDeck(2);
        }

        private void OnDeckNoCardButton1Click(IControlInput controlInput, PointerEventData eventData)
        {

        }

        private void OnDeckNoCardButton2Click(IControlInput controlInput, PointerEventData eventData)
        {

        }

        private void OnDeckNoCardButton3Click(IControlInput controlInput, PointerEventData eventData)
        {

        }

        private void OnHeroReviveEventHandler(HeroesManager sender, EventArgs e, int heroId)
        {
            // Refreshes the single card for the revived hero id instead of the whole panel.
            RefreshCardView(heroId);
        }

        private void OnHeroAddedEventHandler(HeroesManager sender, HeroEventArgs e)
        {
            // A newly added hero needs the whole panel rebuilt so its card appears in the sorted
            // pages.
            _builderPanelHeroesScreenView.RefreshPanel(false);
        }

        private void OnHeroRemovedEventHandler(HeroesManager sender, HeroEventArgs e)
        {
            // The removed hero's card is taken out first, then the panel is rebuilt without it.
            _builderPanelHeroesScreenView.RemoveCard(e.HeroID);
            _builderPanelHeroesScreenView.RefreshPanel(false);
        }

        private void ShowHeroInfo(int heroId)
        {
            // Loads or fetches the info screen. It is shown first and then configured for the
            // hero.
            BuilderHeroInfoScreenController info = Singleton<ScreenManager>.Instance.LoadAsyncOrGetScreen<BuilderHeroInfoScreenController>(true);
            // New instance of show parameters because it has to be clean
            Singleton<ScreenManager>.Instance.ShowScreen(info, new ScreenManager.ShowParameters(62));
            info.ConfigurePanel(heroId);
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);

            HeroData heroData = Singleton<UserManager>.Instance.GetAllyHeroDataById(heroId);
            // After the upgrade sound it plays a second, hero-specific sound chosen by the hero's
            // type, which is read from the user's ally hero data and cast to int.
            Singleton<AudioManager>.Instance.PlayAudio(Singleton<HeroAssetsManager>.Instance.GetHeroGachaSound((int)heroData.Type));
        }

        private void HeroCardClicked(int heroId)
        {
            if (_enabledCardClicking)
                ShowHeroInfo(heroId);
        }

        private void HeroCardBeginDrag(int heroId)
        {
            // A second begin-drag while a drag is running is ignored, and so is any drag while
            // dragging is disabled.
            if (_currentDraggingHeroCard < 0 && _enabledCardDragging)
            {
                _currentDraggingHeroCard = heroId;
                // The deck slots are activated as drop targets only while a card is being dragged.
                _builderPanelHeroesScreenView.ActivateDeckButtons(true);
                _builderPanelHeroesScreenView.MakeCardFollowFinger(heroId);
                Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUIButtonSelectMenu, 1, 0, 1);
            }
        }

        private void HeroCardEndDrag(int heroId)
        {
            // Clearing the drag id here ends the drag for every path that finishes one:
            // DropOnDeck, CancelCardDrag and the view's end-drag callback.
            if (_enabledCardDragging)
            {
                _currentDraggingHeroCard = -1;
                _builderPanelHeroesScreenView.ActivateDeckButtons(false);
                _builderPanelHeroesScreenView.StopCardFollowFinger(heroId);
            }
        }

        private bool IsHeroInDeck(int heroId)
        {
            // Only the three slots at indices 0 to 2 are checked.
            if (heroId == Singleton<UserManager>.Instance.IdsDeckPlayerHeroes[0] ||
                heroId == Singleton<UserManager>.Instance.IdsDeckPlayerHeroes[1] ||
                heroId == Singleton<UserManager>.Instance.IdsDeckPlayerHeroes[2])
                return true;

            return false;
        }

        /// <summary>
        /// A deck slot counts as filled when its id is 0 or more. If the dragged card already sits
        /// in another slot, it leaves that slot, and the card in the target slot, if any, moves
        /// into the slot it left. Example: slot 0 holds hero 4 and slot 1 holds hero 7, and hero 7
        /// is dropped on slot 0. Slot 1 is cleared, hero 4 moves into slot 1, and hero 7 goes into
        /// slot 0.
        /// </summary>
        private void DropOnDeck(int draggingCard, int droppedDeck, int secondDeck, int thirdDeck)
        {
            // A drop with no drag in progress, shown by the id -1, changes nothing.
            if (draggingCard >= 0)
            {
                if (Singleton<UserManager>.Instance.IdsDeckPlayerHeroes[secondDeck] == draggingCard)
                {
                    Singleton<HeroesManager>.Instance.RemoveHeroAllyDeck(secondDeck);

                    if (Singleton<UserManager>.Instance.IdsDeckPlayerHeroes[droppedDeck] >= 0)
                    {
                        int cardToSwap = Singleton<UserManager>.Instance.IdsDeckPlayerHeroes[droppedDeck];
                        Singleton<HeroesManager>.Instance.RemoveHeroAllyDeck(droppedDeck);
                        Singleton<HeroesManager>.Instance.AddHeroAllyDeck(secondDeck, cardToSwap);
                    }
                }
                else if (Singleton<UserManager>.Instance.IdsDeckPlayerHeroes[thirdDeck] == draggingCard)
                {
                    Singleton<HeroesManager>.Instance.RemoveHeroAllyDeck(thirdDeck);

                    if (Singleton<UserManager>.Instance.IdsDeckPlayerHeroes[droppedDeck] >= 0)
                    {
                        int cardToSwap = Singleton<UserManager>.Instance.IdsDeckPlayerHeroes[droppedDeck];
                        Singleton<HeroesManager>.Instance.RemoveHeroAllyDeck(droppedDeck);
                        Singleton<HeroesManager>.Instance.AddHeroAllyDeck(thirdDeck, cardToSwap);
                    }
                }

                // The target slot is emptied before the dragged card is added. This covers a card
                // coming from outside the deck, which replaces whatever the slot held.
                Singleton<HeroesManager>.Instance.RemoveHeroAllyDeck(droppedDeck);

                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIHeroesRock);
                Singleton<HeroesManager>.Instance.AddHeroAllyDeck(droppedDeck, draggingCard);

                // Ends the drag before the refresh, so the rebuilt panel no longer has a card
                // following the finger.
                HeroCardEndDrag(_currentDraggingHeroCard);
                _builderPanelHeroesScreenView.RefreshPanel(false);
            }
        }

        private void CancelCardDrag()
        {
            // Only a drag that is in progress can be cancelled. A card that was not in the deck
            // just returns, while a card taken from a slot is removed from that slot.
            if (_currentDraggingHeroCard >= 0)
            {
                // The dragged id is compared with slots 0, 1 and 2 in order, and only the first
                // matching slot is cleared.
                if (Singleton<UserManager>.Instance.IdsDeckPlayerHeroes[0] == _currentDraggingHeroCard)
                {
                    Singleton<HeroesManager>.Instance.RemoveHeroAllyDeck(0);
                }
                else if (Singleton<UserManager>.Instance.IdsDeckPlayerHeroes[1] == _currentDraggingHeroCard)
                {
                    Singleton<HeroesManager>.Instance.RemoveHeroAllyDeck(1);
                }
                else if (Singleton<UserManager>.Instance.IdsDeckPlayerHeroes[2] == _currentDraggingHeroCard)
                {
                    Singleton<HeroesManager>.Instance.RemoveHeroAllyDeck(2);
                }

                HeroCardEndDrag(_currentDraggingHeroCard);
                _builderPanelHeroesScreenView.RefreshPanel(false);
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonDisabled);
            }
        }

        private void RemoveFromDeck(int deckIndex)
        {
            if (_enabledCardRemoving)
            {
                // Empties the slot whatever it held and plays the same sound as a cancelled drag.
                Singleton<HeroesManager>.Instance.RemoveHeroAllyDeck(deckIndex);
                _builderPanelHeroesScreenView.RefreshPanel(false);
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonDisabled);
            }
        }

        private void TryGoToPage(int page, bool animate)
        {
            // The view decides whether the page exists; the stored page changes only when the view
            // accepts it.
            if (_builderPanelHeroesScreenView.TryGoToPage(page, animate))
            {
                _currentPage = page;
            }
        }

        private void SetHeroesAsSeen()
        {
            // Walks every ally hero in the user's data and marks each one not yet seen as seen, so
            // the whole list is marked as seen when the panel is left.
            Dictionary<int,HeroData>.Enumerator allyHerosEnum =  Singleton<UserManager>.Instance.GetAllyHeroDataEnumerator();
            while(allyHerosEnum.MoveNext())
            {
                if(!Singleton<UserManager>.Instance.GetHeroSeen(allyHerosEnum.Current.Key))
                {
                    Singleton<UserManager>.Instance.SetHeroSeen(allyHerosEnum.Current.Key, true);
                }
            }

            // Runs the notification check after all flags are set, so it sees the updated seen
            // state.
            Singleton<CallToActionManager>.Instance.CheckHeroesNotification();
        }

        #endregion
    }
}
