/*
 * Builds and runs the hero card panel, with one card per ally hero read from UserManager. Cards
 * are kept in a dictionary keyed by hero Id, and a parallel list of sort entries is ordered by
 * rank, then level, then Id, highest first. Init must run first because it creates both
 * collections. RefreshPanel adds cards for heroes not yet shown, moves each card to its deck slot
 * or to the scroll content, and updates the remove buttons and affinity markers. Card click and
 * drag events pass through private handlers to the callbacks given to Init, while paging and
 * pointer-following cards are driven by coroutines.
 */
using ClashOfClickers.Managers;
using TaldeNor.UI;
using TaldeNor.DesignPatterns;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace ClashOfClickers.UI {
    public class BuilderPanelHeroesScreenView : ScreenView {
        /// <summary>
        /// Equality and the hash code use only Id. CompareTo looks both heroes up through
        /// UserManager on every call, so the order follows their current rank and level, and both
        /// Ids must resolve to hero data.
        /// </summary>
        public class HeroCardSortData : System.IEquatable<HeroCardSortData>, System.IComparable<HeroCardSortData>{
            public int Id;
            public override bool Equals(object obj){
                if (obj == null) return false;
                HeroCardSortData o = obj as HeroCardSortData;
                if (o == null) return false;
                return Equals(o);
            }
            public override int GetHashCode(){return Id;}
            public bool Equals(HeroCardSortData other){
                if (other == null) return false;
                return Id.Equals(other.Id);
            }
            /// <summary>
            /// Compares rank first, then level, then Id, all ascending. For example, two rank-3
            /// heroes at levels 5 and 7 put the level-5 one first, and equal rank and level fall
            /// back to Id.
            /// </summary>
            public int CompareTo(HeroCardSortData other){
                var heroThis = UserManager.Instance.GetAllyHeroDataById(Id);
                var heroOthers = UserManager.Instance.GetAllyHeroDataById(other.Id);
                if (heroThis.Rank == heroOthers.Rank) {
                    if (heroThis.Level == heroOthers.Level) {
                        return heroThis.Id.CompareTo (heroOthers.Id);
                    } else {
                        return heroThis.Level.CompareTo (heroOthers.Level);
                    }
                } else {
                    return heroThis.Rank.CompareTo (heroOthers.Rank);
                }
            }
        }
        public const int CardsPerPage = 6;
        [SerializeField] private Canvas _panelCanvas = null;
        [SerializeField] private RectTransform _panelRectTransform = null;
        [SerializeField] private ControlInput _closeButtonControlInput = null;
        [SerializeField] private HeroCardControl _heroCardControlPrefab = null;
        [Header("Pagination")]
        [SerializeField] private ScrollRect _panelHeroesScrollRect = null;
        [SerializeField] private RectTransform _panelHeroesRectTransform = null;
        [SerializeField] private ControlInput _buttonLeftControlInput = null;
        [SerializeField] private ControlInput _buttonRightControlInput = null;

        [Header("Pagination Dots")]
        [SerializeField] private Transform _paginationDotsTransform = null;
        [SerializeField] private GameObject _paginationDotGameObject = null;

        [Header("Deck")]
        [SerializeField] private RectTransform _deckAreaPosition = null;
        [SerializeField] private Transform _deckAreaPos1 = null;
        [SerializeField] private Transform _deckAreaPos2 = null;
        [SerializeField] private Transform _deckAreaPos3 = null;
        [Header("Deck Buttons")]
        [SerializeField] private GameObject _deckButtons = null;
        [SerializeField] private ControlInput _deckButtonControlInput1 = null;
        [SerializeField] private ControlInput _deckButtonControlInput2 = null;
        [SerializeField] private ControlInput _deckButtonControlInput3 = null;

        [Header("Deck Remove Card Buttons")]
        [SerializeField] private ControlInput _deckRemoveCardControlInput1 = null;
        [SerializeField] private ControlInput _deckRemoveCardControlInput2 = null;
        [SerializeField] private ControlInput _deckRemoveCardControlInput3 = null;
        [Header("Deck Buttons No Card")]
        [SerializeField] private ControlInput _deckButtonNoCardControlInput1 = null;
        [SerializeField] private ControlInput _deckButtonNoCardControlInput2 = null;
        [SerializeField] private ControlInput _deckButtonNoCardControlInput3 = null;
        [Header("Deck Buttons block input")]
        [SerializeField] private GameObject _deckButtonsBlockInputGameObject = null;
        [SerializeField] private ControlInput _deckButtonsBlockInputControlInput = null;

        [Header("Hero card custom color")]
        [SerializeField] private Color _heroCardActiveColor;
        [SerializeField] private Color _heroCardInactiveColor;

        [Header("Affinities")]
        [SerializeField] GameObject[] _affinitiesSprites = null;

        /// <summary>
        /// Maps a hero Id to its card instance. It is null until Init, so every other member
        /// assumes Init has run.
        /// </summary>
        Dictionary<int, HeroCardControl> _heroCardsDic = null;
        /// <summary>
        /// Holds one entry per dictionary key, in display order. ResetCardsParent walks it to set
        /// the sibling order of the cards.
        /// </summary>
        List<HeroCardSortData> _heroCardSortDataList = null;

        public ControlInput CloseButtonControlInput {
            get { return _closeButtonControlInput; }
        }
        public ControlInput ButtonLeftControlInput {
            get { return _buttonLeftControlInput; }
        }
        public ControlInput ButtonRightControlInput {
            get { return _buttonRightControlInput; }
        }
        public ControlInput DeckButtonControlInput1 {
            get { return _deckButtonControlInput1; }
        }
        public ControlInput DeckButtonControlInput2 {
            get { return _deckButtonControlInput2; }
        }
        public ControlInput DeckButtonControlInput3 {
            get { return _deckButtonControlInput3; }
        }
        public ControlInput DeckRemoveCardControlInput1 {
            get { return _deckRemoveCardControlInput1; }
        }
        public ControlInput DeckRemoveCardControlInput2 {
            get { return _deckRemoveCardControlInput2; }
        }
        public ControlInput DeckRemoveCardControlInput3 {
            get { return _deckRemoveCardControlInput3; }
        }
        public ControlInput DeckBlockControlInput {
            get { return _deckButtonsBlockInputControlInput; }
        }
        public ControlInput DeckButtonNoCardControlInput1 {
            get { return _deckButtonNoCardControlInput1; }
        }
        public ControlInput DeckButtonNoCardControlInput2 {
            get { return _deckButtonNoCardControlInput2; }
        }
        public ControlInput DeckButtonNoCardControlInput3 {
            get { return _deckButtonNoCardControlInput3; }
        }
        /// <summary>
        /// Returns a read-only wrapper over the live list, so later sorts and removals show through
        /// it.
        /// </summary>
        public IList<HeroCardSortData> SortedHeroCards{
            get { return _heroCardSortDataList.AsReadOnly (); }
        }

        /// <summary>
        /// These handles let a new page move or drag stop the previous coroutine, so two of them
        /// never drive the same object at once.
        /// </summary>
        Coroutine _moveScrollContentCoroutine = null;
        Coroutine _makeCardFollowFingerCoroutine = null;

        int _totalPages;
        /// <summary>
        /// Both collections are created before any card exists. Deck buttons start hidden.
        /// </summary>
        public void Init(System.Action<int> onCardClickedAction, System.Action<int> onCardBeginDragAction, System.Action<int> onCardEndDragAction) {
            _heroCardsDic = new Dictionary<int, HeroCardControl>();
            _heroCardSortDataList = new List<HeroCardSortData>();
            InstantiateAndConfigureHeroCards();

            _cardClickedAction = onCardClickedAction;
            _cardBeginDragAction = onCardBeginDragAction;
            _cardEndDragAction = onCardEndDragAction;

            ActivateDeckButtons (false);
        }

        /// <summary>
        /// Creates a card only for Ids not already in the dictionary, so repeated calls add just
        /// the heroes gained since the last call. After that, the whole list is re-sorted and every
        /// card is re-parented, the existing ones included.
        /// </summary>
        void InstantiateAndConfigureHeroCards(){
            var allyHeroes = UserManager.Instance.GetAllyHeroDataEnumerator();
            while (allyHeroes.MoveNext()) {
                KeyValuePair<int, ClashOfClickers.Documents.User.HeroData> item = allyHeroes.Current;
                if (!_heroCardsDic.ContainsKey(item.Value.Id)) {
                    HeroCardControl heroCardControlView = Instantiate(_heroCardControlPrefab);
                    heroCardControlView.Configure(item.Value.Id, _panelHeroesScrollRect, OnCardClick, null, OnCardBeginDrag, OnCardEndDrag);
                    _heroCardsDic.Add(item.Value.Id, heroCardControlView);
                    var hc = new HeroCardSortData ();
                    hc.Id = item.Value.Id;
                    _heroCardSortDataList.Add(hc);
                }
            }
            // Sorting must come first, because ResetCardsParent uses list order for sibling order.
            SortCardsList ();
            ResetCardsParent ();
        }

        /// <summary>
        /// The comparison swaps its arguments, so the list is descending: highest rank first, then
        /// highest level, then highest Id.
        /// </summary>
        void SortCardsList(){
            _heroCardSortDataList.Sort ((HeroCardSortData h1, HeroCardSortData h2) => { 
                return h2.CompareTo(h1);
            });
        }

        /// <summary>
        /// Only cards active in the hierarchy update their dynamic info. A reset also hides the
        /// deck buttons and their input blocker.
        /// </summary>
        public void RefreshPanel(bool reset = false)
        {
            InstantiateAndConfigureHeroCards();

            foreach (KeyValuePair<int, HeroCardControl> item in _heroCardsDic) {
                if (item.Value.gameObject.activeInHierarchy) {
                    item.Value.UpdateDinamicInfo();
                }
            }

            if (reset) {
                ActivateDeckButtons(false);
            }

            SetupDeckRemoveButtons ();
            RefreshAffinities ();
        }

        /// <summary>
        /// Throws KeyNotFoundException if no card exists for heroId.
        /// </summary>
        public void RefreshCard(int heroId)
        {
            _heroCardsDic[heroId].UpdateDinamicInfo();
        }



        #region DECK
        /// <summary>
        /// The input-blocking object is toggled together with the deck buttons, so it is only
        /// present while they are shown.
        /// </summary>
        public void ActivateDeckButtons(bool show)
        {
            _deckButtonsBlockInputGameObject.SetActive (show);
            _deckButtons.SetActive(show);
        }
        #endregion DECK

        public void ShowGlowActivateCards(bool show)
        {
            foreach (KeyValuePair<int, HeroCardControl> item in _heroCardsDic) {
                if (item.Value.gameObject.activeInHierarchy) {
                    item.Value.ShowGlow (show);
                }
            }
        }


        #region CARDS
        /// <summary>
        /// Markers 0 and 1 show affinity between deck slots 1 and 2 in each direction. Markers 2
        /// and 3 do the same for slots 2 and 3; slots 1 and 3 are never compared.
        /// </summary>
        public void RefreshAffinities(){
            // An empty deck slot (Id below zero) maps to type -1, so AffinityWith gets -1 for
            // that side instead of a lookup on a missing hero.
            int h1 = (int)(Managers.UserManager.Instance.IdsDeckPlayerHeroes [0] >= 0 ? (ClashOfClickers.Managers.PoolManager.HeroType)Managers.UserManager.Instance.GetAllyHeroDataById (Managers.UserManager.Instance.IdsDeckPlayerHeroes [0]).Type : (ClashOfClickers.Managers.PoolManager.HeroType)(-1));
            int h2 = (int)(Managers.UserManager.Instance.IdsDeckPlayerHeroes [1] >= 0 ? (ClashOfClickers.Managers.PoolManager.HeroType)Managers.UserManager.Instance.GetAllyHeroDataById (Managers.UserManager.Instance.IdsDeckPlayerHeroes [1]).Type : (ClashOfClickers.Managers.PoolManager.HeroType)(-1));
            int h3 = (int)(Managers.UserManager.Instance.IdsDeckPlayerHeroes [2] >= 0 ? (ClashOfClickers.Managers.PoolManager.HeroType)Managers.UserManager.Instance.GetAllyHeroDataById (Managers.UserManager.Instance.IdsDeckPlayerHeroes [2]).Type : (ClashOfClickers.Managers.PoolManager.HeroType)(-1));

            _affinitiesSprites [0].SetActive (Managers.HeroesManager.Instance.AffinityWith (h1, h2));
            _affinitiesSprites [1].SetActive (Managers.HeroesManager.Instance.AffinityWith (h2, h1));
            _affinitiesSprites [2].SetActive (Managers.HeroesManager.Instance.AffinityWith (h2, h3));
            _affinitiesSprites [3].SetActive (Managers.HeroesManager.Instance.AffinityWith (h3, h2));
        }

        /// <summary>
        /// The page count is content width over panel width, rounded up. For example, content 2500
        /// wide in a 1000-wide panel gives 3 pages, numbered 0 to 2. An out-of-range page returns
        /// false without moving anything or changing the arrows.
        /// </summary>
        public bool TryGoToPage(int numPage, bool animate)
        {
            _totalPages = Mathf.CeilToInt(_panelHeroesScrollRect.content.sizeDelta.x / _panelHeroesRectTransform.sizeDelta.x);
            if (numPage < 0 || numPage >= _totalPages)
            {
                return false;
            }
            // Page n puts the content at x = -n times the panel width, so page 2 in a 1000-wide
            // panel sits at -2000.
            Vector2 newPosition = new Vector2(-_panelHeroesRectTransform.sizeDelta.x * numPage, 0);

            if (animate)
            {
                if (_moveScrollContentCoroutine != null)
                {
                    StopCoroutine(_moveScrollContentCoroutine);
                }
                _moveScrollContentCoroutine = StartCoroutine(MoveScrollContentToPositionCoroutine(newPosition));
            }
            else
            {
                _panelHeroesScrollRect.content.anchoredPosition = newPosition;
            }


            // The left arrow is off on page 0 and the right arrow is off on the last page. With 3
            // pages, page 1 enables both.
            _buttonLeftControlInput.Enabled = numPage != 0;
            _buttonRightControlInput.Enabled = numPage < _totalPages - 1;

            return true;
        }

        /// <summary>
        /// The card is re-parented to the panel so the scroll content no longer positions it. Its
        /// raycast target and input are turned off so pointer raycasts pass through to what lies
        /// beneath, and it scales from 1 to 1.25 over 0.3 seconds.
        /// </summary>
        public void MakeCardFollowFinger(int heroId)
        {
            _heroCardsDic[heroId].transform.SetParent(_panelRectTransform.transform);

            Graphic g = _heroCardsDic[heroId].GetComponent<Graphic>();
            g.raycastTarget = false;
            _heroCardsDic[heroId].CardControlInput.Enabled = false;

            if (_makeCardFollowFingerCoroutine != null)
            {
                StopCoroutine(_makeCardFollowFingerCoroutine);
            }
            _makeCardFollowFingerCoroutine = StartCoroutine(MakeCardFollowFingerCoroutine(heroId));

            // Stopping any running scale tween first keeps two tweens from driving the same
            // graphic.
            Singleton<TweenManager>.Instance.TryStopScaleCurve(g);
            Singleton<TweenManager>.Instance.NewScaleCurve(g, Vector3.one, 1.25f * Vector3.one, 0.3f, TweenManager.Easing.EaseOutElastic, 0, TweenManager.LoopMode.None, 100000f);
        }

        /// <summary>
        /// Restores raycasts and input and scales back from 1.25 to 1, but leaves the card parented
        /// to the panel. A later ResetCardsParent, for example through RefreshPanel, puts it back.
        /// </summary>
        public void StopCardFollowFinger(int heroId)
        {
            Graphic g = _heroCardsDic[heroId].GetComponent<Graphic>();
            g.raycastTarget = true;
            _heroCardsDic[heroId].CardControlInput.Enabled = true;

            if (_makeCardFollowFingerCoroutine != null)
            {
                StopCoroutine(_makeCardFollowFingerCoroutine);
            }
            Singleton<TweenManager>.Instance.TryStopScaleCurve(g);
            Singleton<TweenManager>.Instance.NewScaleCurve(g, 1.25f * Vector3.one, Vector3.one, 0.3f, TweenManager.Easing.EaseOutBounce, 0, TweenManager.LoopMode.None, 100000f);
        }

        /// <summary>
        /// Runs until stopped. Each frame it converts the pointer position into panel-local
        /// coordinates and eases the card toward a point half a card height above it. At 60 fps, 10
        /// × deltaTime is about 0.17, so the card closes about a sixth of the remaining gap per
        /// frame.
        /// </summary>
        IEnumerator MakeCardFollowFingerCoroutine(int heroId)
        {
            RectTransform _heroCardRectTransform = _heroCardsDic[heroId].GetComponent<RectTransform>();
            Vector2 cardOffset = new Vector2(0, _heroCardRectTransform.sizeDelta.y * 0.5f);
            while (true)
            {
                Vector2 pos;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(_panelRectTransform, Input.mousePosition, _panelCanvas.worldCamera, out pos);
                _heroCardRectTransform.anchoredPosition = Vector2.Lerp(_heroCardRectTransform.anchoredPosition, pos + cardOffset, 10 * Time.deltaTime);
                yield return null;
            }
        }

        /// <summary>
        /// Returns null when no card exists for heroId.
        /// </summary>
        public HeroCardControl GetHeroCardControlById(int heroId)
        {
            HeroCardControl _heroCardControlView = null;
            _heroCardsDic.TryGetValue(heroId, out _heroCardControlView);
            return _heroCardControlView;
        }
        /// <summary>
        /// Index 0 is the highest-ranked hero in the sorted order; an out-of-range index throws.
        /// </summary>
        public HeroCardControl GetHeroCardControlByOrder(int indexInList)
        {
            return GetHeroCardControlById(_heroCardSortDataList[indexInList].Id);
        }

        /// <summary>
        /// Destroys the card and removes its dictionary and list entries. An unknown Id is ignored.
        /// </summary>
        public void RemoveCard(int heroId)
        {
            if (_heroCardsDic.ContainsKey(heroId)) {
                HeroCardControl heroCardControlView = _heroCardsDic [heroId];
                Destroy (heroCardControlView.gameObject);
                _heroCardsDic.Remove (heroId);

                for (int i = 0; i < _heroCardSortDataList.Count; i++) {
                    if (_heroCardSortDataList [i].Id == heroId) {
                        _heroCardSortDataList.RemoveAt (i);
                    }
                }
            }
        }

        /// <summary>
        /// Each card goes under its deck slot if its Id is in the deck, otherwise under the scroll
        /// content, with worldPositionStays false so it keeps its local layout. Calling
        /// SetAsLastSibling in list order makes the children's order match the sort order.
        /// </summary>
        public void ResetCardsParent()
        {
            for (int i = 0; i < _heroCardSortDataList.Count; i++)
            {
                Transform t = GetDeckTransformIfAny(_heroCardSortDataList[i].Id);
                _heroCardsDic[_heroCardSortDataList[i].Id].transform.SetParent(t != null ? t : _panelHeroesScrollRect.content, false);
                _heroCardsDic[_heroCardSortDataList[i].Id].transform.SetAsLastSibling();
            }
        }

        public void DisableNotifications(){
            foreach (HeroCardSortData c in _heroCardSortDataList) {
                GetHeroCardControlById (c.Id).EnableNotification (false);
            }
        }

        /// <summary>
        /// Checks the three deck slots in order and returns the first match, or null when the hero
        /// is not in the deck.
        /// </summary>
        Transform GetDeckTransformIfAny(int heroId)
        {
            if (heroId == UserManager.Instance.IdsDeckPlayerHeroes[0])
            {
                return _deckAreaPos1;
            }
            if (heroId == UserManager.Instance.IdsDeckPlayerHeroes[1])
            {
                return _deckAreaPos2;
            }
            if (heroId == UserManager.Instance.IdsDeckPlayerHeroes[2])
            {
                return _deckAreaPos3;
            }
            return null;
        }

        /// <summary>
        /// Set in Init. The handlers check for null, so events arriving with no callback set are
        /// dropped.
        /// </summary>
        System.Action<int> _cardClickedAction = null;
        System.Action<int> _cardBeginDragAction = null;
        System.Action<int> _cardEndDragAction = null;
        void OnCardClick(int heroIndex)
        {
            if (_cardClickedAction != null)
            {
                _cardClickedAction(heroIndex);
            }
        }

        /// <summary>
        /// The three remove buttons are hidden only when a begin-drag callback exists.
        /// SetupDeckRemoveButtons, reached through RefreshPanel, shows them again.
        /// </summary>
        void OnCardBeginDrag(int heroIndex)
        {
            if (_cardBeginDragAction != null)
            {
                _cardBeginDragAction(heroIndex);
                _deckRemoveCardControlInput1.gameObject.SetActive(false);
                _deckRemoveCardControlInput2.gameObject.SetActive(false);
                _deckRemoveCardControlInput3.gameObject.SetActive(false);
            }
        }

        void OnCardEndDrag(int heroIndex)
        {
            if (_cardEndDragAction != null)
            {
                _cardEndDragAction(heroIndex);
            }
        }
        #endregion CARDS

        #region AUX
        /// <summary>
        /// Lerps from the current position with a t that grows from 0 to 1 over 1.5 seconds, so
        /// early frames move little and later ones close the gap faster. For example, at t = 0.5 a
        /// frame covers half the remaining distance. The final assignment lands exactly on the
        /// target.
        /// </summary>
        IEnumerator MoveScrollContentToPositionCoroutine(Vector2 newPosition)
        {
            float totalTime = 1.5f;
            float currentTime = 0;
            while (currentTime < totalTime)
            {
                _panelHeroesScrollRect.content.anchoredPosition = Vector2.Lerp(_panelHeroesScrollRect.content.anchoredPosition, newPosition, currentTime / totalTime);
                currentTime += Time.deltaTime;
                yield return null;
            }
            _panelHeroesScrollRect.content.anchoredPosition = newPosition;
        }

        /// <summary>
        /// Called from RefreshPanel, this restores the buttons that OnCardBeginDrag hides.
        /// </summary>
        void SetupDeckRemoveButtons()
        {
            // A slot counts as filled when its Id is 0 or more, as in RefreshAffinities.
            _deckRemoveCardControlInput1.gameObject.SetActive(UserManager.Instance.IdsDeckPlayerHeroes[0] >= 0);
            _deckRemoveCardControlInput2.gameObject.SetActive(UserManager.Instance.IdsDeckPlayerHeroes[1] >= 0);
            _deckRemoveCardControlInput3.gameObject.SetActive(UserManager.Instance.IdsDeckPlayerHeroes[2] >= 0);
        }
        #endregion AUX
    }
}
