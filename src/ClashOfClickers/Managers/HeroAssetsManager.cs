/*
 * Stores per-hero presentation assets (card sprite, idle animation, fight and gacha sounds) and
 * rarity-indexed frame, bar and icon sprites, plus class sprites and background colors, and hands
 * them out by integer index. On Awake the hero array is reordered so each entry sits at the index
 * of its hero enum value. Each idle animation prefab is then replaced by a deactivated instance.
 * Sounds are filled in on the first sound request. Only one idle animation is tracked as current,
 * and requesting another deactivates and unparents the previous one.
 */
using UnityEngine;
using TaldeNor.Audio;

namespace ClashOfClickers.Managers
{
    public class HeroAssetsManager : TaldeNor.DesignPatterns.Singleton<HeroAssetsManager>
    {
        /// <summary>
        /// Inspector order is free; after Awake, the entry for a hero sits at index (int)hero,
        /// which every index-based getter and InitSounds rely on.
        /// </summary>
        [SerializeField]
        private HeroAssets[] _heroAssetsReferences;
        /// <summary>
        /// Indexed by the rarity integer passed to the frame, bar and icon getters.
        /// </summary>
        [SerializeField]
        private Sprite[] _frames;
        [SerializeField]
        private Sprite[] _framesBar;
        [SerializeField]
        private Sprite[] _rarityIcons;

        [Header("Class Sprites")]

        [SerializeField]
        private Sprite STR;
        [SerializeField]
        private Sprite AGI;
        [SerializeField]
        private Sprite DEF;

        [Header("Background Colors")]

        [SerializeField]
        private Color NORMAL;
        [SerializeField]
        private Color COMMON;
        [SerializeField]
        private Color RARE;
        [SerializeField]
        private Color EPIC;
        [SerializeField]
        private Color ULTRA;
        [SerializeField]
        private Color LEGENDARY;

        /// <summary>
        /// The instance last handed out by GetHeroIdleAnimation, or null once disabled.
        /// </summary>
        private GameObject _currentHeroIdleAnimation;

        /// <summary>
        /// Read-only access to the Inspector-assigned class sprites and background colors below.
        /// </summary>
        public Sprite STRSPRITE
        {
            get { return STR; }
        }
        public Sprite AGISPRITE
        {
            get { return AGI; }
        }
        public Sprite DEFSPRITE
        {
            get { return DEF; }
        }

        public Color NORMALCOLOR
        {
            get { return NORMAL; }
        }
        public Color COMMONCOLOR
        {
            get { return COMMON; }
        }
        public Color RARECOLOR
        {
            get { return RARE; }
        }
        public Color EPICCOLOR
        {
            get { return EPIC; }
        }
        public Color ULTRACOLOR
        {
            get { return ULTRA; }
        }
        public Color LEGENDARYCOLOR
        {
            get { return LEGENDARY; }
        }

        /// <summary>
        /// Reordering must come before any index lookup; both steps run once when the singleton
        /// wakes.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            OrderArrayByEnum();

            InstantiateIdleAnimations();
        }

        public Sprite GetHeroSprite(int heroType)
        {
            // Out-of-range indices, such as -1 or Length, give null instead of throwing.
            if (heroType < 0 || heroType >= _heroAssetsReferences.Length)
            {
                return null;
            }

            return _heroAssetsReferences[heroType].heroCardSprite;
        }

        /// <summary>
        /// Battle cards reuse the same card sprite.
        /// </summary>
        public Sprite GetHeroBattleCardSprite(int heroType)
        {
            return GetHeroSprite(heroType);
        }

        public Sprite GetFrameSprite(int heroRarity)
        {
            if (heroRarity < 0 || heroRarity >= _frames.Length)
            {
                return null;
            }

            return _frames[heroRarity];
        }

        public Sprite GetFrameBarSprite(int heroRarity)
        {
            if (heroRarity < 0 || heroRarity >= _frames.Length)
            {
                return null;
            }

            return _framesBar[heroRarity];
        }

        public Sprite GetRarityIconSprite(int heroRarity)
        {
            if (heroRarity < 0 || heroRarity >= _frames.Length)
            {
                return null;
            }

            return _rarityIcons[heroRarity];
        }

        public AudioController GetHeroFightSound(int heroType)
        {
            // The first slot's fight sound serves as the "already filled" marker. This check runs
            // before the range test, so an empty hero array throws here even for invalid indices.
            if(_heroAssetsReferences[0].heroFightSound == null)
            {
                InitSounds();
            }

            if (heroType < 0 || heroType >= _heroAssetsReferences.Length)
            {
                return null;
            }

            return _heroAssetsReferences[heroType].heroFightSound;
        }

        public AudioController GetHeroGachaSound(int heroType)
        {
            // Fight and gacha sounds are set together, so the fight-sound marker also covers gacha
            // sounds.
            if (_heroAssetsReferences[0].heroFightSound == null)
            {
                InitSounds();
            }

            if (heroType < 0 || heroType >= _heroAssetsReferences.Length)
            {
                return null;
            }

            return _heroAssetsReferences[heroType].heroGachaSound;
        }

        /// <summary>
        /// Returns the hero's single shared instance, not a new one, and leaves it inactive; the
        /// caller must parent and activate it. Asking for the same hero twice first deactivates and
        /// unparents it, then returns it again.
        /// </summary>
        public GameObject GetHeroIdleAnimation(int heroIndex)
        {
            if(heroIndex < 0 || heroIndex >= _heroAssetsReferences.Length)
            {
                return null;
            }

            DisableCurrentHeroIdleAnimation();

            _currentHeroIdleAnimation = _heroAssetsReferences[heroIndex].heroIdleAnimation;

            return _currentHeroIdleAnimation;
        }

        public void DisableCurrentHeroIdleAnimation()
        {
            if(_currentHeroIdleAnimation != null)
            {
                // Unparenting keeps the shared instance from being destroyed along with its former
                // parent.
                _currentHeroIdleAnimation.transform.parent = null;
                _currentHeroIdleAnimation.SetActive(false);
                _currentHeroIdleAnimation = null;
            }
        }

        /// <summary>
        /// Builds a new array of the same length and puts each entry at (int)hero. For example, an
        /// entry whose hero value is 3 listed first in the Inspector ends at index 3. Every hero
        /// value must be unique and lie in 0..Length-1. An out-of-range value throws
        /// IndexOutOfRangeException, and a duplicate overwrites an entry and leaves another slot
        /// null.
        /// </summary>
        private void OrderArrayByEnum()
        {
            HeroAssets[] heroAssets = new HeroAssets[_heroAssetsReferences.Length];

            for (int i = 0; i < _heroAssetsReferences.Length; i++)
            {
                heroAssets[(int)_heroAssetsReferences[i].hero] = _heroAssetsReferences[i];
            }

            _heroAssetsReferences = heroAssets;
        }

        /// <summary>
        /// Instantiate clones the prefab, and the stored reference is swapped for the clone. Later
        /// lookups then hand out this scene object, which starts inactive.
        /// </summary>
        private void InstantiateIdleAnimations()
        {
            for (int i = 0; i < _heroAssetsReferences.Length; i++)
            {
                GameObject IdleHeroAnimation = Instantiate(_heroAssetsReferences[i].heroIdleAnimation);
                IdleHeroAnimation.SetActive(false);
                _heroAssetsReferences[i].heroIdleAnimation = IdleHeroAnimation;
            }
        }

        /// <summary>
        /// Writes both sounds for every listed hero type by enum index. It needs the array already
        /// ordered by OrderArrayByEnum and an entry for each of these types.
        /// </summary>
        private void InitSounds()
        {
            _heroAssetsReferences[(int)PoolManager.HeroType.BERSERKER].heroFightSound = Sounds.AudioHeroFightBerserker;
            _heroAssetsReferences[(int)PoolManager.HeroType.BERSERKER].heroGachaSound = Sounds.AudioHeroGachaBerserker;

            _heroAssetsReferences[(int)PoolManager.HeroType.BERSERKERGOLD].heroFightSound = Sounds.AudioHeroFightBerserkerPremium;
            _heroAssetsReferences[(int)PoolManager.HeroType.BERSERKERGOLD].heroGachaSound = Sounds.AudioHeroGachaBerserkerPremium;

            _heroAssetsReferences[(int)PoolManager.HeroType.FREYJA].heroFightSound = Sounds.AudioHeroFightFreyja;
            _heroAssetsReferences[(int)PoolManager.HeroType.FREYJA].heroGachaSound = Sounds.AudioHeroGachaFreyja;

            _heroAssetsReferences[(int)PoolManager.HeroType.FREYJAGOLD].heroFightSound = Sounds.AudioHeroFightFreyjaPremium;
            _heroAssetsReferences[(int)PoolManager.HeroType.FREYJAGOLD].heroGachaSound = Sounds.AudioHeroGachaFreyjaPremium;

            _heroAssetsReferences[(int)PoolManager.HeroType.GIANT_FIRE].heroFightSound = Sounds.AudioHeroFightGiantFire;
            _heroAssetsReferences[(int)PoolManager.HeroType.GIANT_FIRE].heroGachaSound = Sounds.AudioHeroGachaGiantFire;

            _heroAssetsReferences[(int)PoolManager.HeroType.GIANT_FIREGOLD].heroFightSound = Sounds.AudioHeroFightGiantFirePremium;
            _heroAssetsReferences[(int)PoolManager.HeroType.GIANT_FIREGOLD].heroGachaSound = Sounds.AudioHeroGachaGiantFirePremium;

            _heroAssetsReferences[(int)PoolManager.HeroType.GIANT_ICE].heroFightSound = Sounds.AudioHeroFightGiantIce;
            _heroAssetsReferences[(int)PoolManager.HeroType.GIANT_ICE].heroGachaSound = Sounds.AudioHeroGachaGiantIce;

            _heroAssetsReferences[(int)PoolManager.HeroType.GIANT_ICEGOLD].heroFightSound = Sounds.AudioHeroFightGiantIcePremium;
            _heroAssetsReferences[(int)PoolManager.HeroType.GIANT_ICEGOLD].heroGachaSound = Sounds.AudioHeroGachaGiantIcePremium;

            _heroAssetsReferences[(int)PoolManager.HeroType.ODIN].heroFightSound = Sounds.AudioHeroFightOdin;
            _heroAssetsReferences[(int)PoolManager.HeroType.ODIN].heroGachaSound = Sounds.AudioHeroGachaOdin;

            _heroAssetsReferences[(int)PoolManager.HeroType.ODINGOLD].heroFightSound = Sounds.AudioHeroFightOdinPremium;
            _heroAssetsReferences[(int)PoolManager.HeroType.ODINGOLD].heroGachaSound = Sounds.AudioHeroGachaOdinPremium;

            _heroAssetsReferences[(int)PoolManager.HeroType.VALKYRIA].heroFightSound = Sounds.AudioHeroFightValkyria;
            _heroAssetsReferences[(int)PoolManager.HeroType.VALKYRIA].heroGachaSound = Sounds.AudioHeroGachaValkyria;

            _heroAssetsReferences[(int)PoolManager.HeroType.VALKYRIAGOLD].heroFightSound = Sounds.AudioHeroFightValkyriaPremium;
            _heroAssetsReferences[(int)PoolManager.HeroType.VALKYRIAGOLD].heroGachaSound = Sounds.AudioHeroGachaValkyriaPremium;
        }

        /// <summary>
        /// Serializable so Unity shows the array in the Inspector; the sound fields are hidden
        /// because InitSounds assigns them in code.
        /// </summary>
        [System.Serializable]
        private class HeroAssets
        {
            public PoolManager.HeroType hero;
            public Sprite heroCardSprite;
            public GameObject heroIdleAnimation;
            [HideInInspector]
            public TaldeNor.Audio.AudioController heroFightSound;
            [HideInInspector]
            public TaldeNor.Audio.AudioController heroGachaSound;
        }


        /// <summary>
        /// Values follow the same order as the six background color fields above.
        /// </summary>
        public enum BackgroundColor
        {
            NORMAL,
            COMMON,
            RARE,
            EPIC,
            ULTRA,
            LEGENDARY
        }
    }
}
