/*
 * Runs a hero detail screen. It wires the view's buttons to handlers, passes merge, ascend and
 * skill actions to the HeroesManager singleton, and opens popups for heal, revive, bio, affinities
 * and confirmations. The view reference is cast once in OnScreenLoaded and used by every other
 * member, so loading must happen before activation, control wiring or any public call. The
 * controller keeps no hero state of its own: it reads CurrentHeroData and the HeroesIdsToMerge
 * selection list back from the view. HeroCardClicked and the remove buttons edit that list, and
 * ConfirmMerge consumes it.
 */
using ClashOfClickers;
using static ClashOfClickers.Documents.User;
using ClashOfClickers.Event;
using ClashOfClickers.Managers;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using PluginsTemplate.Managers;
using UnityEngine.EventSystems;

namespace ClashOfClickers.UI
{
    /// <summary>
    /// Screen controller whose behaviour lives in the ScreenController overrides; the public
    /// methods let other code drive the panel through the static ScreenController accessor.
    /// </summary>
    public class BuilderHeroInfoScreenController : ScreenController
    {
        #region ScreenController Overrides

        public override string SceneName
        {
            get { return "SCR_BuilderHeroInfo"; }
        }

        public override ScreenManager.PersistenceHint Persistence
        {
            get { return ScreenManager.PersistenceHint.KeepAlways; }
        }

        /// <summary>
        /// Looks up this controller through the ScreenManager singleton each time, so callers need
        /// not hold a reference to it.
        /// </summary>
        public static BuilderHeroInfoScreenController ScreenController
        {
            get { return TaldeNor.DesignPatterns.Singleton<ScreenManager>.Instance.GetScreen<BuilderHeroInfoScreenController>(); }
        }

        /// <summary>
        /// Gate read by OnMergeButtonClick: when true a merge opens HeroUpgradePopup first, and
        /// when false ConfirmMerge runs at once. OnScreenLoaded sets it back to true each time it
        /// runs.
        /// </summary>
        public bool AskForBuyMergeConfirmation { get; set; }

        #endregion

        #region ScreenController Overrides

        public override void OnScreenLoaded()
        {
            base.OnScreenLoaded();

            AskForBuyMergeConfirmation = true;
            // The 'as' cast gives null if the base view is a different type, and the Init call
            // below would then throw.
            _builderHeroInfoScreenView = _screenView as BuilderHeroInfoScreenView;
            // The view receives HeroCardClicked as its card callback, so selecting cards for a
            // merge flows back into this controller with the hero id.
            _builderHeroInfoScreenView.Init(HeroCardClicked);
            // Removing before adding keeps exactly one subscription if OnScreenLoaded runs again;
            // removing a handler that is not attached does nothing in C#.
            Singleton<HeroesManager>.Instance.OnHeroAdded -= OnHeroAddedEventHandler;
            Singleton<HeroesManager>.Instance.OnHeroAdded += OnHeroAddedEventHandler;
        }
        /// <summary>
        /// Closing and destroying leave the OnHeroAdded subscription in place, so hero additions
        /// keep refreshing the view.
        /// </summary>
        public override void OnScreenClose() { }

        public override void OnScreenDestroy() { }

        public override void OnScreenActivate()
        {
            TaldeNor.DesignPatterns.Singleton<AnalyticsManager>.Instance.SendScreen("MenuHeroInfo", true);
            Reports.BreadCrumbsReport.Log("MenuHeroInfo");
            // The refresh runs before the page switch so the default page shows current data.
            _builderHeroInfoScreenView.RefreshPanel();
            
            // Default the HeroPageInfo = SKILLS
            _builderHeroInfoScreenView.ChangeToPage(BuilderHeroInfoScreenView.HeroPages.SKILLS);
            // Selects the first page button to match the SKILLS page chosen above; the same button
            // is wired to OnPageButtonSkillsClick.
            _builderHeroInfoScreenView.PageSelectButtons[0].GetComponent<CocButton>().Select();
            Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUIPanelEnter);
        }

        public override void OnScreenDeactivate()
        {
            // Only the view is disabled here; click handlers are detached separately when
            // OnControlsActivate receives false.
            _builderHeroInfoScreenView.Disable();
        }

        /// <summary>
        /// True attaches every click handler and false detaches them. Each attach is preceded by a
        /// detach so repeated enable calls leave one subscription: without it, enabling twice would
        /// run OnCloseButtonClick twice per click and close the screen twice.
        /// </summary>
        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            if (isEnable)
            {
                _builderHeroInfoScreenView.CloseButtonControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _builderHeroInfoScreenView.CloseButtonControlInput.OnInputClickEvent += OnCloseButtonClick;

                // A background click closes the screen exactly like the close button.
                _builderHeroInfoScreenView.BackgroundControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _builderHeroInfoScreenView.BackgroundControlInput.OnInputClickEvent += OnCloseButtonClick;

                _builderHeroInfoScreenView.UseAppleButtonControlInput.OnInputClickEvent -= OnUseAppleButtonClick;
                _builderHeroInfoScreenView.UseAppleButtonControlInput.OnInputClickEvent += OnUseAppleButtonClick;

                _builderHeroInfoScreenView.HealButtonControlInput.OnInputClickEvent -= OnHealButtonClick;
                _builderHeroInfoScreenView.HealButtonControlInput.OnInputClickEvent += OnHealButtonClick;

                _builderHeroInfoScreenView.BioButton.ControlInput.OnInputClickEvent -= OnBioClick;
                _builderHeroInfoScreenView.BioButton.ControlInput.OnInputClickEvent += OnBioClick;

                _builderHeroInfoScreenView.AffinitiesButton.ControlInput.OnInputClickEvent -= OnAffinitiesClick;
                _builderHeroInfoScreenView.AffinitiesButton.ControlInput.OnInputClickEvent += OnAffinitiesClick;
				
				_builderHeroInfoScreenView.PageSelectButtons[0].ControlInput.OnInputClickEvent -= OnPageButtonSkillsClick;
                _builderHeroInfoScreenView.PageSelectButtons[0].ControlInput.OnInputClickEvent += OnPageButtonSkillsClick;
				
				_builderHeroInfoScreenView.PageSelectButtons[1].ControlInput.OnInputClickEvent -= OnPageButtonUpgradeClick;
                _builderHeroInfoScreenView.PageSelectButtons[1].ControlInput.OnInputClickEvent += OnPageButtonUpgradeClick;

                _builderHeroInfoScreenView.PageSelectButtons[2].ControlInput.OnInputClickEvent -= OnPageButtonAscendClick;
                _builderHeroInfoScreenView.PageSelectButtons[2].ControlInput.OnInputClickEvent += OnPageButtonAscendClick;
				
				_builderHeroInfoScreenView.ConfirmSelectHeroesButton.ControlInput.OnInputClickEvent -= OnConfirmSelectHeroesClick;
                _builderHeroInfoScreenView.ConfirmSelectHeroesButton.ControlInput.OnInputClickEvent += OnConfirmSelectHeroesClick;

                _builderHeroInfoScreenView.CloseSelectHeroesButton.ControlInput.OnInputClickEvent -= OnCloseSelectHeroesClick;
                _builderHeroInfoScreenView.CloseSelectHeroesButton.ControlInput.OnInputClickEvent += OnCloseSelectHeroesClick;

                // Bounded by MaxCardsToMerge rather than the array length, so ScreenSelectButtons
                // needs at least that many entries or indexing throws. Every slot shares one
                // handler.
                for (int i = 0; i < _builderHeroInfoScreenView.MaxCardsToMerge; ++i)
                {
                    _builderHeroInfoScreenView.ScreenSelectButtons[i].ControlInput.OnInputClickEvent -= OnScreenSelectHeroesClick;
                    _builderHeroInfoScreenView.ScreenSelectButtons[i].ControlInput.OnInputClickEvent += OnScreenSelectHeroesClick;
                }

                for (int i = 0; i < _builderHeroInfoScreenView.RemoveHeroFromMergeListButtons.Length; ++i)
                {
                    // The button's array index goes into Tag, and OnRemoveHeroFromMergeListClick
                    // casts it back to pick the merge slot. For example, the button at index 2
                    // removes HeroesIdsToMerge[2].
                    _builderHeroInfoScreenView.RemoveHeroFromMergeListButtons[i].ControlInput.Tag = i;
                    _builderHeroInfoScreenView.RemoveHeroFromMergeListButtons[i].ControlInput.OnInputClickEvent -= OnRemoveHeroFromMergeListClick;
                    _builderHeroInfoScreenView.RemoveHeroFromMergeListButtons[i].ControlInput.OnInputClickEvent += OnRemoveHeroFromMergeListClick;
                }

                _builderHeroInfoScreenView.MergeButton.ControlInput.OnInputClickEvent -= OnMergeButtonClick;
                _builderHeroInfoScreenView.MergeButton.ControlInput.OnInputClickEvent += OnMergeButtonClick;

                // Each skill button has its own handler, and these pass the fixed indices 0, 1 and
                // 2 to SelectSkill.
                _builderHeroInfoScreenView.SkillsButtons[0].ControlInput.OnInputClickEvent -= OnSkill1Click;
                _builderHeroInfoScreenView.SkillsButtons[0].ControlInput.OnInputClickEvent += OnSkill1Click;

                _builderHeroInfoScreenView.SkillsButtons[1].ControlInput.OnInputClickEvent -= OnSkill2Click;
                _builderHeroInfoScreenView.SkillsButtons[1].ControlInput.OnInputClickEvent += OnSkill2Click;

                _builderHeroInfoScreenView.SkillsButtons[2].ControlInput.OnInputClickEvent -= OnSkill3Click;
                _builderHeroInfoScreenView.SkillsButtons[2].ControlInput.OnInputClickEvent += OnSkill3Click;

                _builderHeroInfoScreenView.AscendButtonSkill.ControlInput.OnInputClickEvent -= OnUpgradeSkillButtonClick;
                _builderHeroInfoScreenView.AscendButtonSkill.ControlInput.OnInputClickEvent += OnUpgradeSkillButtonClick;

                _builderHeroInfoScreenView.AscendButtonRarity.ControlInput.OnInputClickEvent -= OnUpgradeRarityButtonClick;
                _builderHeroInfoScreenView.AscendButtonRarity.ControlInput.OnInputClickEvent += OnUpgradeRarityButtonClick;
            }
            else
            {
                // Mirrors the enable branch handler for handler. Tags are left as they are, since
                // enabling assigns them again.
                _builderHeroInfoScreenView.CloseButtonControlInput.OnInputClickEvent -= OnCloseButtonClick;

                _builderHeroInfoScreenView.BackgroundControlInput.OnInputClickEvent -= OnCloseButtonClick;

                _builderHeroInfoScreenView.UseAppleButtonControlInput.OnInputClickEvent -= OnUseAppleButtonClick;

                _builderHeroInfoScreenView.HealButtonControlInput.OnInputClickEvent -= OnHealButtonClick;

                _builderHeroInfoScreenView.BioButton.ControlInput.OnInputClickEvent -= OnBioClick;

                _builderHeroInfoScreenView.AffinitiesButton.ControlInput.OnInputClickEvent -= OnAffinitiesClick;
				
				_builderHeroInfoScreenView.PageSelectButtons[0].ControlInput.OnInputClickEvent -= OnPageButtonSkillsClick;
				
				_builderHeroInfoScreenView.PageSelectButtons[1].ControlInput.OnInputClickEvent -= OnPageButtonUpgradeClick;

                _builderHeroInfoScreenView.PageSelectButtons[2].ControlInput.OnInputClickEvent -= OnPageButtonAscendClick;
				
				_builderHeroInfoScreenView.ConfirmSelectHeroesButton.ControlInput.OnInputClickEvent -= OnConfirmSelectHeroesClick;
				
                _builderHeroInfoScreenView.CloseSelectHeroesButton.ControlInput.OnInputClickEvent -= OnCloseSelectHeroesClick;

                // Uses the same MaxCardsToMerge bound as the enable branch, so the same buttons
                // are detached that were attached.
                for (int i = 0; i < _builderHeroInfoScreenView.MaxCardsToMerge; ++i)
                {
                    _builderHeroInfoScreenView.ScreenSelectButtons[i].ControlInput.OnInputClickEvent -= OnScreenSelectHeroesClick;
                }

                for (int i = 0; i < _builderHeroInfoScreenView.RemoveHeroFromMergeListButtons.Length; ++i)
                {
                    _builderHeroInfoScreenView.RemoveHeroFromMergeListButtons[i].ControlInput.OnInputClickEvent -= OnRemoveHeroFromMergeListClick;
                }

                _builderHeroInfoScreenView.MergeButton.ControlInput.OnInputClickEvent -= OnMergeButtonClick;

                _builderHeroInfoScreenView.SkillsButtons[0].ControlInput.OnInputClickEvent -= OnSkill1Click;

                _builderHeroInfoScreenView.SkillsButtons[1].ControlInput.OnInputClickEvent -= OnSkill2Click;

                _builderHeroInfoScreenView.SkillsButtons[2].ControlInput.OnInputClickEvent -= OnSkill3Click;

                _builderHeroInfoScreenView.AscendButtonSkill.ControlInput.OnInputClickEvent -= OnUpgradeSkillButtonClick;

                _builderHeroInfoScreenView.AscendButtonRarity.ControlInput.OnInputClickEvent -= OnUpgradeRarityButtonClick;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Passes the id to the view's Configure. Later handlers read the hero back from the view
        /// as CurrentHeroData.
        /// </summary>
        public void ConfigurePanel(int heroId)
        {
            _builderHeroInfoScreenView.Configure(heroId);
        }

        /// <summary>
        /// Calls the view's UpdateDynamicInfo, not the view's RefreshPanel that activation and
        /// OnHeroAdded use.
        /// </summary>
        public void RefreshPanel()
        {
            _builderHeroInfoScreenView.UpdateDynamicInfo();
        }

        /// <summary>
        /// TryBuyMerge gets the current hero and the selected ids. The animation plays only when it
        /// returns true; on false nothing visible happens. The selection list is not cleared here.
        /// </summary>
        public void ConfirmMerge()
        {
            if (Singleton<HeroesManager>.Instance.TryBuyMerge(_builderHeroInfoScreenView.CurrentHeroData, _builderHeroInfoScreenView.HeroesIdsToMerge))
            {
                _builderHeroInfoScreenView.MergeAnimation();
            }
        }
        
        /// <summary>
        /// Ascend is called without a check and the animation always follows. The rarity and
        /// payment checks are made earlier, in OnUpgradeRarityButtonClick, before the ascend popup
        /// is shown.
        /// </summary>
        public void ConfirmRarityUp()
        {
            Singleton<HeroesManager>.Instance.Ascend(_builderHeroInfoScreenView.CurrentHeroData);
             _builderHeroInfoScreenView.RarityUpAnimation();
        }

        public void EnableNotification(bool enable)
        {
            _builderHeroInfoScreenView.EnableAscendNotification(enable);
        }
        #endregion

        #region Events

        /// <summary>
        /// Plays the close sound and closes the screen with the id passed as given. It then
        /// refreshes the heroes panel's cards through its static accessor and clears the view's
        /// hero list.
        /// </summary>
        private void OnCloseButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
            Singleton<ScreenManager>.Instance.CloseScreen(62);

            BuilderPanelHeroesScreenController.ScreenController.RefreshCardView();
            _builderHeroInfoScreenView.ClearHeroList();
        }

        private void OnUseAppleButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            // The revive popup, like the heal popup below, receives the whole current hero data.
            PopupsScreenController.ReviveHeroPopup.Show(true, true, _builderHeroInfoScreenView.CurrentHeroData);
        }

        private void OnHealButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            PopupsScreenController.HealHeroPopup.Show(true, true, _builderHeroInfoScreenView.CurrentHeroData);
        }

        private void OnRankUpButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            if (Singleton<HeroesManager>.Instance.CanRankUp(_builderHeroInfoScreenView.CurrentHeroIndex, _builderHeroInfoScreenView.CurrentHeroData))
            {
                if (Singleton<HeroesManager>.Instance.TryUpdateRank(_builderHeroInfoScreenView.CurrentHeroIndex , _builderHeroInfoScreenView.CurrentHeroData))
                {
                    _builderHeroInfoScreenView.UpdateDynamicInfo();
                    _builderHeroInfoScreenView.StartRankUpAnim();
                    TaldeNor.DesignPatterns.Singleton<ScreenManager>.Instance.LoadAsyncOrGetScreen<BuilderPanelHeroesScreenController>(false).RefreshCardView(_builderHeroInfoScreenView.CurrentHeroIndex);
                    BuilderPanelHeroesScreenController.ScreenController.RefreshCardView(_builderHeroInfoScreenView.CurrentHeroIndex);
                }
            }
        }

        /// <summary>
        /// CanBuyMerge decides the path. On success the select sound plays, followed by either the
        /// confirmation popup (shown with a null argument) or an immediate ConfirmMerge, depending
        /// on AskForBuyMergeConfirmation. Otherwise only the dismiss sound plays.
        /// </summary>
        private void OnMergeButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            if (Singleton<HeroesManager>.Instance.CanBuyMerge(_builderHeroInfoScreenView.CurrentHeroData, _builderHeroInfoScreenView.HeroesIdsToMerge))
            {
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);

                if (AskForBuyMergeConfirmation)
                {
                    PopupsScreenController.HeroUpgradePopup.Show(true, true, null);
                }
                else
                {
                    ConfirmMerge();
                }
            }
            else
            {
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonDismiss);
            }
        }

        /// <summary>
        /// Skill indices are zero based, so the first skill button selects skill 0.
        /// </summary>
        private void OnSkill1Click(IControlInput controlInput, PointerEventData eventData)
        {
            _builderHeroInfoScreenView.SelectSkill(0);
        }

        private void OnSkill2Click(IControlInput controlInput, PointerEventData eventData)
        {
            _builderHeroInfoScreenView.SelectSkill(1);
        }

        private void OnSkill3Click(IControlInput controlInput, PointerEventData eventData)
        {
            _builderHeroInfoScreenView.SelectSkill(2);
        }

        private void OnUpgradeSkillButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            // The view performs the upgrade and reports whether it succeeded; the controller only
            // picks the feedback sound.
            if (_builderHeroInfoScreenView.TryUpgradeSkill())
            {
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);
            }
            else
            {
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonDismiss);
            }
        }

        private void OnUpgradeRarityButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            // Both checks must pass before the ascend popup opens. If either fails, the click does
            // nothing, not even a sound.
            if (Singleton<HeroesManager>.Instance.CanUpgradeRarity(_builderHeroInfoScreenView.CurrentHeroData) && Singleton<HeroesManager>.Instance.CanPayAscend(_builderHeroInfoScreenView.CurrentHeroData))
            {
                PopupsScreenController.HeroAscendPopup.Show(true, true, _builderHeroInfoScreenView.CurrentHeroData);
            }
        }

        private void OnBioClick(IControlInput controlInput, PointerEventData eventData)
        {
            // The bio popup, like the affinity popup, receives only the hero's Type, not the full
            // data.
            PopupsScreenController.HeroBioPopup.Show(true, true, _builderHeroInfoScreenView.CurrentHeroData.Type);
            
        }
        
        private void OnScreenSelectHeroesClick(IControlInput controlInput, PointerEventData eventData)
        {
            // Every merge slot button opens the same hero selection view; which slot was tapped
            // does not matter.
            _builderHeroInfoScreenView.ChangeToSelectHeroesScreen();
        }
        
        private void OnAffinitiesClick(IControlInput controlInput, PointerEventData eventData)
        {
            PopupsScreenController.AffinityBonusPopup.Show(true, true, _builderHeroInfoScreenView.CurrentHeroData.Type);
        }
        
        private void OnConfirmSelectHeroesClick(IControlInput controlInput, PointerEventData eventData)
        {
            // Confirming and closing both return to the hero view in the same way and differ only
            // in sound. The selected merge ids are kept in both cases.
            _builderHeroInfoScreenView.ChangeToHeroScreen(false);
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);
        }

        private void OnCloseSelectHeroesClick(IControlInput controlInput, PointerEventData eventData)
        {
            _builderHeroInfoScreenView.ChangeToHeroScreen(false);
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
        }
        
        private void OnRemoveHeroFromMergeListClick(IControlInput controlInput, PointerEventData eventData)
        {
            // Tag holds the boxed int index assigned in OnControlsActivate.
            int index = (int)controlInput.Tag;

            // More remove buttons can exist than selected ids, so taps on empty slots are ignored.
            // For example, with one id selected, the button at index 2 does nothing.
            if (index < _builderHeroInfoScreenView.HeroesIdsToMerge.Count)
            {
                // The glow is turned off before RemoveAt, while the id at that index is still
                // known. For example, with [7, 9, 4] and index 1, the glow goes off for 9 and the
                // list becomes [7, 4], with later ids shifting down one place.
                _builderHeroInfoScreenView.ShowGlow(false, _builderHeroInfoScreenView.HeroesIdsToMerge[index]);

                _builderHeroInfoScreenView.HeroesIdsToMerge.RemoveAt(index);
                _builderHeroInfoScreenView.ChangeToHeroScreen(false);
            }
        }

        private void OnPageButtonSkillsClick(IControlInput controlInput, PointerEventData eventData)
        {
            _builderHeroInfoScreenView.ChangeToPage(BuilderHeroInfoScreenView.HeroPages.SKILLS);
        }

        private void OnPageButtonUpgradeClick(IControlInput controlInput, PointerEventData eventData)
        {
            _builderHeroInfoScreenView.ChangeToPage(BuilderHeroInfoScreenView.HeroPages.UPGRADE);
        }
        private void OnPageButtonAscendClick(IControlInput controlInput, PointerEventData eventData)
        {
            _builderHeroInfoScreenView.ChangeToPage(BuilderHeroInfoScreenView.HeroPages.ASCEND);
        }

        /// <summary>
        /// Rebuilds the whole panel whenever HeroesManager adds a hero, even while this screen is
        /// inactive.
        /// </summary>
        private void OnHeroAddedEventHandler(HeroesManager sender, HeroEventArgs e)
        {
            _builderHeroInfoScreenView.RefreshPanel();
        }

        /// <summary>
        /// Toggles a hero id in the merge selection. Before the change, it simulates a merge of the
        /// current selection to learn the level and rank that would result. An already selected id
        /// is always removed. A new id is added only if the list holds fewer than MaxCardsToMerge
        /// ids and the simulated level is still below NumLevelsInRarity for the simulated rank. For
        /// example, if the current selection already brings the hero to its rarity's level cap,
        /// further cards are refused even when slots are free.
        /// </summary>
        private void HeroCardClicked(int heroId)
        {
            // The simulation runs even when the click ends up deselecting; its result is used only
            // in the add branch.
            HeroData dataAfterMerge = Singleton<HeroesManager>.Instance.SimulateMerge(_builderHeroInfoScreenView.CurrentHeroData, _builderHeroInfoScreenView.HeroesIdsToMerge);

            if (_builderHeroInfoScreenView.HeroesIdsToMerge.Contains(heroId))
            {
                _builderHeroInfoScreenView.HeroesIdsToMerge.Remove(heroId);
                _builderHeroInfoScreenView.ShowGlow(false, heroId);
            }
            else
            {
                if (_builderHeroInfoScreenView.HeroesIdsToMerge.Count < _builderHeroInfoScreenView.MaxCardsToMerge && dataAfterMerge.Level < GlobalConstants.NumLevelsInRarity[dataAfterMerge.Rank])
                {
                    _builderHeroInfoScreenView.HeroesIdsToMerge.Add(heroId);
                    _builderHeroInfoScreenView.ShowGlow(true, heroId);
                }
            }

            // The selection panel refreshes after every click, including clicks that were refused
            // and left the list unchanged.
            _builderHeroInfoScreenView.RefreshSelectionPanel(true);
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// Set in OnScreenLoaded and null until then; every other member dereferences it.
        /// </summary>
        private BuilderHeroInfoScreenView _builderHeroInfoScreenView;

        #endregion
    }
}
