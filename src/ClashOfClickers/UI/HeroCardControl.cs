/*
 * Shows one allied hero as a card built from user, economy and asset data, and forwards pointer
 * input as the hero id. Configure wires the input events, stores optional callbacks and display
 * flags, then loads the hero through ChangeHeroConfiguration, which calls UpdateDinamicInfo to
 * redraw level, frame, colours, class icon, deck icon, merge bonus, life and dead state. Life and
 * revive countdown run as coroutines whose handles are kept so each refresh stops the previous
 * loop before starting another.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TaldeNor;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using TaldeNor.Audio;

using ClashOfClickers.Managers;
using ClashOfClickers.Documents;
using static ClashOfClickers.Documents.User;
using System;
using System.Collections;

namespace ClashOfClickers.UI
{
    public class HeroCardControl : MonoBehaviour
    {
        [SerializeField]
        Text _tempHeroName;
        [SerializeField]
        ControlInput _cardControlInput;

        [Header("Background")]
        [SerializeField]
        Image _background;

        [Header("Class")]
        [SerializeField]
        Image _spriteClass;

        [Header("Level")]
        [SerializeField]
        Text _levelText;

        [Header("Life")]
        [SerializeField]
        GameObject _lifeBar;
        [SerializeField]
        Image _lifeBarImage;

        [Header("Dead")]
        [SerializeField]
        GameObject _deadStateGameObject;
        [SerializeField]
        Text _deadStateTimer;
        [SerializeField]
        GameObject _appleIcon;

        [Header("Disabled")]
        [SerializeField]
        GameObject _disabledStateGameObject;

        [Header("Sprites")]
        [SerializeField]
        Image _heroCardSprite;
        [SerializeField]
        Image _heroFrame;
        [SerializeField]
        Image _heroFrameBar;
        [SerializeField]
        Image _heroRarityTextImage;

        [SerializeField]
        GameObject _inDeckIcon;

        [Header("Glow")]
        [SerializeField]
        GameObject _glowGameObject;

        [Header("Alert")]
        [SerializeField]
        GameObject _alert;

        [Header("Merge Bonus")]
        [SerializeField]
        Text _bonusByMergeLabel;

        [Header("Debug")]
        [SerializeField]
        Text _debugText;

        /// <summary>
        /// Set by Configure; RefreshLife reads it to decide whether the bar is shown and updated.
        /// </summary>
        private bool _simpleMode = false;
        private bool _showLifeBar = false;
        /// <summary>
        /// A null value hides the merge bonus label; otherwise the label shows the text wrapped as
        /// "+...%".
        /// </summary>
        private string _bonusByMerge;

        private int _heroId;

        private DocHero _docHero = null;
        private DocTierLevel _docTierHero = null;
        private HeroData _heroData = null;

        private bool _cardEnabled = true;

        private Action<int> _onCardDownAction;
        private Action<int> _onCardBeginDragAction;
        private Action<int> _onCardEndDragAction;
        private Action<int> _onCardClickAction;

        /// <summary>
        /// Handles for the running loops, so RefreshDeadState and RefreshLife can stop an old loop
        /// before starting a new one and never update the same card twice a second.
        /// </summary>
        private Coroutine _deadTimerCoroutine = null;
        private Coroutine _refreshLifeCoroutine = null;

        #region Properties
        public int HeroId
        {
            get
            {
                return _heroId;
            }
        }

        public ControlInput CardControlInput
        {
            get
            {
                return _cardControlInput;
            }
        }

        public Sprite SpriteClass
        {
            get
            {
                return _spriteClass.sprite;
            }
        }

        public bool ShowLifeBar
        {
            get
            {
                return _showLifeBar;
            }
            set
            {
                _showLifeBar = value;
            }
        }
        #endregion

        #region Public functions    
        /// <summary>
        /// The display flags are stored before ChangeHeroConfiguration runs, because the refreshes
        /// it triggers read _showLifeBar and _bonusByMerge. Callbacks may be null, and the card is
        /// re-enabled on every call.
        /// </summary>
        public void Configure(int heroId, ScrollRect scrollRect = null, Action<int> onCardClickAction = null, Action<int> onCardDownAction = null, Action<int> onCardBeginDragAction = null, Action<int> onCardEndDragAction = null, bool simpleMode = false, bool showLifeBar = true, string bonusByMerge = null)
        {
            if (scrollRect != null)
                _cardControlInput.ScrollRect = scrollRect;

            // Removing before adding leaves exactly one subscription per handler when a pooled or
            // reused card is configured again.
            _cardControlInput.OnInputDownEvent -= OnCardDown;
            _cardControlInput.OnInputDownEvent += OnCardDown;

            _cardControlInput.OnInputClickEvent -= OnCardClick;
            _cardControlInput.OnInputClickEvent += OnCardClick;

            _cardControlInput.OnBeginDragEvent -= OnCardBeginDrag;
            _cardControlInput.OnBeginDragEvent += OnCardBeginDrag;

            _cardControlInput.OnEndDragEvent -= OnCardEndDrag;
            _cardControlInput.OnEndDragEvent += OnCardEndDrag;

            _onCardDownAction = onCardDownAction;
            _onCardClickAction = onCardClickAction;
            _onCardBeginDragAction = onCardBeginDragAction;
            _onCardEndDragAction = onCardEndDragAction;

            _simpleMode = simpleMode;
            _showLifeBar = showLifeBar;
            _bonusByMerge = bonusByMerge;

            EnableCard(true);

            ChangeHeroConfiguration(heroId);
        }

        /// <summary>
        /// A negative id returns early and leaves the previous hero shown. Otherwise the hero data
        /// is looked up first, since the doc and tier lookups are keyed on its Type, Rank and
        /// Level.
        /// </summary>
        public void ChangeHeroConfiguration(int heroId)
        {
            if (heroId < 0)
                return;

            _heroId = heroId;
            _heroData = Singleton<UserManager>.Instance.GetAllyHeroDataById(heroId);
            _docHero = Singleton<EconomyManager>.Instance.GetHeroes((int)_heroData.Type);
            _docTierHero = Singleton<EconomyManager>.Instance.GetDocTierHeroes(_heroData.Rank, (int)_heroData.Type, _heroData.Level);

            _heroCardSprite.sprite = Singleton<HeroAssetsManager>.Instance.GetHeroSprite((int)_heroData.Type);
            _tempHeroName.text = heroId + "-" + _docHero.Name;

            UpdateDinamicInfo();
        }

        /// <summary>
        /// The tier doc is re-read because rank or level may have changed since configuration. The
        /// debug text is reset here and then appended to by RefreshDeadState, so that call must
        /// come after this reset.
        /// </summary>
        public void UpdateDinamicInfo()
        {
            _docTierHero = Singleton<EconomyManager>.Instance.GetDocTierHeroes(_heroData.Rank, (int)_heroData.Type, _heroData.Level);

            _debugText.gameObject.SetActive(false);
            _debugText.text = _heroId + "\n" + _docHero.Name + "\n";

            RefreshLife();
            RefreshDeadState();
            RefreshLevel();
            RefreshFrame();
            RefreshBackgroundColor();
            RefreshClass();
            RefreshIconDeck();
            RefreshBonusByMerge();
        }

        /// <summary>
        /// Only toggles the disabled overlay, which is shown when the card is disabled.
        /// </summary>
        public void EnableCard(bool enableCard)
        {
            _cardEnabled = enableCard;
            _disabledStateGameObject.SetActive(!_cardEnabled);
        }

        public void ChangeSpriteColor(Color c)
        {
            _heroCardSprite.color = c;
        }

        public void ShowGlow(bool show)
        {
            _glowGameObject.SetActive(show);
        }

        public void EnableNotification(bool show)
        {
            _alert.SetActive(show);
        }
        #endregion

        #region Events
        /// <summary>
        /// Each input handler drops the event data and passes only the hero id to its optional
        /// callback.
        /// </summary>
        void OnCardDown(IControlInput controlInput, PointerEventData eventData)
        {
            if (_onCardDownAction != null)
                _onCardDownAction(_heroId);
        }

        void OnCardBeginDrag(IControlInput controlInput, PointerEventData eventData)
        {
            if (_onCardBeginDragAction != null)
                _onCardBeginDragAction(_heroId);
        }

        void OnCardEndDrag(IControlInput controlInput, PointerEventData eventData)
        {
            if (_onCardEndDragAction != null)
                _onCardEndDragAction(_heroId);
        }

        /// <summary>
        /// The click sound plays even when no click callback is set.
        /// </summary>
        void OnCardClick(IControlInput controlInput, PointerEventData eventData)
        {
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);

            if (_onCardClickAction != null)
                _onCardClickAction(_heroId);
        }
        #endregion

        #region Logic

        /// <summary>
        /// Coroutines can only start on an active object. If the card is inactive, the bar is shown
        /// but not updated until RefreshLife runs again while the card is active.
        /// </summary>
        void RefreshLife()
        {
            if (_showLifeBar)
            {
                _lifeBar.SetActive(true);

                if (_refreshLifeCoroutine != null)
                    StopCoroutine(_refreshLifeCoroutine);

                if (gameObject.activeInHierarchy)
                    _refreshLifeCoroutine = StartCoroutine(RefreshLifeCoroutine());
            }
            else
            {
                _lifeBar.SetActive(false);
            }
        }

        /// <summary>
        /// The dead overlay shows when the hero is not alive. The apple icon shows whenever the
        /// user holds at least one IdunApples, whatever the hero's state. Any previous countdown is
        /// stopped, and a new one starts only for a dead hero on an active card.
        /// </summary>
        void RefreshDeadState()
        {
            _deadStateGameObject.SetActive(!_heroData.IsAlive);

            _appleIcon.SetActive(Singleton<UserManager>.Instance.IdunApples > 0);

            _debugText.text += "Health:" + _heroData.Hp + "/" + _docTierHero.Health + "\n";

            if (_deadTimerCoroutine != null)
                StopCoroutine(_deadTimerCoroutine);

            if (!_heroData.IsAlive && gameObject.activeInHierarchy)
                _deadTimerCoroutine = StartCoroutine(DeadTimeCoroutine());
        }

        /// <summary>
        /// The remaining time is read once and then counted down locally, one second per frame
        /// wait, without querying again. For example, 3725 seconds shows "01:02:05". When the count
        /// reaches zero the loop ends and the last text stays.
        /// </summary>
        IEnumerator DeadTimeCoroutine()
        {
            double remainingSeconds = Singleton<HeroesManager>.Instance.GetHeroSecondsLeftToRevive(_heroData);

            while (remainingSeconds > 0)
            {
                TimeSpan remainingTimeSpan = TimeSpan.FromSeconds(remainingSeconds);
                _deadStateTimer.text = remainingTimeSpan.Hours.ToString("00") + ":" + remainingTimeSpan.Minutes.ToString("00") + ":" + remainingTimeSpan.Seconds.ToString("00");

                remainingSeconds--;
                yield return new WaitForSeconds(1.0f);
            }
        }

        void RefreshLevel()
        {
            _levelText.text = "Level " + _heroData.Level;
        }

        void RefreshFrame()
        {
            _heroFrame.sprite = Singleton<HeroAssetsManager>.Instance.GetFrameSprite(_heroData.Rank);
            _heroFrameBar.sprite = Singleton<HeroAssetsManager>.Instance.GetFrameBarSprite(_heroData.Rank);
            _heroRarityTextImage.sprite = Singleton<HeroAssetsManager>.Instance.GetRarityIconSprite(_heroData.Rank);
        }

        /// <summary>
        /// Rank is cast to the background colour enum; a rank matching no listed case falls back to
        /// white.
        /// </summary>
        void RefreshBackgroundColor()
        {
            switch ((HeroAssetsManager.BackgroundColor)_heroData.Rank)
            {
                case HeroAssetsManager.BackgroundColor.NORMAL:
                _background.color = Singleton<HeroAssetsManager>.Instance.NORMALCOLOR;
                break;
                case HeroAssetsManager.BackgroundColor.COMMON:
                _background.color = Singleton<HeroAssetsManager>.Instance.COMMONCOLOR;
                break;
                case HeroAssetsManager.BackgroundColor.RARE:
                _background.color = Singleton<HeroAssetsManager>.Instance.RARECOLOR;
                break;
                case HeroAssetsManager.BackgroundColor.EPIC:
                _background.color = Singleton<HeroAssetsManager>.Instance.EPICCOLOR;
                break;
                case HeroAssetsManager.BackgroundColor.ULTRA:
                _background.color = Singleton<HeroAssetsManager>.Instance.ULTRACOLOR;
                break;
                case HeroAssetsManager.BackgroundColor.LEGENDARY:
                _background.color = Singleton<HeroAssetsManager>.Instance.LEGENDARYCOLOR;
                break;

                default:
                _background.color = Color.white;
                break;
            }
        }

        /// <summary>
        /// Archetypes A, B and C map to the STR, AGI and DEF sprites. Any other value leaves the
        /// previous sprite in place, which matters when a card is reused.
        /// </summary>
        void RefreshClass()
        {
            switch (Singleton<HeroesManager>.Instance.GetArquetype((int)_heroData.Type))
            {
                case Fighter.FighterArquetype.A:
                _spriteClass.sprite = Singleton<HeroAssetsManager>.Instance.STRSPRITE;
                break;
                case Fighter.FighterArquetype.B:
                _spriteClass.sprite = Singleton<HeroAssetsManager>.Instance.AGISPRITE;
                break;
                case Fighter.FighterArquetype.C:
                _spriteClass.sprite = Singleton<HeroAssetsManager>.Instance.DEFSPRITE;
                break;
                default:
                break;
            }
        }

        void RefreshIconDeck()
        {
            if (Singleton<HeroesManager>.Instance.ExistsInDeck(Singleton<HeroesManager>.Instance.DeckPlayerHeroes, _heroId))
            {
                _inDeckIcon.SetActive(true);
            }
            else
            {
                _inDeckIcon.SetActive(false);
            }
        }

        void RefreshBonusByMerge()
        {
            if (_bonusByMerge == null)
            {
                _bonusByMergeLabel.gameObject.SetActive(false);
            }
            else
            {
                this._bonusByMergeLabel.text = "+" + _bonusByMerge + "%";
                this._bonusByMergeLabel.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The do-while sets the bar at least once, even for a hero already at full life, then
        /// repeats every second until IsHeroFullLife reports true. A dead hero shows an empty bar.
        /// </summary>
        IEnumerator RefreshLifeCoroutine()
        {
            do
            {
                if (_heroData.IsAlive)
                {
                    _lifeBarImage.fillAmount = _heroData.Hp;
                }

                else
                {
                    _lifeBarImage.fillAmount = 0.0f;
                }

                yield return new WaitForSeconds(1.0f);
            }
            while (!Singleton<HeroesManager>.Instance.IsHeroFullLife(_heroId));
        }
        #endregion

    }
}
