/*
 * Runs a tap-to-break reward screen. Init starts a delayed "tap to break" hint, shows hero skill
 * icons once the tutorial allows it, and plays an entry sound. Each HitTotem call fades the hint
 * out, restarts its one-second reappearance timer and shakes the base. When asked, it also
 * detaches the next piece into a falling container under physics and spawns a reward notification
 * and an optional critical one. Pieces break in array order through one shared index, and HitTotem
 * reports true once every piece is gone.
 */
using System;
using System.Collections;
using ClashOfClickers.Documents;
using ClashOfClickers.Managers;
using ClashOfClickers.Pooling;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using UnityEngine;

namespace ClashOfClickers.UI
{
    public class BuilderRewardScreenView : ScreenView
    {
        #region Private Fields
        [SerializeField] private ControlInput _destroyRewardZone;

        [SerializeField] private RectTransform _rewardBaseRectTransform;
        [SerializeField] private RectTransform _rewardFallRectTransform;

        /// <summary>
        /// Pieces break in this array's order; its length is the number of breaking taps HitTotem
        /// needs before it returns true.
        /// </summary>
        [SerializeField] private Rigidbody2D[] _rewardPiecesRigidbody;
        /// <summary>
        /// With the default of 0 the shake loop never runs, so ShakeTotem only puts the base back
        /// where it was.
        /// </summary>
        [SerializeField] private float _rewardShakeDuration = 0f;
        /// <summary>
        /// Largest offset on each axis, in anchored units, before the damper reduces it.
        /// </summary>
        [SerializeField] private float _rewardShakeMagnitude = 0f;

        [SerializeField] private CanvasGroup _tapToBreakCanvasGroup;

        [SerializeField] private SkillIconControl[] _skillIconControls;
        [SerializeField] private GameObject _skillsContentParent;
        #endregion

        #region Private Variables
        /// <summary>
        /// Only ever grows in this class, so it is also the count of pieces already broken.
        /// </summary>
        private int _nextRewardPieceIndex;

        private Coroutine _showTapCoroutine;
        /// <summary>
        /// Set when the hint has been faded in; HitTotem only starts a fade-out while this is true.
        /// </summary>
        private bool _showingTap;
        #endregion

        #region Public Properties
        public ControlInput DestroyTotemZone { get => _destroyRewardZone; set => _destroyRewardZone = value; }
        public int NextRewardPieceToBreakIndex { get => _nextRewardPieceIndex; }
        public int RewardPiecesNumber { get => _rewardPiecesRigidbody.Length; }
        #endregion
        #region Public Methods
        public void Init()
        {
            // The hint fades in one second after Init, not at once.
            _showTapCoroutine = StartCoroutine(ShowTapCoroutine());
            _showingTap = true;

            // The skills panel only appears once the current tutorial has reached
            // USE_HERO or passed it.
            if (Singleton<UserManager>.Instance.CurrentTutorial >= User.TutorialState.USE_HERO)
            {
                _skillsContentParent.SetActive(true);
                SetHeroSkills();
            }
            else
            {
                _skillsContentParent.SetActive(false);
            }
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioTotemEnter);
        }
        /// <summary>
        /// Handles one tap and returns whether all pieces are broken. Calls made after that still
        /// shake and play the tap sound, but break nothing and keep returning true.
        /// </summary>
        public bool HitTotem(bool breakPiece, CocInt reward, BattleRewardManager.CritReward crit)
        {

            if (_showingTap)
            {
                // Stops any running fade first, so the fade-out from the current alpha is the only
                // tween driving this group.
                Singleton<TweenManager>.Instance.TryStopCanvasGroupAlphaCurve(_tapToBreakCanvasGroup);
                Singleton<TweenManager>.Instance.NewCanvasGroupAlphaCurve(_tapToBreakCanvasGroup, _tapToBreakCanvasGroup.alpha, 0, 0.3f, TweenManager.Easing.EaseInOutCubic);
            }
            // Restarting the coroutine means the hint comes back only after one full second
            // without a tap.
            if (_showTapCoroutine != null) StopCoroutine(_showTapCoroutine);
            _showTapCoroutine = StartCoroutine(ShowTapCoroutine());

            // Each tap starts its own shake. Overlapping shakes all write the position each frame,
            // and each one restores the position it read when it began.
            StartCoroutine(ShakeTotem());
            Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioTotemTap);

            // The bound check keeps the index inside the array, so break requests after the last
            // piece are ignored.
            if (breakPiece && _nextRewardPieceIndex < _rewardPiecesRigidbody.Length)
            {
                _rewardPiecesRigidbody[_nextRewardPieceIndex].gameObject.transform.SetParent(_rewardFallRectTransform);
                _rewardPiecesRigidbody[_nextRewardPieceIndex].isKinematic = false;
                // Pushes the piece with a purely vertical force of random size and sign, applied
                // at world point (0, 50). When the piece's centre of mass is not on that x, this
                // also makes it spin.
                _rewardPiecesRigidbody[_nextRewardPieceIndex].AddForceAtPosition(new Vector2(0, UnityEngine.Random.Range(5000, -5000)), new Vector2(0, 50));
                _nextRewardPieceIndex++;

                // Shows the base reward, formatted by ToPrettyString(2), at the origin of the
                // popups view.
                Singleton<GameBuilderManager>.Instance.NotificationSpawnManager.SpawnNotification(PoolObjType.NotificationElementC2, PopupsScreenController.ScreenController.PopupsScreenViewTransform, Vector3.zero, "+" + reward.ToPrettyString(2));

                // NULL means this break earned no critical bonus.
                if (crit.critRewardType != BattleRewardManager.CritRewardType.NULL)
                {
                    ShowCriticNotification(crit);
                }

                Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioTotemBreak);
            }

            // Checked on every call, including taps that broke nothing.
            if (_nextRewardPieceIndex >= _rewardPiecesRigidbody.Length)
            {
                return true;
            }
            return false;
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Picks a pooled notification type for each critical reward type; any type not listed here
        /// spawns nothing.
        /// </summary>
        private void ShowCriticNotification(BattleRewardManager.CritReward reward)
        {
            switch (reward.critRewardType)
            {
                case BattleRewardManager.CritRewardType.ITEM_APPLE:
                    {
                        Singleton<GameBuilderManager>.Instance.NotificationSpawnManager.SpawnNotification(PoolObjType.NotificationCriticTotemApple, PopupsScreenController.ScreenController.PopupsScreenViewTransform, Vector3.zero, "+" + reward.amount);

                    }
                    break;
                case BattleRewardManager.CritRewardType.ITEM_LIFE_POTION_S:
                    {
                        Singleton<GameBuilderManager>.Instance.NotificationSpawnManager.SpawnNotification(PoolObjType.NotificationCriticTotemPotionS, PopupsScreenController.ScreenController.PopupsScreenViewTransform, Vector3.zero, "+" + reward.amount);
                    }
                    break;
                case BattleRewardManager.CritRewardType.ITEM_LIFE_POTION_M:
                    {
                        Singleton<GameBuilderManager>.Instance.NotificationSpawnManager.SpawnNotification(PoolObjType.NotificationCriticTotemPotionM, PopupsScreenController.ScreenController.PopupsScreenViewTransform, Vector3.zero, "+" + reward.amount);

                    }
                    break;
                case BattleRewardManager.CritRewardType.HARD_CURRENCY:
                    {
                        Singleton<GameBuilderManager>.Instance.NotificationSpawnManager.SpawnNotification(PoolObjType.NotificationCriticTotemHC, PopupsScreenController.ScreenController.PopupsScreenViewTransform, Vector3.zero, "+" + reward.amount);

                    }
                    break;
                case BattleRewardManager.CritRewardType.DOUBLE_REWARD:
                    {
                        Singleton<GameBuilderManager>.Instance.NotificationSpawnManager.SpawnNotification(PoolObjType.NotificationCriticTotemC2, PopupsScreenController.ScreenController.PopupsScreenViewTransform, Vector3.zero, "+" + reward.amount);

                    }
                    break;
                case BattleRewardManager.CritRewardType.INVENTORY_ITEM:
                    {
                        // The collectible is looked up by the item type cast to int, so that its
                        // rarity can be passed along with the item's sprite.
                        DocCollectible collectible = Singleton<EconomyManager>.Instance.GetCollectible((int)reward.inventoryItemType);
                        Singleton<GameBuilderManager>.Instance.NotificationSpawnManager.SpawnNotification(PoolObjType.NotificationCriticTotemInventoryItem, PopupsScreenController.ScreenController.PopupsScreenViewTransform, Vector3.zero, "+" + reward.amount, Singleton<ItemsAssetsManager>.Instance.GetItemSprite(reward.inventoryItemType), collectible.Rarity);

                    }
                    break;
            }
        }

        #endregion
        #region Coroutines
        /// <summary>
        /// Waits one second, then fades the hint from 0 to 1 over 0.3 seconds.
        /// </summary>
        private IEnumerator ShowTapCoroutine()
        {
            yield return new WaitForSeconds(1f);
            Singleton<TweenManager>.Instance.TryStopCanvasGroupAlphaCurve(_tapToBreakCanvasGroup);
            Singleton<TweenManager>.Instance.NewCanvasGroupAlphaCurve(_tapToBreakCanvasGroup, 0, 1, 0.3f, TweenManager.Easing.EaseInOutCubic);
            _showingTap = true;
        }
        /// <summary>
        /// Jitters the base at full strength for the first 75% of the duration, then fades out
        /// linearly. At 50% complete, 4*0.5-3 = -1 clamps to 0, giving damper 1. At 87.5% it gives
        /// damper 0.5, and at 100% it gives 0.
        /// </summary>
        private IEnumerator ShakeTotem()
        {
            float timeElapsed = 0.0f;
            Vector2 originalPos = _rewardBaseRectTransform.anchoredPosition;
            while (timeElapsed < _rewardShakeDuration)
            {
                timeElapsed += Time.deltaTime;
                float percentComplete = timeElapsed / _rewardShakeDuration;
                float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
                float x = UnityEngine.Random.value * 2.0f - 1.0f;
                float y = UnityEngine.Random.value * 2.0f - 1.0f;
                x *= _rewardShakeMagnitude * damper;
                y *= _rewardShakeMagnitude * damper;
                // Offsets replace the position instead of adding to it, so the base jitters around
                // (0, 0) until the original position is restored after the loop.
                _rewardBaseRectTransform.anchoredPosition = new Vector2(x, y);
                yield return null;
            }
            _rewardBaseRectTransform.anchoredPosition = originalPos;
        }

        #endregion
        #region Skill Methods
        /// <summary>
        /// Each deck hero owns two slots, which are hidden first. Icons are then filled in order
        /// through one running skillIndex across all heroes, so a hero's icons can land in slots
        /// paired with another hero. Heroes with HeroId below 0, or who are not alive, add no
        /// icons.
        /// </summary>
        private void SetHeroSkills()
        {
            int skillIndex = 0;
            for (int i = 0; i < Singleton<HeroesManager>.Instance.DeckPlayerHeroes.Length; i++)
            {
                _skillIconControls[i * 2].gameObject.SetActive(false);
                _skillIconControls[i * 2 + 1].gameObject.SetActive(false);

                HeroDeckPlayer hero = Singleton<HeroesManager>.Instance.DeckPlayerHeroes[i];

                if (hero.HeroId >= 0 && hero.IsAlive)
                {
                    DocHero heroDocument = Singleton<EconomyManager>.Instance.GetHeroes(hero.HeroType);
                    skillIndex = ActivateSkillIconIfAffectsReward(heroDocument.Skill1Type, heroDocument.Skill1, skillIndex);
                    skillIndex = ActivateSkillIconIfAffectsReward(heroDocument.Skill2Type, heroDocument.Skill2, skillIndex);
                    skillIndex = ActivateSkillIconIfAffectsReward(heroDocument.Skill3Type, heroDocument.Skill3, skillIndex);
                }
            }
        }
        /// <summary>
        /// Returns currentIndex plus one when an icon was shown, otherwise returns it unchanged, so
        /// calls can be chained through one running index.
        /// </summary>
        private int ActivateSkillIconIfAffectsReward(int skillType, int skill, int currentIndex)
        {
            // Only Combat skills are checked. Other skill types never get an icon.
            if (skillType == (int)HeroesManager.SkillType.Combat)
            {
                string modifier = Singleton<EconomyManager>.Instance.GetBehaviourModifiers(skill).Type;
                // Enum.Parse throws if the modifier's Type string matches no HeroSkill name.
                BehaviourModifiersManager.HeroSkill skillType2 = (BehaviourModifiersManager.HeroSkill)Enum.Parse(typeof(BehaviourModifiersManager.HeroSkill), modifier);
                if (Singleton<BehaviourModifiersManager>.Instance.IsSkillAffectingBattleReward(skillType2))
                {
                    _skillIconControls[currentIndex].gameObject.SetActive(true);
                    // Every shown icon uses the NEUTRAL colour state.
                    _skillIconControls[currentIndex].Configure((HeroesManager.SkillType)skillType, skill, SkillIconControl.ColorState.NEUTRAL);
                    currentIndex++;
                }
            }
            return currentIndex;
        }
        #endregion
    }
}
