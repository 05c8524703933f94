/*
 * Drives the builder skill tree screen and hands the drawing work to BuilderSkillTreeScreenView.
 * When the screen manager loads the screen, OnScreenLoaded takes the view and initializes it;
 * every later activation initializes it again, reports the screen to analytics, logs a breadcrumb
 * and plays the panel-enter sound. OnControlsActivate attaches the button handlers and the refund
 * event, and detaches them again. Buying goes through MetaSkillManager for the view's highlighted
 * skill. The public ForceBuy flag blocks closing and page switching, and the view also reads it
 * when labelling the buy button. OnScreenLoaded must run before any other member, because all of
 * them dereference the view field.
 */
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using ClashOfClickers.Managers;
using PluginsTemplate.Managers;
using Reports;
using UnityEngine.EventSystems;


namespace ClashOfClickers.UI
{
    public class BuilderSkillTreeScreenController : ScreenController
    {
        public override string SceneName { get { return "SCR_BuilderSkillTree"; } }
        public override ScreenManager.PersistenceHint Persistence { get { return ScreenManager.PersistenceHint.KeepAlways; } }

        /// <summary>
        /// Asks the ScreenManager for the instance on every read, so callers always get the screen
        /// the manager currently holds rather than a cached copy.
        /// </summary>
        static public BuilderSkillTreeScreenController ScreenController => Singleton<ScreenManager>.Instance.GetScreen<BuilderSkillTreeScreenController>();

        /// <summary>
        /// Set only in OnScreenLoaded by casting the base view; if the loaded view is of another
        /// type, the cast yields null and the Init call that follows throws.
        /// </summary>
        private BuilderSkillTreeScreenView _builderSkillTreeScreenView;

        /// <summary>
        /// While true, the close and page buttons do nothing, and the view shows the free-points
        /// label instead of a price.
        /// </summary>
        public bool ForceBuy { get; set; }


        public override void OnScreenLoaded()
        {
            base.OnScreenLoaded();

            _builderSkillTreeScreenView = _screenView as BuilderSkillTreeScreenView;
            _builderSkillTreeScreenView.Init();
        }

        public override void OnScreenClose()
        {

        }

        public override void OnScreenDestroy()
        {

        }

        public override void OnScreenActivate()
        {
            // Init resets the view to the experience page and the first skill after power-ups, so
            // a selection made before the screen was deactivated is not kept.
            _builderSkillTreeScreenView.Init();
            Singleton<AnalyticsManager>.Instance.SendScreen("MenuSkillTree", true);
            BreadCrumbsReport.Log("MenuSkillTree");
            Singleton<AudioManager>.Instance.PlayAudioNewInstance(Sounds.AudioUIPanelEnter, 1, 0, 1);
        }

        public override void OnScreenDeactivate()
        {

        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            if (isEnable)
            {
                // Removing each handler before adding it keeps exactly one subscription even if
                // controls are enabled twice in a row; removing a handler that was never added
                // does nothing in C#.
                _builderSkillTreeScreenView.CloseButtonControlInput.OnInputClickEvent -= OnCloseButtonClick;
                _builderSkillTreeScreenView.CloseButtonControlInput.OnInputClickEvent += OnCloseButtonClick;

                // Indices 0, 1 and 2 are the experience, resources and combat page buttons, so the
                // view's array needs at least three entries.
                _builderSkillTreeScreenView.PageSelectControlInputs[0].OnInputClickEvent -= OnPageButtonExperienceClick;
                _builderSkillTreeScreenView.PageSelectControlInputs[0].OnInputClickEvent += OnPageButtonExperienceClick;

                _builderSkillTreeScreenView.PageSelectControlInputs[1].OnInputClickEvent -= OnPageButtonResourcesClick;
                _builderSkillTreeScreenView.PageSelectControlInputs[1].OnInputClickEvent += OnPageButtonResourcesClick;

                _builderSkillTreeScreenView.PageSelectControlInputs[2].OnInputClickEvent -= OnPageButtonCombatClick;
                _builderSkillTreeScreenView.PageSelectControlInputs[2].OnInputClickEvent += OnPageButtonCombatClick;

                _builderSkillTreeScreenView.BuySkillControlInput.OnInputClickEvent -= OnBuySkillButtonClick;
                _builderSkillTreeScreenView.BuySkillControlInput.OnInputClickEvent += OnBuySkillButtonClick;

                // The manager is a long-lived singleton, so this subscription has to be removed on
                // disable; otherwise refunds would keep refreshing the view while its controls are
                // off.
                Singleton<MetaSkillManager>.Instance.OnRefundMetaSkillPointsEvent -= OnRefundMetaSkillPoints;
                Singleton<MetaSkillManager>.Instance.OnRefundMetaSkillPointsEvent += OnRefundMetaSkillPoints;
            }
            else
            {
                _builderSkillTreeScreenView.CloseButtonControlInput.OnInputClickEvent -= OnCloseButtonClick;

                _builderSkillTreeScreenView.PageSelectControlInputs[0].OnInputClickEvent -= OnPageButtonExperienceClick;

                _builderSkillTreeScreenView.PageSelectControlInputs[1].OnInputClickEvent -= OnPageButtonResourcesClick;

                _builderSkillTreeScreenView.PageSelectControlInputs[2].OnInputClickEvent -= OnPageButtonCombatClick;

                _builderSkillTreeScreenView.BuySkillControlInput.OnInputClickEvent -= OnBuySkillButtonClick;

                Singleton<MetaSkillManager>.Instance.OnRefundMetaSkillPointsEvent -= OnRefundMetaSkillPoints;
            }
        }

        public void EnableNotifications(bool enable)
        {
            _builderSkillTreeScreenView.EnableNotifications(enable);
        }

        /// <summary>
        /// Does nothing while ForceBuy is set or while the screen is not visible, so a second close
        /// request has no effect.
        /// </summary>
        public void CloseSkillTree()
        {
            if (!ForceBuy && Singleton<ScreenManager>.Instance.IsScreenVisible<BuilderSkillTreeScreenController>())
            {
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose, false, 1, 0);
                Singleton<ScreenManager>.Instance.CloseScreen(61, new ScreenTransitionAlpha(), 0.2f);
            }
        }

        public void ShowRefundPopup()
        {
            PopupsScreenController.SkillTreeRefundPopup.Show();
        }

        /// <summary>
        /// Delegates to the view's node-click path, which moves the highlight and refreshes all
        /// info, just like a tap on that node.
        /// </summary>
        public void HighlightSkill(int id)
        {
            _builderSkillTreeScreenView.OnTreeNodeClick(id);
        }

        //===
        //=== EVENTS
        //===

        private void OnCloseButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            CloseSkillTree();
        }

        private void OnPageButtonExperienceClick(IControlInput controlInput, PointerEventData eventData)
        {
            if (!ForceBuy) 
            {
                _builderSkillTreeScreenView.ChangeToMetaSkillPage(BuilderSkillTreeScreenView.MetaSkillsPages.PAGE_EXPERIENCE);
            }
        }

        private void OnPageButtonResourcesClick(IControlInput controlInput, PointerEventData eventData)
        {
            if (!ForceBuy) 
            {
                _builderSkillTreeScreenView.ChangeToMetaSkillPage(BuilderSkillTreeScreenView.MetaSkillsPages.PAGE_RESOURCES);
            }
        }

        private void OnPageButtonCombatClick(IControlInput controlInput, PointerEventData eventData)
        {
            if (!ForceBuy) 
            {
                _builderSkillTreeScreenView.ChangeToMetaSkillPage(BuilderSkillTreeScreenView.MetaSkillsPages.PAGE_COMBAT);
            }
        }

        private void OnBuySkillButtonClick(IControlInput controlInput, PointerEventData eventData)
        {
            // CanBuyMetaSkill is checked first and TryToBuyMetaSkill can still fail; either
            // failure plays the disabled-button sound. Only a successful purchase plays the
            // upgrade sound and refreshes the view, because points and levels have changed.
            if (Singleton<MetaSkillManager>.Instance.CanBuyMetaSkill(_builderSkillTreeScreenView.HighlightedSkill))
            {
                if (Singleton<MetaSkillManager>.Instance.TryToBuyMetaSkill(_builderSkillTreeScreenView.HighlightedSkill))
                {
                    Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs, false, 1, 0);
                    _builderSkillTreeScreenView.UpdateInfo();
                }
                else
                {
                    Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonDisabled, false, 1, 0);
                }
            }
            else
            {
                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonDisabled, false, 1, 0);
            }
        }

        /// <summary>
        /// Refunds change points and skill levels, so the whole info panel is redrawn.
        /// </summary>
        private void OnRefundMetaSkillPoints()
        {
            _builderSkillTreeScreenView.UpdateInfo();
        }
    }
}
