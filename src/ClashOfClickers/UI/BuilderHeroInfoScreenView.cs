/*
 * Drives the detail screen for one owned hero. Init fills a pool of hero cards. Configure then
 * loads the hero's data and economy entries into shared fields, and UpdateDynamicInfo runs a chain
 * of Refresh methods over them to repaint stats, gold, life, revive, skills, rarity and
 * experience. The hero screen has three pages (skills, upgrade, ascend) switched by ChangeToPage,
 * plus a selection screen where other heroes are picked to merge. Their ids live in
 * _heroesIdsToMerge, and RefreshNextExp simulates that merge to preview level, stats and an
 * animated experience bar. Merge, rarity-up and skill-upgrade animations turn on an input blocker
 * and finish in callbacks that refresh the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using ClashOfClickers.Managers;
using static ClashOfClickers.Documents.User;
using ClashOfClickers.Documents;

namespace ClashOfClickers.UI
{
  /// <summary>
  /// Most buttons are exposed as read-only properties instead of being handled here. The only click
  /// handler this class registers is OnCardClick, which it passes to each pooled panel card.
  /// </summary>
  public class BuilderHeroInfoScreenView : ScreenView
  {

    /// <summary>
    /// Must equal the number of HeroPages members and the length of _pageGameObjects, because Init
    /// walks the page array up to this value and ChangeToPage indexes it by the enum's integer
    /// value.
    /// </summary>
    public const int NumHeroPages = 3;
	/// <summary>
	/// The integer values index _pageGameObjects. ChangeToHeroScreen and
	/// OnFinishedRarityUpAnimation select _pageSelectButtons at 1 and 0, which assumes the buttons
	/// follow this order.
	/// </summary>
	public enum HeroPages
	{
		SKILLS,
		UPGRADE,
		ASCEND
	}

	/// <summary>
	/// Kept so RefreshNextExp can stop a running bar animation before it starts the next one on the
	/// same texts and bar.
	/// </summary>
	private Coroutine _animateLevelUpCoroutine;
	/// <summary>
	/// Bar position as level plus fraction, so 3.25 means level 3 with a quarter of its experience.
	/// It persists between animations, so each one starts where the previous one stopped, even when
	/// that one was interrupted.
	/// </summary>
	private float _animBarAbsoluteFill;
	/// <summary>
	/// Integer level last shown by the animated bar. It is compared every frame to detect when the
	/// bar crosses into another level.
	/// </summary>
	private int _animBarCurrentLevel;
	/// <summary>
	/// Power and life values last shown in the selection panel, carried between animations so the
	/// numbers count on from what is on screen.
	/// </summary>
	private float _animCurrentHeroPower;
	private float _animCurrentHeroLife;

    /// <summary>
    /// Turned on when a merge, rarity-up or skill-upgrade animation starts, and turned off again in
    /// the matching finish callback.
    /// </summary>
    [SerializeField] private GameObject _inputBlocker;
    [SerializeField] private ControlInput _closeButtonControlInput;
    [SerializeField] private ControlInput _backgroundControlInput;

    [SerializeField] private Text _heroNameText;
    [SerializeField] private HeroCardControl _heroCardControlPrefab;
    [SerializeField] private GameObject _heroCardBackgroundPrefab;

    //Screens
    [Header("Screens")]
    [SerializeField] protected CocButton[] _screenSelectButtons;
    [SerializeField] private CocButton _confirmSelectHeroesButton;
    [SerializeField] private CocButton _closeSelectHeroesButton;
    [SerializeField] private GameObject _screenSelectHeroes;
    [SerializeField] private GameObject _screenHero;

    //Gold
    [Header("Gold")]
    [SerializeField] private Text _currentGoldText;

    //Pages
    [Header("Pages")]
    [SerializeField] protected CocButton[] _pageSelectButtons;
    [SerializeField] private GameObject[] _pageGameObjects;
    [Space(20f)]
    [SerializeField] private float _glowInc = 0.05f;
    [SerializeField] private float _glowDuration = 2f;
    /// <summary>
    /// Number of merge slots that ConfigureUpgradeArea walks. _upgradeCards and
    /// _removeHeroFromMergeListButtons need at least this many entries.
    /// </summary>
    [SerializeField] private int _maxCardsToMerge = 8;

    //Hero Area
    [Header("Hero Area")]
    [SerializeField] private GameObject _card;
    [SerializeField] private Image _classIcon;

    [SerializeField] private Text _rarityText;
    [SerializeField] private Text _nextRarityText;
    [SerializeField] private GameObject _nextRarity;

    [SerializeField] private GameObject _arrowsUp;
    [SerializeField] private RectTransform _currentExpBar;
    [SerializeField] private RectTransform _nextExpBar;
    [SerializeField] private Image _rarityUpCardGlow;

    [SerializeField] private Text _damageText;
    [SerializeField] private Text _healthText;
    [SerializeField] private CocButton _bioButton;
	[SerializeField] private CocButton _affinitiesButton;
    [SerializeField] private Text _levelText;
    [SerializeField] private Text _expText;

    //Life
    [Header("Life")]
    [SerializeField] private GameObject _heroHealGameObject;
    [SerializeField] private ControlInput _heroHealButtonControlInput;

    //Revive
    [Header("Revive")]
    [SerializeField] private GameObject _heroReviveGameObject;
    [SerializeField] private ControlInput _heroReviveApplesButtonControlInput;

    //Skills Area
    [Header("Skills Area")]
    [SerializeField] private SkillIconControl[] _sheetSkillsIcons;
    [SerializeField] private Text[] _skillNames;
    [SerializeField] private Text[] _skillDescriptions;
    [SerializeField] private Text[] _levelTexts;
    [SerializeField] private GameObject[] _skillDescriptionStars;

    //Upgrade Area
    [Header("Upgrade Area")]
    [SerializeField] private GameObject _upgradeCardsSlotsRoot;
    [SerializeField] private RectTransform _upgradeBottomTextRectTransform;
    [SerializeField] private GameObject[] _upgradeCards;
    [SerializeField] private CocButton[] _removeHeroFromMergeListButtons;
    [SerializeField] private Image[] _upgradeCardsGlows;
    [SerializeField] private Text _upgradeHeroText;
    [SerializeField] private Text _maxLevelText;
    [SerializeField] private Text _addHeroesText;
    [SerializeField] private Text _xpText;
    [SerializeField] private CocButton _mergeButton;
    [SerializeField] private Text _mergeButtonText;
    /// <summary>
    /// Start (_upColor) and end (_currentColor) colours of the fade that LevelUpVisualFeedback
    /// plays on the level, power and life texts.
    /// </summary>
    [SerializeField] private Color _currentColor;
    [SerializeField] private Color _upColor;
    /// <summary>
    /// Full width of the hero-screen experience bars. A fill amount of 0.25 sets a bar's right
    /// offset to a quarter of this width.
    /// </summary>
    [SerializeField] private float _widthExpBar;
    /// <summary>
    /// Original top offset of the bottom text, captured in Init before RefreshUpgrade can set it to
    /// zero. It is restored whenever the hero can level up again.
    /// </summary>
    private float _upgradeBottonTextRectTransformOriTop;

    //Selection Panel
    [Header("Selection Panel")]
    [SerializeField] private Text _upgradeCostText;
    [SerializeField] private Text _upgradeExpText;

    [SerializeField] private Text _selectHeroesXpText;
    [SerializeField] private HeroCardControl _heroCardSelectionPanel;
    [SerializeField] private Text _heroNameSelectionPanel;
    [SerializeField] private Text _raritySelectionPanel;
    [SerializeField] private Text _selectHeroesLevelText;
    [SerializeField] private Text _selectHeroesPowerText;
    [SerializeField] private Text _selectHeroesLifeText;
    [SerializeField] private GameObject _arrowsUpSelectionPanel;
    [SerializeField] private Image _arrowUpSelectionLevel;
    [SerializeField] private Image _arrowUpSelectionStrentgh;
    [SerializeField] private Image _arrowUpSelectionLife;
    [SerializeField] private RectTransform _selectHeroesCurrentExp;
    [SerializeField] private RectTransform _selectHeroesExpBar;
    /// <summary>
    /// Full width of the selection-screen experience bars, used the same way as _widthExpBar.
    /// </summary>
    [SerializeField] private float _widthExpBarSelectionPanel;

    //Ascend Area
    [Header("Ascend Area")]
    [SerializeField] private GameObject _ascendLocked;
    /// <summary>
    /// The length of _skillsButtons sets how many skills RefreshAscend walks. _skillsIcons, _glows,
    /// _skillsLevelUpGlows, _skillsStars and _skillLevelTexts are indexed by the same skill number.
    /// </summary>
    [SerializeField] private CocButton[] _skillsButtons;
    [SerializeField] private SkillIconControl[] _skillsIcons;

    [SerializeField] private Image[] _glows;
    [SerializeField] private Image[] _skillsLevelUpGlows;
    [SerializeField] private Image[] _skillsStars;
    [SerializeField] private Text[] _skillLevelTexts;

    /// <summary>
    /// The skill 1, 2 and 3 groups of icons, amounts and backgrounds run in parallel: slot i of
    /// each group shows the same required item.
    /// </summary>
    [SerializeField] private Image[] _collectableIconsSkill1;
    [SerializeField] private Image[] _collectableIconsSkill2;
    [SerializeField] private Image[] _collectableIconsSkill3;

    [SerializeField] private Text[] _collectableAmountsSkill1;
    [SerializeField] private Text[] _collectableAmountsSkill2;
    [SerializeField] private Text[] _collectableAmountsSkill3;

    [SerializeField] private Image[] _collectableBackgroundsSkill1;
    [SerializeField] private Image[] _collectableBackgroundsSkill2;
    [SerializeField] private Image[] _collectableBackgroundsSkill3;

    [SerializeField] private Text _improveSkillsText;
    [SerializeField] private Text _heroReadyText;
    [SerializeField] private Text _skillsUpgradeLockedText;

    [SerializeField] private CocButton _ascendButtonSkill;
    [SerializeField] private Text _ascendButtonSkillText;

    [SerializeField] private CocButton _ascendButtonRarity;
    [SerializeField] private Text _ascendButtonRarityText;

    [SerializeField] private GameObject _ascendNotification;

    /// <summary>
    /// Tooltip objects per skill. RefreshSkillsRequeriments hides them only when the skill can be
    /// upgraded with what the user holds now.
    /// </summary>
    [SerializeField] private GameObject[] _tooltipsSkill1;
    [SerializeField] private GameObject[] _tooltipsSkill2;
    [SerializeField] private GameObject[] _tooltipsSkill3;

    //Animation
    [Header("Animation")]
    [SerializeField] private float _glowDurationInSeconds;
    [SerializeField] private float _scaleDurationInSeconds;

    //Others
    private DocHero _docHero;
    /// <summary>
    /// Tier entry for the hero's rank, type and level, read in Configure.
    /// </summary>
    private DocTierLevel _docTierHero;
    private HeroData _heroData;
    private Coroutine _glowCoroutine;

    [SerializeField] private GameObject _heroParent;
    private GameObject _heroGo;
    private SpriteRenderer _heroRenderer;

    [SerializeField] private ScrollRect _panelHeroesScrollRect;

    /// <summary>
    /// Pool of cards in the heroes scroll panel. Cards are reused by position, and surplus ones are
    /// hidden rather than destroyed.
    /// </summary>
    private List<HeroCardControl> _heroCardsList;
    /// <summary>
    /// Ids of heroes chosen to merge into the current hero, in slot order. The index in this list
    /// is also the index of the upgrade card, remove button and glow that display that hero.
    /// </summary>
    private List<int> _heroesIdsToMerge;

    /// <summary>
    /// Stays -1 until Configure runs. The pool card with this id is hidden from the panel.
    /// </summary>
    private int _heroId = -1;
    public CocButton MergeButton { get { return _mergeButton; } }
    public ControlInput CloseButtonControlInput { get { return _closeButtonControlInput; } }
    public ControlInput BackgroundControlInput { get { return _backgroundControlInput; } }
    public ControlInput UseAppleButtonControlInput { get { return _heroReviveApplesButtonControlInput; } }
    public ControlInput HealButtonControlInput { get { return _heroHealButtonControlInput; } }

    public int CurrentHeroIndex { get { return _heroId; } }
    public HeroData CurrentHeroData { get { return _heroData; } }
    /// <summary>
    /// Returns the live list, so edits made through it change the merge selection. The view
    /// reflects them only after RefreshUpgrade or RefreshSelectionPanel runs.
    /// </summary>
    public List<int> HeroesIdsToMerge { get { return _heroesIdsToMerge; } }

    public CocButton[] RemoveHeroFromMergeListButtons { get { return _removeHeroFromMergeListButtons; } }
    public int MaxCardsToMerge { get { return _maxCardsToMerge; } }
    public CocButton[] ScreenSelectButtons { get { return _screenSelectButtons; } }
    public CocButton[] PageSelectButtons { get { return _pageSelectButtons; } }
    public CocButton ConfirmSelectHeroesButton { get { return _confirmSelectHeroesButton; } }
    public CocButton CloseSelectHeroesButton { get { return _closeSelectHeroesButton; } }
    public CocButton[] SkillsButtons { get { return _skillsButtons; } }
    public CocButton AscendButtonSkill { get { return _ascendButtonSkill; } }
    public CocButton BioButton {get{ return _bioButton; }}
	public CocButton AffinitiesButton {get{ return _affinitiesButton; }}
	public CocButton AscendButtonRarity { get { return _ascendButtonRarity; } }

    /// <summary>
    /// Callback given to Init. OnCardClick forwards the clicked hero's id to it.
    /// </summary>
    private Action<int> _cardClickedAction;
    private Coroutine _deadTimerCoroutine;
    private Coroutine _lifeBarCoroutine;

    private HeroPages _currentHeroPage;
    /// <summary>
    /// One flag per skill. SelectSkill toggles it together with the skill's glow, and it is cleared
    /// after the upgrade is applied or when another hero is configured.
    /// </summary>
    private bool[] _currentSkillsSelected;
    /// <summary>
    /// Per-skill lists indexed [skill][slot], fetched in Configure. They hold the required item
    /// types and amounts shown as "owned / required" on the ascend page.
    /// </summary>
    private List<List<int>> _skillsRequisitesAmounts;
    private List<List<UserInventory.Items>> _skillsRequisitesItems;
    private List<DocHeroesAffinity> _affinities;
    private CocInt _nextExp;

    /// <summary>
    /// Must run before Configure. The bottom-text offset is read first because RefreshUpgrade later
    /// overwrites it. All pages start hidden, so the first ChangeToPage has nothing visible to
    /// hide. If no hero is configured yet, the pool filled here gets no merge bonus labels, because
    /// GetBonusByMerge returns 0.
    /// </summary>
    public void Init(Action<int> onCardClickedAction)
    {
      StopRankUpAnim();

      _upgradeBottonTextRectTransformOriTop = _upgradeBottomTextRectTransform.offsetMax.y;
      _heroCardsList = new List<HeroCardControl>();
      _heroesIdsToMerge = new List<int>();
      _currentSkillsSelected = new bool[3];
      _cardClickedAction = onCardClickedAction;

      for(int i = 0; i < NumHeroPages; ++i)
      {
        _pageGameObjects[i].SetActive(false);
      }

      _screenSelectHeroes.SetActive(false);

      InstantiateAndConfigureHeroCards();
    }

    public void Disable()
    {
      DisableHero();
    }

    /// <summary>
    /// Loads everything tied to the hero id and must come before UpdateDynamicInfo, which reads
    /// these fields. _heroId is set first so the panel refresh hides this hero's own card. Skill
    /// requisites are cached here and reused by every RefreshAscend; they are fetched again only
    /// when Configure runs again.
    /// </summary>
    public void Configure(int heroId)
    {
      _heroId = heroId;
      _heroData = Singleton<UserManager>.Instance.GetAllyHeroDataById(heroId);
      _docHero = Singleton<EconomyManager>.Instance.GetHeroes((int)_heroData.Type);
      _docTierHero = Singleton<EconomyManager>.Instance.GetDocTierHeroes(_heroData.Rank, (int)_heroData.Type, _heroData.Level);
      _heroNameText.text = Singleton<TextsInGameData>.Instance.GetHeroName((int)_heroData.Type);
      _healthText.text = "x " + _docTierHero.Health.ToString();
      _damageText.text = "x " + _docTierHero.Damage.ToString();
      _rarityText.text = Singleton<TextsInGameData>.Instance.GetHeroRarity(_heroData.Rank);
      _skillsRequisitesAmounts = Singleton<HeroesManager>.Instance.GetSkillAmountRequisites(_heroData);
      _skillsRequisitesItems = Singleton<HeroesManager>.Instance.GetSkillItemsRequisites(_heroData);
			_affinities = Singleton<EconomyManager>.Instance.GetHeroesAffinity((int)_heroData.Type);

      _card.GetComponent<HeroCardControl>().Configure(heroId, null, null, null, null, null, false, true);
      _card.GetComponent<HeroCardControl>().UpdateDinamicInfo();
      RefreshSheetSkills();

      // A rank equal to the last index of MaxSkillLevelInRarity is the top rarity, so the ascend
      // page stays locked there. With four entries, for example, rank 3 locks it.
      if (_heroData.Rank == GlobalConstants.MaxSkillLevelInRarity.Length - 1)
      {
        _ascendLocked.SetActive(true);
      }
      else
      {
        _ascendLocked.SetActive(false);
      }

      _classIcon.sprite = _card.GetComponent<HeroCardControl>().SpriteClass;

      // Switching heroes drops any skill selection left over from the previous hero.
      for (int i = 0; i < 3; i++)
      {
        _currentSkillsSelected[i] = false;
        _glows[i].enabled = false;
      }

      UpdateDynamicInfo();
    }

    /// <summary>
    /// Order matters here. RefreshHeroInfo writes tier stats into the damage and health texts, then
    /// RefreshNextExp overwrites them with the stats of the simulated merge, so the simulated
    /// values are what stays on screen.
    /// </summary>
    public void UpdateDynamicInfo()
    {
      RefreshPanel();
      RefreshHeroInfo();
      RefreshGold();
      RefreshIcon();
      RefreshLife();
      RefreshSkills();
      RefreshRevive();
      RefreshRarity();
      RefreshNextExp();
      RefreshCard();
    }

    public void RefreshCard()
    {
      _card.GetComponent<HeroCardControl>().UpdateDinamicInfo();
    }

    /// <summary>
    /// Rebuilds the pool first, which re-activates and reconfigures cards. It then updates only
    /// active cards, skipping the hidden current hero and surplus pool entries.
    /// </summary>
    public void RefreshPanel()
    {
      InstantiateAndConfigureHeroCards();

      for (int i = 0; i < _heroCardsList.Count; ++i)
      {
        HeroCardControl heroCardControl = _heroCardsList[i];

        if(heroCardControl.gameObject.activeInHierarchy)
        {
          heroCardControl.UpdateDinamicInfo();
        }
      }
    }

    /// <summary>
    /// Stopping first resets the flash, so a repeated call restarts from zero instead of running
    /// two coroutines on the same material.
    /// </summary>
    public void StartRankUpAnim()
    {
			StopRankUpAnim();
      _glowCoroutine = StartCoroutine(GlowAnim());
      Singleton<AudioManager>.Instance.PlayAudio(Sounds.UpgradeHeroes);
    }

		/// <summary>
		/// A coroutine stopped mid-ramp would leave the material partly flashed, so the flash is
		/// forced to 0. This writes to the shared material, so the value applies to every renderer
		/// that uses it.
		/// </summary>
		public void StopRankUpAnim()
		{
			if (_glowCoroutine != null)
			{
				StopCoroutine(_glowCoroutine);
			}
			if (_heroRenderer != null)
			{
				_heroRenderer.sharedMaterial.SetFloat("_FlashAmount", 0f);
			}
		}

    /// <summary>
    /// Ramps _FlashAmount from 0 to 1 by _glowInc each frame, holds it for _glowDuration seconds,
    /// then ramps back down. It finishes by forcing 0, because repeated float steps may not land
    /// exactly on zero.
    /// </summary>
    private IEnumerator GlowAnim()
    {
      _heroRenderer.sharedMaterial.SetFloat("_FlashAmount", 0f);

      for(float t = 0f; t <= 1f; t += _glowInc)
      {
        _heroRenderer.sharedMaterial.SetFloat("_FlashAmount", Mathf.Lerp(0f, 1f, t));
        yield return 0;
      }

      yield return new WaitForSeconds(_glowDuration);

      for(float t = 1f; t >= 0f; t -= _glowInc)
      {
        _heroRenderer.sharedMaterial.SetFloat("_FlashAmount", Mathf.Lerp(0f, 1f, t));
        yield return 0;
      }

      _heroRenderer.sharedMaterial.SetFloat("_FlashAmount", 0f);
    }

    /// <summary>
    /// Hands the idle animation back to HeroAssetsManager, drops the reference and clears the
    /// flash, so a hero shown next with the same material does not start flashed.
    /// </summary>
    private void DisableHero()
    {
      if (_heroGo != null)
      {
        Singleton<HeroAssetsManager>.Instance.DisableCurrentHeroIdleAnimation();
        _heroGo = null;
      }

      if(_heroRenderer != null)
      {
        _heroRenderer.sharedMaterial.SetFloat("_FlashAmount", 0f);
      }
    }

    /// <summary>
    /// Opens only while the hero is below its rarity's level cap, so a hero at level 20 of 20 does
    /// nothing here. The panel is refreshed without animation, so the preview bar jumps straight to
    /// its value.
    /// </summary>
    public void ChangeToSelectHeroesScreen()
    {
      if(_heroData.Level < GlobalConstants.NumLevelsInRarity[_heroData.Rank])
      {
        _screenHero.SetActive(false);
        _screenSelectHeroes.SetActive(true);
        Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);

        RefreshSelectionPanel(false);
      }
    }

    /// <summary>
    /// Passing false keeps the chosen heroes, so the upgrade slots still show them.
    /// RefreshNextExp(false) sets the bars without animating.
    /// </summary>
    public void ChangeToHeroScreen(bool clearList)
    {
      if (clearList)
      {
        ClearHeroList();
      }

      _screenSelectHeroes.SetActive(false);
      _screenHero.SetActive(true);
      RefreshUpgrade();
			RefreshNextExp(false);
			
			ChangeToPage(HeroPages.UPGRADE);
			// Index 1 is the UPGRADE page button, matching the enum order.
			_pageSelectButtons[1].GetComponent<CocButton>().Select();
    }

    /// <summary>
    /// Plays the merge visuals only and changes no hero data. Each chosen card fades in its glow
    /// over _glowDurationInSeconds while its remove button hides. Its scale tween receives that
    /// duration in the slot where the glow tween receives zero, so the shrink to zero follows the
    /// glow.
    /// </summary>
    public void MergeAnimation()
    {
      _inputBlocker.SetActive(true);

      for(int i = 0; i < _heroesIdsToMerge.Count; ++i)
      {
        _upgradeCardsGlows[i].gameObject.SetActive(true);
        _removeHeroFromMergeListButtons[i].gameObject.SetActive(false);

        Singleton<TweenManager>.Instance.NewColorCurveAlpha(_upgradeCardsGlows[i], 0f, 1f, _glowDurationInSeconds, TweenManager.Easing.Linear, 0f, TweenManager.LoopMode.None, 100000f);
        Singleton<TweenManager>.Instance.NewScaleCurve(_upgradeCards[i].GetComponent<Image>(), _upgradeCards[i].transform.localScale, 
          new Vector3(0f, 0f, 0f), _scaleDurationInSeconds, TweenManager.Easing.Linear, _glowDurationInSeconds, TweenManager.LoopMode.None, 100000f, true, true);
      }

      // Waits for the glow plus the shrink. Invoke looks the method up by name, so
      // OnFinishedMergeAnimation must keep that name.
      Invoke("OnFinishedMergeAnimation", _glowDurationInSeconds + _scaleDurationInSeconds);
    }

    /// <summary>
    /// OnFinishedRarityUpAnimation is passed to the glow tween as its callback; it releases the
    /// input blocker and moves the view to the skills page.
    /// </summary>
    public void RarityUpAnimation()
    {
      _inputBlocker.SetActive(true);
      Singleton<TweenManager>.Instance.NewColorCurveAlpha(_rarityUpCardGlow, 0f, 1f, _glowDurationInSeconds, TweenManager.Easing.Linear, 0f, TweenManager.LoopMode.None, 100000f, true, false, OnFinishedRarityUpAnimation);
    }

    /// <summary>
    /// Returns false with no side effects when a selected skill cannot be upgraded or the price for
    /// the selected count cannot be paid; two selected skills, for example, ask CanPayUpgradeSkill
    /// about 2. On success it only starts the glows. The upgrades are applied in
    /// OnFinishedUpgradeSkillAnimation, which clears each flag as it upgrades, so a later run of
    /// that handler finds nothing left to upgrade.
    /// </summary>
    public bool TryUpgradeSkill()
    {
      if (Singleton<HeroesManager>.Instance.AreAllSkillsMaxedOrUpgradeable(_heroData, _currentSkillsSelected) && Singleton<HeroesManager>.Instance.CanPayUpgradeSkill(_heroData, Array.FindAll(_currentSkillsSelected, s => s).Length))
      {
        _inputBlocker.SetActive(true);

        for (int i = 0; i< _currentSkillsSelected.Length; ++i)
        {
          if (_currentSkillsSelected[i])
          {
            Singleton<TweenManager>.Instance.NewColorCurveAlpha(_skillsLevelUpGlows[i], 0f, 1f, _glowDurationInSeconds, TweenManager.Easing.Linear, 0f, TweenManager.LoopMode.None, 100000f, true, false, OnFinishedUpgradeSkillAnimation);
          }
        }

        // Runs the finish handler after the glow duration. Invoke finds it by name, so the method
        // must keep that name.
        Invoke("OnFinishedUpgradeSkillAnimation", _glowDurationInSeconds);
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Slot i of the upgrade glows belongs to the hero at index i of the merge list, so both are
    /// reset in one pass. Alpha is zeroed because MergeAnimation leaves the glows fully visible.
    /// </summary>
    public void ClearHeroList()
    {
      for (int i = 0; i < _heroesIdsToMerge.Count; i++)
      {
        ShowGlow(false, _heroesIdsToMerge[i]);

        Color color = _upgradeCardsGlows[i].color;
        color.a = 0f;
        _upgradeCardsGlows[i].color = color;
      }

      _heroesIdsToMerge.Clear(); 
    }

    /// <summary>
    /// At top rarity, a request for ASCEND only plays the close sound and leaves the current page
    /// showing.
    /// </summary>
    public void ChangeToPage(HeroPages heroPage)
    {
      if (heroPage == HeroPages.ASCEND && _heroData.Rank == GlobalConstants.MaxSkillLevelInRarity.Length - 1)
      {
        Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIPanelClose);
      }
      else
      {
        // The page being left is hidden by its enum index before _currentHeroPage changes.
        _pageGameObjects[(int)_currentHeroPage].SetActive(false);
        _currentHeroPage = heroPage;
        _pageGameObjects[(int)_currentHeroPage].SetActive(true);
        RefreshPage(_currentHeroPage);
        Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);
      }
    }

    /// <summary>
    /// Shows cost and experience for the current merge list. Both read "-" when the list is empty,
    /// and the cost reads the free label when the price is zero. animate is passed on to
    /// RefreshNextExp.
    /// </summary>
    public void RefreshSelectionPanel(bool animate = true)
    {
      _heroCardSelectionPanel.Configure(_heroId, null, null, null, null, null, false);
      _heroNameSelectionPanel.text = _heroNameText.text;
      _raritySelectionPanel.text = _rarityText.text;
      
      if (_heroesIdsToMerge.Count > 0)
      {
        var mergePrice = Singleton<HeroesManager>.Instance.GetMergePrice(_heroData, _heroesIdsToMerge);
        _upgradeCostText.text = (mergePrice == 0) ? Singleton<TextsInGameData>.Instance.SHOP_GACHA_FREE_LABEL
          : mergePrice.ToPrettyString(2);
        _upgradeExpText.text = Singleton<HeroesManager>.Instance.CalculateExperience(_heroData, _heroesIdsToMerge).ToPrettyString(2);
      }
      else
      {
        _upgradeCostText.text = "-";
        _upgradeExpText.text = "-";
      }

			RefreshNextExp(animate);
    }

    /// <summary>
    /// Hides the three texts and the merge button, then shows exactly one outcome: the max-level
    /// text, the add-heroes text, or the upgrade text with the merge button.
    /// </summary>
    public void RefreshUpgrade()
    {
      _upgradeHeroText.enabled = false;
      _maxLevelText.enabled = false;
      _addHeroesText.enabled = false;
      _mergeButton.gameObject.SetActive(false);

      ConfigureUpgradeArea();

			bool canLevelUp = _heroData.Level < GlobalConstants.NumLevelsInRarity[_heroData.Rank];

			// this improves the aspect of the UI
			_upgradeCardsSlotsRoot.SetActive(canLevelUp);
			Vector2 newAnchorOffsetMax = _upgradeBottomTextRectTransform.offsetMax;
			// At the level cap the slot row is hidden and the text's top offset goes to 0, so the
			// text takes the row's space. Otherwise the value captured in Init is restored.
			newAnchorOffsetMax.y = canLevelUp ? _upgradeBottonTextRectTransformOriTop : 0f;
			_upgradeBottomTextRectTransform.offsetMax = newAnchorOffsetMax;

			if (!canLevelUp)
			{
				_maxLevelText.enabled = true;
			}
			else
			{
				if (_heroesIdsToMerge.Count == 0)
				{
					_addHeroesText.enabled = true;
				}
				else
				{
					_upgradeHeroText.enabled = true;
					_mergeButton.gameObject.SetActive(true);
					var mergePrice = Singleton<HeroesManager>.Instance.GetMergePrice(_heroData, _heroesIdsToMerge);
                    if (_heroesIdsToMerge.Count > 0)
                    {
                        _mergeButtonText.text = (mergePrice == 0) ? Singleton<TextsInGameData>.Instance.SHOP_GACHA_FREE_LABEL
                            : mergePrice.ToPrettyString(2);
                    }
                    else
                    {
                        _mergeButtonText.text = "-";
                    }
					// The button stays visible with its price but is disabled when CanBuyMerge
					// reports the merge cannot be bought.
					_mergeButton.ControlInput.Enabled = Singleton<HeroesManager>.Instance.CanBuyMerge(_heroData, _heroesIdsToMerge);
				}
			}
    }

    /// <summary>
    /// Skills can be selected only at the rarity's level cap; below it every glow is switched off
    /// and nothing toggles. A skill already at its rarity's max level is ignored, so with a max of
    /// 3 a skill at level 3 cannot be selected. The flag copies the glow, so the glow is the
    /// visible record of the selection.
    /// </summary>
    public void SelectSkill(int skill)
    {
      if(_heroData.Level != GlobalConstants.NumLevelsInRarity[_heroData.Rank])
      {
        for(int i = 0; i < _glows.Length; ++i)
        {
          _glows[i].enabled = false;
				}
        
        return;
      }
      

      for (int i = 0; i < _glows.Length; ++i)
      {
        if (i == skill && _heroData.GetSkillLevel(skill) < GlobalConstants.MaxSkillLevelInRarity[_heroData.Rank])
        {
          _glows[i].enabled = !_glows[i].enabled;
          _currentSkillsSelected[i] = _glows[i].enabled;
        }
      }

      Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);

      // Recomputes the skill upgrade price and button state for the new selection.
      RefreshAscend();
    }

    /// <summary>
    /// maxed starts true and is ANDed once per skill, so a hero with no skills counts as maxed.
    /// When every skill is at the rarity's max, the next rarity's name is shown using Rank + 1.
    /// </summary>
    public void RefreshRarity()
    {
      _rarityText.text = Singleton<TextsInGameData>.Instance.GetHeroRarity(_heroData.Rank);

      bool maxed = true;
      for (int i = 0; i < _heroData.GetNumSkills(); ++i)
      {
        maxed &= _heroData.GetSkillLevel(i) == GlobalConstants.MaxSkillLevelInRarity[_heroData.Rank];
      }

      if (maxed)
      {
        _nextRarity.SetActive(true);
        _nextRarityText.text = Singleton<TextsInGameData>.Instance.GetHeroRarity(_heroData.Rank + 1);
      }
      else
      {
        _nextRarity.SetActive(false);
      }
    }

    /// <summary>
    /// Linear search over the whole pool, hidden cards included. Returns null when no card has the
    /// id.
    /// </summary>
    public HeroCardControl GetHeroCardControlById(int heroId)
    {
      for (int i = 0; i < _heroCardsList.Count; ++i)
      {
        if (_heroCardsList[i].HeroId == heroId)
        {
          return _heroCardsList[i];
        }
      }

      return null;
    }

    public void EnableAscendNotification(bool enable)
    {
      _ascendNotification.SetActive(enable);
    }

    /// <summary>
    /// Scrolls the panel so the card's row sits one row below the top. Cards per row is content
    /// width over cell width: 900 / 200 gives 4, so card index 9 is in row 2 and the content moves
    /// up by one cell height. For rows 0 and 1, or an id not found (index -1 gives row 0), the
    /// offset is not positive and the scroll is left alone.
    /// </summary>
    public void FocusContentOnCardOfHeroWithId(int heroId)
    {
      RectTransform contentRectTransform = _panelHeroesScrollRect.content;
      GridLayoutGroup gridLayoutGroup = contentRectTransform.GetComponent<GridLayoutGroup>();

      int heroCardIndex = _heroCardsList.FindIndex(card => card.HeroId == heroId);
      int numCardsPerRow = (int)(contentRectTransform.rect.width / gridLayoutGroup.cellSize.x);

      int row = heroCardIndex / numCardsPerRow;

      float vAnchorPosition = gridLayoutGroup.cellSize.y * (row - 1);
      if (vAnchorPosition > 0)
      {
        contentRectTransform.anchoredPosition = new Vector2(0f, vAnchorPosition);
      }
    }

    /// <summary>
    /// Sets the hero's hit points to 0 and repaints, which swaps the heal controls for the revive
    /// controls.
    /// </summary>
    private void OnTestKillClick(IControlInput controlInput, PointerEventData eventData)
    {
      Singleton<UserManager>.Instance.SetAllyHeroHp(_heroId, 0f);
      UpdateDynamicInfo();
    }

    /// <summary>
    /// Forwards the clicked card's hero id to the callback from Init; does nothing when no callback
    /// was given.
    /// </summary>
    private void OnCardClick(int heroIndex)
    {
      if (_cardClickedAction != null)
      {
        _cardClickedAction(heroIndex);
      }

    }

    /// <summary>
    /// Clears the merge list first, so the refreshes that follow draw empty slots and a preview
    /// with no heroes merged. Input is released last.
    /// </summary>
    private void OnFinishedMergeAnimation()
    {
      ClearHeroList();
      RefreshUpgrade();
      UpdateDynamicInfo();
      _inputBlocker.SetActive(false);
    }

    /// <summary>
    /// After an ascend to the top rarity the ascend page is locked. The view then returns to the
    /// skills page and selects its button at index 0.
    /// </summary>
    private void OnFinishedRarityUpAnimation()
    {
      if(_heroData.Rank == GlobalConstants.MaxSkillLevelInRarity.Length - 1)
      {
        _ascendLocked.SetActive(true);
      }

			ChangeToPage(HeroPages.SKILLS);
      _pageSelectButtons[0].GetComponent<CocButton>().Select();
      UpdateDynamicInfo();
      _inputBlocker.SetActive(false);
    }

    /// <summary>
    /// Calls HeroesManager.UpgradeSkill for each selected skill and clears its flag and glow before
    /// refreshing, so no stale selection carries into the next price.
    /// </summary>
    private void OnFinishedUpgradeSkillAnimation()
    {
      for (int i = 0; i< _currentSkillsSelected.Length; ++i)
      {
        if (_currentSkillsSelected[i])
        {
          Singleton<HeroesManager>.Instance.UpgradeSkill(_heroData, i);
          _currentSkillsSelected[i] = false;
          _glows[i].enabled = false;
				}
      }

      RefreshAscend();
      UpdateDynamicInfo();

      _inputBlocker.SetActive(false);
    }
    
    /// <summary>
    /// Fills slot i with the i-th chosen hero and its merge bonus as percent text, or hides the
    /// slot and its remove button. With 3 chosen heroes and 8 slots, slots 3 to 7 are hidden.
    /// </summary>
    private void ConfigureUpgradeArea()
    {
      HeroCardControl heroCardControl;

      for (int i = 0; i < _maxCardsToMerge; ++i)
      {
        if (i < _heroesIdsToMerge.Count)
        {
          HeroData heroDataToMerge = Singleton<UserManager>.Instance.GetAllyHeroDataById(_heroesIdsToMerge[i]);
          float bonus = GetBonusByMerge(heroDataToMerge) * 100f;

          heroCardControl = _upgradeCards[i].GetComponent<HeroCardControl>();
          heroCardControl.Configure(_heroesIdsToMerge[i], null, null, null, null, null, false, false, bonus == 0 ? null : bonus.ToString());

          _upgradeCards[i].SetActive(true);
          _removeHeroFromMergeListButtons[i].gameObject.SetActive(true);
        }
        else
        {
          _upgradeCards[i].SetActive(false);
          _removeHeroFromMergeListButtons[i].gameObject.SetActive(false);
        }
      }

    }

    /// <summary>
    /// Walks the user's ally heroes and pairs each one with a pool card by position. Existing cards
    /// are re-activated, and new ones are instantiated when the pool is short. Cards left past the
    /// last hero are hidden.
    /// </summary>
    private void InstantiateAndConfigureHeroCards()
    {
      HeroCardControl heroCardControl;

      int numCardsAdded = 0;

      var heroEnumerator = Singleton<UserManager>.Instance.GetAllyHeroDataEnumerator();
      while (heroEnumerator.MoveNext())
      {
        KeyValuePair<int, HeroData> card = heroEnumerator.Current;

        if (numCardsAdded >= _heroCardsList.Count)
        {
          heroCardControl = Instantiate(_heroCardControlPrefab);
          _heroCardsList.Add(heroCardControl);
        }
        else
        {
          _heroCardsList[numCardsAdded].gameObject.SetActive(true);
        }

        var heroData = Singleton<UserManager>.Instance.GetAllyHeroDataById(card.Value.Id);
        float bonus = GetBonusByMerge(heroData) * 100f;

        // The bonus fraction becomes percent text, so 0.5 shows as "50"; a bonus of zero passes
        // null, and the card gets no label.
        _heroCardsList[numCardsAdded].Configure(card.Value.Id, _panelHeroesScrollRect, OnCardClick, null, null, null, false, false, bonus == 0 ? null : bonus.ToString());

        // The viewed hero's own card is configured but hidden, so the panel never offers the hero
        // being viewed.
        if (CurrentHeroIndex == card.Value.Id)
        {
          _heroCardsList[numCardsAdded].gameObject.SetActive(false);
        }

        ++numCardsAdded;
      }

      for (int i = numCardsAdded; i < _heroCardsList.Count; ++i)
      {
        _heroCardsList[i].gameObject.SetActive(false);
      }

      ResetCardsParent();
    }

    /// <summary>
    /// Every pool index goes into cardsWithLockedClassIndexes while the other three lists stay
    /// empty, so all cards are reparented under the scroll content in pool order. Passing false
    /// keeps each card's local position, rotation and scale instead of its world pose.
    /// </summary>
    public void ResetCardsParent()
    {
      var availableHeroesIndexes = new List<int>();
      var lockedHeroesIndexes = new List<int>();
      var cardsWithLockedClassIndexes = new List<int>();
      var hiddenHeroesIndexes = new List<int>();

      for (int i = 0; i < _heroCardsList.Count; i++)
      {
        cardsWithLockedClassIndexes.Add(i);
      }

      availableHeroesIndexes.AddRange(lockedHeroesIndexes);
      availableHeroesIndexes.AddRange(cardsWithLockedClassIndexes);
      availableHeroesIndexes.AddRange(hiddenHeroesIndexes);
      for (int j = 0; j < availableHeroesIndexes.Count; ++j)
      {
        _heroCardsList[availableHeroesIndexes[j]].transform.SetParent(_panelHeroesScrollRect.content, false);
      }
    }

    /// <summary>
    /// Returns 0 when no hero is configured, as in Init's first pool fill, so those cards show no
    /// bonus.
    /// </summary>
    private float GetBonusByMerge(HeroData heroDataToMerge)
    {
      if (_heroData != null)
      {
        return Singleton<EconomyManager>.Instance.CalculateBonusByMerge(_heroData, heroDataToMerge);
      }

      return 0f;
    }

    /// <summary>
    /// Toggles the glow on every card whose id matches, hidden cards included.
    /// </summary>
    public void ShowGlow(bool show, int heroId)
    {
      for (int i = 0; i < _heroCardsList.Count; ++i)
      {
        if (_heroCardsList[i].HeroId == heroId)
        {
          _heroCardsList[i].ShowGlow(show);
        }
      }
    }

    private void RefreshGold()
    {
      _currentGoldText.text = Singleton<UserManager>.Instance.Resource2.ToPrettyString(2);
    }

    /// <summary>
    /// Heal controls show only for a living hero, with the button OFF at full life and ON
    /// otherwise. RefreshRevive uses the opposite condition, so exactly one of the two groups is
    /// active.
    /// </summary>
    private void RefreshLife()
    {
      if (_heroData.IsAlive)
      {
        _heroHealGameObject.SetActive(true);

        if (Singleton<HeroesManager>.Instance.IsHeroFullLife(_heroData.Id))
        {
          _heroHealButtonControlInput.GetComponent<CocButton>().SetState(CocButton.State.OFF);
        }
        else
        {
          _heroHealButtonControlInput.GetComponent<CocButton>().SetState(CocButton.State.ON);
        }
      }
      else
      {
        _heroHealGameObject.SetActive(false);
      }
    }

    private void RefreshRevive()
    {
      if (_heroData.IsAlive == false)
      {
        _heroReviveGameObject.SetActive(true);
      }
      else
      {
        _heroReviveGameObject.SetActive(false);
      }
    }

    private void RefreshSkills()
    {
      // The loop count comes from _skillsStars while _skillDescriptionStars is indexed, so the two
      // arrays need matching sizes. A star shows when the skill is at its rarity's max level.
      for (int i = 0; i < _skillsStars.Length; ++i)
      {
        if (_heroData.GetSkillLevel(i) == GlobalConstants.MaxSkillLevelInRarity[_heroData.Rank])
        {
          _skillDescriptionStars[i].SetActive(true);
        }
        else
        {
          _skillDescriptionStars[i].SetActive(false);
        }
      }
    }

    /// <summary>
    /// Releases the previous hero's idle animation before fetching the new one. The new object is
    /// placed at the parent's origin and its renderer is cached for the flash animation. When the
    /// type has no animation, nothing is placed.
    /// </summary>
    private void RefreshIcon()
    {
      DisableHero();

      _heroGo = Singleton<HeroAssetsManager>.Instance.GetHeroIdleAnimation((int)_heroData.Type);

      if (_heroGo != null)
      {
        _heroGo.transform.parent = _heroParent.transform;
        _heroGo.transform.localPosition = Vector3.zero;
        _heroGo.SetActive(true);
        _heroRenderer = _heroGo.GetComponentInChildren<SpriteRenderer>();
      }
    }

    private void RefreshHeroInfo()
    {
      DocTierLevel docTier = Singleton<EconomyManager>.Instance.GetDocTierHeroes(_heroData.Rank, (int)_heroData.Type, _heroData.Level);

      _healthText.text = "x " + docTier.Health.ToString();
      _damageText.text = "x " + docTier.Damage.ToString();
    }
    
    private void RefreshPage(HeroPages heroPage)
    {
      // SKILLS needs nothing extra, because UpdateDynamicInfo already fills that page.
      switch (heroPage)
      {
        case HeroPages.SKILLS:
          {
          }
          break;
        case HeroPages.UPGRADE:
          {
            RefreshUpgrade();
            RefreshSheetSkills();
          }
          break;
        case HeroPages.ASCEND:
          {
            RefreshSheetSkills();
            RefreshAscend();
          }
          break;
      }
    }

    /// <summary>
    /// Each icon gets the ally colour when its skill affects the hero using it, and the enemy
    /// colour otherwise. Skill level texts reuse the rarity names, so level n reads like rarity n.
    /// </summary>
    private void RefreshSheetSkills()
    {
      DocHero docHero = Singleton<EconomyManager>.Instance.GetHeroes((int)_heroData.Type);

      bool selfSkill = Singleton<BehaviourModifiersManager>.Instance.IsSkillAffectingSelf((BehaviourModifiersManager.HeroSkill)docHero.Skill1);
      _sheetSkillsIcons[0].Configure((HeroesManager.SkillType)docHero.Skill1Type, docHero.Skill1, (selfSkill) ? SkillIconControl.ColorState.AFECTTING_ALLY : SkillIconControl.ColorState.AFFECTING_ENEMY);
      selfSkill = Singleton<BehaviourModifiersManager>.Instance.IsSkillAffectingSelf((BehaviourModifiersManager.HeroSkill)docHero.Skill2);
      _sheetSkillsIcons[1].Configure((HeroesManager.SkillType)docHero.Skill2Type, docHero.Skill2, (selfSkill) ? SkillIconControl.ColorState.AFECTTING_ALLY : SkillIconControl.ColorState.AFFECTING_ENEMY);
      selfSkill = Singleton<BehaviourModifiersManager>.Instance.IsSkillAffectingSelf((BehaviourModifiersManager.HeroSkill)docHero.Skill3);
      _sheetSkillsIcons[2].Configure((HeroesManager.SkillType)docHero.Skill3Type, docHero.Skill3, (selfSkill) ? SkillIconControl.ColorState.AFECTTING_ALLY : SkillIconControl.ColorState.AFFECTING_ENEMY);

      for (int i = 0; i < _heroData.GetNumSkills(); ++i)
      {
        _levelTexts[i].text = Singleton<TextsInGameData>.Instance.GetHeroRarity(_heroData.GetSkillLevel(i));
      }

      RefreshSheetSkill(docHero, _docHero.Skill1, docHero.Skill1Type, 0);
      RefreshSheetSkill(docHero, _docHero.Skill2, docHero.Skill2Type, 1);
      RefreshSheetSkill(docHero, _docHero.Skill3, docHero.Skill3Type, 2);
    }

    /// <summary>
    /// PowerUp skills read a meta skill whose id is skillId plus Rank, so skill 40 at rank 2 reads
    /// entry 42. Damage and range become percentages with two decimals (0.1234 becomes 12.34),
    /// while chance is only rounded to two decimals (0.256 becomes 0.26). Types not listed keep
    /// their previous description. Other skills show the behaviour modifier value at the skill's
    /// current level as a percentage, so ValueFunctionals needs an entry for every level.
    /// </summary>
    private void RefreshSheetSkill(DocHero hero, int skillId, int skillType, int ind)
    {
      if(skillType == (int)HeroesManager.SkillType.PowerUp)
      {
        DocMetaSkill metaSkill = Singleton<EconomyManager>.Instance.GetMetaSkills(skillId + _heroData.Rank);
				int powerUpIndex = Singleton<MetaSkillManager>.Instance.GetIndexPowerUpByName(metaSkill.Type);
				_skillNames[ind].text = Singleton<TextsInGameData>.Instance.GetHeroPowerUpName(powerUpIndex);

        switch (metaSkill.Type)
        {
          case "METEOR_POWERUP":
          case "POND_POISON_POWERUP":
            float damage = Mathf.RoundToInt(metaSkill.Values[2] * 10000f) / 100f;
            float range = Mathf.RoundToInt(metaSkill.Values[3] * 10000f) / 100f;
            float chance = Mathf.RoundToInt(metaSkill.Values[1] * 100f) / 100f;
            _skillDescriptions[ind].text = string.Format(Singleton<TextsInGameData>.Instance.GetHeroPowerUpDescription(powerUpIndex), damage, range, chance);
            break;
          case "DIVINE_HEALING_POWERUP":
          case "RESURRECTION_POWERUP":
            float healAmount = Mathf.RoundToInt(metaSkill.Values[1] * 10000f) / 100f;
						// The same two-decimal rounding is used for both power-ups; the
						// description text decides what the number means.
						float lifeSacrificed_or_numTotalActivatedPerMatch = Mathf.RoundToInt(metaSkill.Values[2] * 100f) / 100f;
						_skillDescriptions[ind].text = string.Format(Singleton<TextsInGameData>.Instance.GetHeroPowerUpDescription(powerUpIndex), healAmount, lifeSacrificed_or_numTotalActivatedPerMatch);
            break;
        }

      }
      else 
      {
        DocBehaviourModifier behaviorModifier = Singleton<EconomyManager>.Instance.GetBehaviourModifiers(skillId);
        BehaviourModifiersManager.HeroSkill skillType1 = Singleton<BehaviourModifiersManager>.Instance.GetIndexSkillByName(behaviorModifier.Type);
        _skillNames[ind].text = Singleton<TextsInGameData>.Instance.GetHeroSkillName((int)skillType1);
        float val = Mathf.RoundToInt(behaviorModifier.ValueFunctionals[_heroData.GetSkillLevel(ind)] * 10000f) / 100f;
        _skillDescriptions[ind].text = string.Format(Singleton<TextsInGameData>.Instance.GetHeroSkillDescription((int)skillType1), val);
      }
    }

    /// <summary>
    /// Hides every status text and both buttons, then shows one outcome. Below the level cap it
    /// shows the locked text; with every skill maxed it shows the rarity ascend button and its
    /// price; otherwise it shows the skill button. The skill price is the per-skill price added
    /// once per selected skill, so 2 selected at 500 gives 1000; with none selected it reads "-"
    /// and is disabled.
    /// </summary>
    public void RefreshAscend()
    {
      _heroReadyText.enabled = false;
      _improveSkillsText.enabled = false;
      _skillsUpgradeLockedText.enabled = false;
      _ascendButtonSkill.gameObject.SetActive(false);
      _ascendButtonRarity.gameObject.SetActive(false);

      bool allSkillMaxed = true;
      for (int i = 0; i < _skillsButtons.Length; ++i)
      {
        if (_heroData.GetSkillLevel(i) == GlobalConstants.MaxSkillLevelInRarity[_heroData.Rank])
        {
          _skillsStars[i].enabled = true;
        }
        else
        {
          _skillsStars[i].enabled = false;
          allSkillMaxed = false;
        }

        // Runs once per skill, and each call also reconfigures all three icons and all level
        // texts.
        RefreshSkillsRequeriments(i);
      }

      if (_heroData.Level != GlobalConstants.NumLevelsInRarity[_heroData.Rank])
      {
        _skillsUpgradeLockedText.enabled = true;
      }
      else
      {
        if (allSkillMaxed)
        {
          _heroReadyText.enabled = true;
          _ascendButtonRarity.gameObject.SetActive(true);
          var ascendPrice = Singleton<HeroesManager>.Instance.GetAscendPrice(_heroData);
          _ascendButtonRarityText.text = (ascendPrice == 0) ? Singleton<TextsInGameData>.Instance.SHOP_GACHA_FREE_LABEL
            : Singleton<HeroesManager>.Instance.GetAscendPrice(_heroData).ToPrettyString(2);
          // The price is shown even when it cannot be paid; only the button's input is disabled.
          _ascendButtonRarity.ControlInput.Enabled = Singleton<HeroesManager>.Instance.CanPayAscend(_heroData);
        }
        else
        {
          _improveSkillsText.enabled = true;
          _ascendButtonSkill.gameObject.SetActive(true);
          CocInt price = 0;
          bool anySkillSelected = false;
          for (int i = 0; i < _currentSkillsSelected.Length; ++i)
          {
            if (_currentSkillsSelected[i])
            {
              anySkillSelected = true;
              price += Singleton<HeroesManager>.Instance.GetUpgradeSkillPrice(_heroData);
            }
          }

          if (anySkillSelected)
          {
            _ascendButtonSkillText.text = (price == 0) ? Singleton<TextsInGameData>.Instance.SHOP_GACHA_FREE_LABEL
              : price.ToPrettyString(2);
            _ascendButtonSkill.ControlInput.Enabled = Singleton<HeroesManager>.Instance.AreAllSkillsMaxedOrUpgradeable(_heroData, _currentSkillsSelected)
                                                     && Singleton<HeroesManager>.Instance.CanPayUpgradeSkill(_heroData, Array.FindAll(_currentSkillsSelected, s => s).Length);
          }
          else
          {
            _ascendButtonSkillText.text = "-";
            _ascendButtonSkill.ControlInput.Enabled = false;
          }
        }
      }
    }

    /// <summary>
    /// Fills each item slot of the given skill with its icon, a rarity-coloured background and
    /// "owned / required" text such as "3 / 5", and hides slots beyond the required items. hide
    /// starts true only when the skill is below its max and the upgrade can be paid, and stays true
    /// only if every required item is owned in full. The tooltips show whenever hide is false.
    /// </summary>
    private void RefreshSkillsRequeriments(int skill)
    {
      DocHero docHero = Singleton<EconomyManager>.Instance.GetHeroes((int)_heroData.Type);

      bool selfSkill = Singleton<BehaviourModifiersManager>.Instance.IsSkillAffectingSelf((BehaviourModifiersManager.HeroSkill)docHero.Skill1);
      _skillsIcons[0].Configure((HeroesManager.SkillType)docHero.Skill1Type, docHero.Skill1, (selfSkill)? SkillIconControl.ColorState.AFECTTING_ALLY : SkillIconControl.ColorState.AFFECTING_ENEMY);
      selfSkill = Singleton<BehaviourModifiersManager>.Instance.IsSkillAffectingSelf((BehaviourModifiersManager.HeroSkill)docHero.Skill2);
      _skillsIcons[1].Configure((HeroesManager.SkillType)docHero.Skill2Type, docHero.Skill2, (selfSkill) ? SkillIconControl.ColorState.AFECTTING_ALLY : SkillIconControl.ColorState.AFFECTING_ENEMY);
      selfSkill = Singleton<BehaviourModifiersManager>.Instance.IsSkillAffectingSelf((BehaviourModifiersManager.HeroSkill)docHero.Skill3);
      _skillsIcons[2].Configure((HeroesManager.SkillType)docHero.Skill3Type, docHero.Skill3, (selfSkill) ? SkillIconControl.ColorState.AFECTTING_ALLY : SkillIconControl.ColorState.AFFECTING_ENEMY);

      for (int i = 0; i < _heroData.GetNumSkills(); ++i)
      {
        _skillLevelTexts[i].text = Singleton<TextsInGameData>.Instance.GetHeroRarity(_heroData.GetSkillLevel(i));
      }

      bool hide = _heroData.GetSkillLevel(skill) < GlobalConstants.MaxSkillLevelInRarity[_heroData.Rank] && Singleton<HeroesManager>.Instance.CanPayUpgradeSkill(_heroData);
      switch (skill)
      {
        case 0:
          {
            for (int i = 0; i < _collectableAmountsSkill1.Length; ++i)
            {
              if (i < _skillsRequisitesItems[skill].Count)
              {
                _collectableBackgroundsSkill1[i].gameObject.SetActive(true);

                int inventoryItemCount = Singleton<UserManager>.Instance.GetInventoryItemCount(_skillsRequisitesItems[skill][i]);
                var sprite = Singleton<ItemsAssetsManager>.Instance.GetItemSprite(_skillsRequisitesItems[skill][i]);
                var collectible = Singleton<EconomyManager>.Instance.GetCollectible((int)_skillsRequisitesItems[skill][i]);
                _collectableAmountsSkill1[i].text = inventoryItemCount.ToString() + " / " + _skillsRequisitesAmounts[skill][i].ToString();
                _collectableIconsSkill1[i].sprite = sprite;

                _collectableBackgroundsSkill1[i].color = Singleton<ItemsAssetsManager>.Instance.GetItemBackgroundColor((ItemsAssetsManager.BackgroundColor)collectible.Rarity);
                hide = hide && (inventoryItemCount >= _skillsRequisitesAmounts[skill][i]);
              }
              else
              {
                _collectableBackgroundsSkill1[i].gameObject.SetActive(false);
              }
            }
          }
          break;
        case 1:
          {
            for (int i = 0; i < _collectableAmountsSkill2.Length; ++i)
            {
              if (i < _skillsRequisitesItems[skill].Count)
              {
                _collectableBackgroundsSkill2[i].gameObject.SetActive(true);

                int inventoryItemCount = Singleton<UserManager>.Instance.GetInventoryItemCount(_skillsRequisitesItems[skill][i]);
                var sprite = Singleton<ItemsAssetsManager>.Instance.GetItemSprite(_skillsRequisitesItems[skill][i]);
                var collectible = Singleton<EconomyManager>.Instance.GetCollectible((int)_skillsRequisitesItems[skill][i]);
                _collectableAmountsSkill2[i].text = inventoryItemCount.ToString() + " / " + _skillsRequisitesAmounts[skill][i].ToString();
                _collectableIconsSkill2[i].sprite = sprite;

                _collectableBackgroundsSkill2[i].color = Singleton<ItemsAssetsManager>.Instance.GetItemBackgroundColor((ItemsAssetsManager.BackgroundColor)collectible.Rarity);
                hide = hide && (inventoryItemCount >= _skillsRequisitesAmounts[skill][i]);
              }
              else
              {
                _collectableBackgroundsSkill2[i].gameObject.SetActive(false);
              }
            }
          }
          break;
        case 2:
          {
            for (int i = 0; i < _collectableAmountsSkill3.Length; ++i)
            {
              if (i < _skillsRequisitesItems[skill].Count)
              {
                _collectableBackgroundsSkill3[i].gameObject.SetActive(true);

                int inventoryItemCount = Singleton<UserManager>.Instance.GetInventoryItemCount(_skillsRequisitesItems[skill][i]);
                var sprite = Singleton<ItemsAssetsManager>.Instance.GetItemSprite(_skillsRequisitesItems[skill][i]);
                var collectible = Singleton<EconomyManager>.Instance.GetCollectible((int)_skillsRequisitesItems[skill][i]);
                _collectableAmountsSkill3[i].text = inventoryItemCount.ToString() + " / " + _skillsRequisitesAmounts[skill][i].ToString();
                _collectableIconsSkill3[i].sprite = sprite;

                _collectableBackgroundsSkill3[i].color = Singleton<ItemsAssetsManager>.Instance.GetItemBackgroundColor((ItemsAssetsManager.BackgroundColor)collectible.Rarity);
                hide = hide && (inventoryItemCount >= _skillsRequisitesAmounts[skill][i]);
              }
              else
              {
                _collectableBackgroundsSkill3[i].gameObject.SetActive(false);
              }
            }
          }
          break;
      }

      GameObject[] tooltips = GetTooltipsForSkill(skill);
      foreach(var tooltip in tooltips)
      {
        tooltip.SetActive(!hide);
      }
    }

    /// <summary>
    /// Maps skill index 0, 1 or 2 to its tooltip array; any other index yields null.
    /// </summary>
    private GameObject[] GetTooltipsForSkill(int skillIndex)
    {
      switch (skillIndex)
      {
        case 0:
          return _tooltipsSkill1;
        case 1:
          return _tooltipsSkill2;
        case 2:
          return _tooltipsSkill3;
        default:
          return null;
      }
    }

    /// <summary>
    /// Previews the merge. SimulateMerge gives the hero as it would be after merging the chosen
    /// ids, and levelUp records whether its level differs. The current-progress bars use the real
    /// hero; texts and the next bars use the simulated one. The selection bar is animated by a
    /// coroutine restarted on every call, while _nextExpBar is set at once.
    /// </summary>
    private void RefreshNextExp(bool animate = true)
    {
      var heroSim = Singleton<HeroesManager>.Instance.SimulateMerge(_heroData, _heroesIdsToMerge);
      var levelUp = heroSim.Level != _heroData.Level;

      var expThreshold = Singleton<EconomyManager>.Instance.CalculateExperiencePointsThresholdForLevelAndRank(_heroData);
      // Progress is experience times 10000 over the threshold, then divided by 10000: 250 of 1000
      // gives 2500 and then 0.25. A zero threshold gives 0 instead of dividing.
      float fillAmount = expThreshold == 0 ? 0 : (float.Parse(((_heroData.ExperiencePoints * 10000f) / Singleton<EconomyManager>.Instance.CalculateExperiencePointsThresholdForLevelAndRank(_heroData)).ToString())) / 10000f;
      _selectHeroesCurrentExp.offsetMax = new Vector2(_widthExpBarSelectionPanel * fillAmount, _selectHeroesCurrentExp.offsetMax.y);
			_currentExpBar.offsetMax = new Vector2(_widthExpBar * fillAmount, _currentExpBar.offsetMax.y);

			RefreshLevelUp(levelUp);

      expThreshold = Singleton<EconomyManager>.Instance.CalculateExperiencePointsThresholdForLevelAndRank(heroSim);
      _selectHeroesXpText.text = heroSim.ExperiencePoints.ToPrettyString(2) + "/" + expThreshold.ToPrettyString(2);
      _xpText.text = _selectHeroesXpText.text;

      var heroDocTier = Singleton<EconomyManager>.Instance.GetDocTierHeroes(heroSim.Rank, (int)heroSim.Type, heroSim.Level);
      _damageText.text = "x" + heroDocTier.Damage.ToString("F0");
      _healthText.text = "x" + heroDocTier.Health.ToString("F0");
      _levelText.text = heroSim.Level + "/" + GlobalConstants.NumLevelsInRarity[heroSim.Rank];
      _expText.text = heroSim.ExperiencePoints.ToPrettyString(2);

      fillAmount = expThreshold == 0 ? 0 : (float.Parse(((heroSim.ExperiencePoints * 10000f) / expThreshold).ToString())) / 10000f;

			if (_animateLevelUpCoroutine != null)
			{
				StopCoroutine(_animateLevelUpCoroutine);
			}
			// Stopping the previous coroutine leaves the _anim fields at their mid-way values, and
			// the new coroutine starts from there.
			_animateLevelUpCoroutine = StartCoroutine(AnimateLevelUpCoroutine(fillAmount, heroSim.Level, heroSim, heroDocTier, animate));

			_nextExpBar.offsetMax = new Vector2(_widthExpBar * fillAmount, _nextExpBar.offsetMax.y);
    }

		/// <summary>
		/// Eases the selection bar from the last shown absolute fill to toLevel + fillAmount using
		/// t*(2-t), which starts fast and slows at the end. Duration is 0.8 times the square root
		/// of the distance: 3.25 to 5.4 is 2.15 levels, about 1.17 seconds. With animate false the
		/// duration is zero and the values jump straight to the end. Whenever the integer part
		/// changes the level text updates, pulsing on a gain and growing back from 0.7 on a loss.
		/// </summary>
		private IEnumerator AnimateLevelUpCoroutine(float fillAmount, int toLevel, HeroData heroSim, DocTierLevel heroDocTier, bool animate) 
		{
			float timer = 0f;
			float duration = animate ? 0.8f * Mathf.Sqrt(Mathf.Abs(fillAmount + toLevel - _animBarAbsoluteFill)) : 0f;
			float initAbsoluteFill = _animBarAbsoluteFill;
			float initHeroPower = _animCurrentHeroPower;
			float initHeroLife = _animCurrentHeroLife;
			while (timer < duration)
			{
				float t = timer / duration;

				_animBarAbsoluteFill = Mathf.Lerp(initAbsoluteFill, (fillAmount + toLevel), t * (2f - t));
				// The bar draws only the fraction, so 4.6 fills 60% of the width.
				_selectHeroesExpBar.offsetMax = new Vector2(_widthExpBarSelectionPanel * (_animBarAbsoluteFill % 1f), _selectHeroesExpBar.offsetMax.y);

				_animCurrentHeroPower = Mathf.Lerp(initHeroPower, heroDocTier.Damage, t * (2f - t));
				_animCurrentHeroLife = Mathf.Lerp(initHeroLife, heroDocTier.Health, t * (2f - t));
				_selectHeroesPowerText.text = "x" + _animCurrentHeroPower.ToString("F0");
				_selectHeroesLifeText.text = "x" + _animCurrentHeroLife.ToString("F0");

				if ((int)_animBarAbsoluteFill != _animBarCurrentLevel)
				{
					bool levelUp = (int)_animBarAbsoluteFill > _animBarCurrentLevel;
					_animBarCurrentLevel = (int)_animBarAbsoluteFill;

					_selectHeroesLevelText.text = _animBarCurrentLevel + "/" + GlobalConstants.NumLevelsInRarity[heroSim.Rank];
					// The real-progress bar shows only while the animated level equals the hero's
					// actual level.
					_selectHeroesCurrentExp.gameObject.SetActive(_animBarCurrentLevel == _heroData.Level);

					if (levelUp)
					{
						LevelUpVisualFeedback();
					}
					else
					{
						Singleton<TweenManager>.Instance.TryStopScaleCurve(_selectHeroesLevelText);
						Singleton<TweenManager>.Instance.NewScaleCurve(
							_selectHeroesLevelText, 0.7f * Vector3.one, Vector3.one, 0.2f,
							TweenManager.Easing.EaseOutQuart, 0f, TweenManager.LoopMode.None);
					}
				}

				timer += Time.deltaTime;
				yield return null;
			}

			// End values are written outright, so the next animation starts from the exact target
			// even when the last frame stopped short of it.
			_animBarAbsoluteFill = (fillAmount + toLevel);
			_animBarCurrentLevel = (int)_animBarAbsoluteFill;

			// At the rarity cap the fill is a whole number such as 20.0, whose fraction 0 would
			// draw an empty bar. The full width is drawn instead and the level-up feedback plays.
			if (_animBarCurrentLevel == GlobalConstants.NumLevelsInRarity[heroSim.Rank])
			{
				_selectHeroesExpBar.offsetMax = new Vector2(_widthExpBarSelectionPanel, _selectHeroesExpBar.offsetMax.y);
				LevelUpVisualFeedback();
			}
			else
			{
				_selectHeroesExpBar.offsetMax = new Vector2(_widthExpBarSelectionPanel * (_animBarAbsoluteFill % 1f), _selectHeroesExpBar.offsetMax.y);
			}

			_selectHeroesLevelText.text = _animBarCurrentLevel + "/" + GlobalConstants.NumLevelsInRarity[heroSim.Rank];

			_animCurrentHeroPower = heroDocTier.Damage;
			_animCurrentHeroLife = heroDocTier.Health;
			_selectHeroesPowerText.text = "x" + _animCurrentHeroPower.ToString("F0");
			_selectHeroesLifeText.text = "x" + _animCurrentHeroLife.ToString("F0");
		}

    /// <summary>
    /// Each tween is stopped before it is restarted, so quick level crossings restart the effect
    /// instead of stacking it. The level text and the three arrows scale from 1.4 to 1 in 0.2
    /// seconds. The level, power and life texts fade from _upColor to _currentColor over 1 second.
    /// </summary>
    private void LevelUpVisualFeedback()
    {
			Singleton<TweenManager>.Instance.TryStopScaleCurve(_selectHeroesLevelText);
			Singleton<TweenManager>.Instance.NewScaleCurve(
				_selectHeroesLevelText, 1.4f * Vector3.one, Vector3.one, 0.2f,
				TweenManager.Easing.EaseOutQuad, 0f, TweenManager.LoopMode.None);

			Singleton<TweenManager>.Instance.TryStopColorCurve(_selectHeroesLevelText);
			Singleton<TweenManager>.Instance.NewColorCurve(
				_selectHeroesLevelText, _upColor, _currentColor, 1f,
				TweenManager.Easing.EaseInQuart, 0f, TweenManager.LoopMode.None);

			Singleton<TweenManager>.Instance.TryStopScaleCurve(_arrowUpSelectionLevel);
			Singleton<TweenManager>.Instance.NewScaleCurve(
				_arrowUpSelectionLevel, 1.4f * Vector3.one, Vector3.one, 0.2f,
				TweenManager.Easing.EaseOutQuad, 0f, TweenManager.LoopMode.None);

			Singleton<TweenManager>.Instance.TryStopScaleCurve(_arrowUpSelectionStrentgh);
			Singleton<TweenManager>.Instance.NewScaleCurve(
				_arrowUpSelectionStrentgh, 1.4f * Vector3.one, Vector3.one, 0.2f,
				TweenManager.Easing.EaseOutQuad, 0f, TweenManager.LoopMode.None);

			Singleton<TweenManager>.Instance.TryStopScaleCurve(_arrowUpSelectionLife);
			Singleton<TweenManager>.Instance.NewScaleCurve(
				_arrowUpSelectionLife, 1.4f * Vector3.one, Vector3.one, 0.2f,
				TweenManager.Easing.EaseOutQuad, 0f, TweenManager.LoopMode.None);

			Singleton<TweenManager>.Instance.TryStopColorCurve(_selectHeroesPowerText);
			Singleton<TweenManager>.Instance.NewColorCurve(
				_selectHeroesPowerText, _upColor, _currentColor, 1f,
				TweenManager.Easing.EaseInQuart, 0f, TweenManager.LoopMode.None);

			Singleton<TweenManager>.Instance.TryStopColorCurve(_selectHeroesLifeText);
			Singleton<TweenManager>.Instance.NewColorCurve(
				_selectHeroesLifeText, _upColor, _currentColor, 1f,
				TweenManager.Easing.EaseInQuart, 0f, TweenManager.LoopMode.None);
    }

		/// <summary>
		/// When the merge would change the level, the current-progress bar hides because it belongs
		/// to the old level, and the up arrows show on both screens.
		/// </summary>
		private void RefreshLevelUp(bool levelUp)
		{
			_currentExpBar.gameObject.SetActive(!levelUp);
			_arrowsUp.SetActive(levelUp);
			_arrowsUpSelectionPanel.SetActive(levelUp);
		}
  }
}
