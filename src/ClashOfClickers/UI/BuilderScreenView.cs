/*
 * Holds the builder screen's scene references and hands them to other code through properties:
 * building and crow spline paths, camera, water, ship, building sprites, villager spots, parallax
 * layers and the ship customizer. Awake caches the camera's Animation, hides the temple mask and
 * initialises every battle cloud, so those objects are ready before other code reads them. The
 * temple is drawn by a fixed set of renderers. SetTempleStage switches which of them are visible.
 * AnimateSetTempleStage wraps that switch in a flash-in, swap, flash-out sequence run as a
 * coroutine.
 */
using Facebook.Unity;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ClashOfClickers.UI
{
    public class BuilderScreenView : TaldeNor.UI.ScreenView
    {
        [SerializeField]
        private BezierSpline[] _pathsBuildingA;
        [SerializeField]
        private BezierSpline[] _pathsBuildingB;
        [SerializeField]
        private BezierSpline[] _pathsBuildingC;
        [SerializeField]
        private BezierSpline[] _pathsCrow;

        [SerializeField]
        private Transform _tapZone;

        [SerializeField]
        private Transform _totem;
        [SerializeField]
        private Transform _totemTransform;

        [SerializeField]
        private Camera _camera;
        [SerializeField]
        private Transform _water;
        [SerializeField]
        private Transform _ship;

        private Animation _camAnim;

        [SerializeField]
        private Transform[] _buildingSprites;
        [SerializeField]
        private SpriteRenderer[] _buildingSpritesRender;


        [SerializeField]
        private HorgrController _horgrController;

        [SerializeField]
        private Transform _builderVillagersPositions;
        /// <summary>
        /// Cache of world positions read from the children of _builderVillagersPositions; starts
        /// empty and is filled on first read of BuilderVillagerPositions.
        /// </summary>
        private List<Vector3> _builderVillagersTakenPositions = new List<Vector3>();

        [Header("Temple evolution")]
        [SerializeField]
        private SpriteRenderer[] _templeSpriteRenderer;
        [SerializeField]
        private GameObject _templeMask;

        private Coroutine _templeAnimationCoroutine;

        [Header("Parallax")]
        [SerializeField]
        private GyroscopeParallax[] _gyroscopeParallax;

        [Header("Clouds")]
        [SerializeField]
        private EnvironmentBattleCloud[] _environmentBattleClouds;

        [Header("Ship customizer")]
        [SerializeField]
        private ShipCustomizer _shipCustomizer;

        [Header("Merchandant animatioin")]
        [SerializeField]
        private Animation _merchandantAnim;

        public BuilderScreenView() { }

        public BezierSpline[] PathsBuildingA { get { return _pathsBuildingA; } set { _pathsBuildingA = value; } }
        public BezierSpline[] PathsBuildingB { get { return _pathsBuildingB; } set { _pathsBuildingB = value; } }
        public BezierSpline[] PathsBuildingC { get { return _pathsBuildingC; } set { _pathsBuildingC = value; } }
        public BezierSpline[] PathsCrow { get { return _pathsCrow; } }
        public Transform TapZone { get { return _tapZone; } set { _tapZone = value; } }
        public Transform Totem { get { return _totem; } set { _totem = value; } }
        public Transform TotemTransform { get { return _totemTransform; } set { _totemTransform = value; } }
        public Transform Ship { get { return _ship; } set { _ship = value; } }
        public Transform Water { get { return _water; } set { _water = value; } }
        public Camera Camera { get { return _camera; } }
        public Animation CamAnim { get { return _camAnim; } }
        public Transform[] BuildingSprites { get { return _buildingSprites; } }
        public SpriteRenderer[] BuildingSpritesRender { get { return _buildingSpritesRender; } }
        public HorgrController HorgrController { get { return _horgrController; } }
        public List<Vector3> BuilderVillagerPositions
        {
            get
            {
                // Positions are sampled once, when the list is empty, so later moves of the child
                // transforms are not reflected. If the container has no children the list stays
                // empty and is rescanned on every read.
                if (_builderVillagersTakenPositions == null || _builderVillagersTakenPositions.Count <= 0)
                {
                    for (int i = 0; i < _builderVillagersPositions.childCount; i++)
                    {
                        _builderVillagersTakenPositions.Add(_builderVillagersPositions.GetChild(i).transform.position);
                    }
                }
                return _builderVillagersTakenPositions;
            }
        }
        public GameObject TempleMask { get { return _templeMask; } }
        public GyroscopeParallax[] GyroscopeParallax { get { return _gyroscopeParallax; } }
        public ShipCustomizer ShipCustomizer { get { return _shipCustomizer; } }
        public Animation MerchandantAnim { get { return _merchandantAnim; } }

        private void Awake()
        {
            // CamAnim returns null until this runs.
            _camAnim = _camera.GetComponent<Animation>();
            _templeMask.SetActive(false);

            for (int i = 0; i < _environmentBattleClouds.Length; i++)
            {
                _environmentBattleClouds[i].Init();
            }
        }

        /// <summary>
        /// With noPrestigeDone true, renderer 0 is the base shown below stage 4, renderers 1 to 3
        /// each show for exactly stages 1 to 3, and renderer 4 shows from stage 4 up; e.g. stage 2
        /// shows renderers 0 and 2. With it false only renderer 4 is switched on and the others are
        /// left as they are.
        /// </summary>
        public void SetTempleStage(int stage, bool noPrestigeDone)
        {
            if (noPrestigeDone)
            {
                _templeSpriteRenderer[0].gameObject.SetActive(stage < 4);
                _templeSpriteRenderer[1].gameObject.SetActive(stage == 1);
                _templeSpriteRenderer[2].gameObject.SetActive(stage == 2);
                _templeSpriteRenderer[3].gameObject.SetActive(stage == 3);
                _templeSpriteRenderer[4].gameObject.SetActive(stage >= 4);
            }
            else
            {
                _templeSpriteRenderer[4].gameObject.SetActive(true);
            }

            // From stage 5, or with noPrestigeDone false, renderers 0 to 3 are destroyed and their
            // textures unloaded, leaving renderer 4 as the only temple sprite. Afterwards Unity
            // compares those array slots as null.
            if (stage >= 5 || !noPrestigeDone)
            {
                Resources.UnloadAsset(_templeSpriteRenderer[0].sprite.texture);
                Destroy(_templeSpriteRenderer[0]);
                Resources.UnloadAsset(_templeSpriteRenderer[1].sprite.texture);
                Destroy(_templeSpriteRenderer[1]);
                Resources.UnloadAsset(_templeSpriteRenderer[2].sprite.texture);
                Destroy(_templeSpriteRenderer[2]);
                Resources.UnloadAsset(_templeSpriteRenderer[3].sprite.texture);
                Destroy(_templeSpriteRenderer[3]);
                Resources.UnloadUnusedAssets();
            }
        }

        public bool IsLastTempleStageActive()
        {
            // Also reads false if any parent of renderer 4 is inactive, since activeInHierarchy is
            // used.
            return _templeSpriteRenderer[4].gameObject.activeInHierarchy;
        }

        public void AnimateSetTempleStage(int stage)
        {
            // Stops a running sequence first so two coroutines never write _FlashAmount at the
            // same time.
            if (_templeAnimationCoroutine != null)
            {
                StopCoroutine(_templeAnimationCoroutine);
            }

            _templeAnimationCoroutine = StartCoroutine(TempleAnimationCoroutine(stage));
            AudioManager.Instance.PlayAudio(Sounds.AudioTempleEvolution);
        }

        /// <summary>
        /// Timeline: wait 0.2 s, ramp _FlashAmount from 0 toward 1 over about 1 s, swap the stage,
        /// hold 0.4 s, ramp back toward 0 over about 1 s, then set 0. At timer 0.5 the first ramp
        /// writes 0.5 and the second writes 0.5.
        /// </summary>
        private IEnumerator TempleAnimationCoroutine(int stage)
        {
            yield return new WaitForSeconds(0.2f);

            float timer = 0;
            float duration = 1;

            while (timer < duration)
            {
                for (int i = 0; i < _templeSpriteRenderer.Length; i++)
                {
                    _templeSpriteRenderer[i].material.SetFloat("_FlashAmount", timer / duration);
                }

                timer += Time.deltaTime;

                yield return null;
            }

            // The stage swap happens at peak flash. For stage 5 or higher this destroys renderers
            // 0 to 3, which is why the loops below skip null entries.
            SetTempleStage(stage, true);

            yield return new WaitForSeconds(0.4f);

            timer = 0;
            duration = 1;

            while (timer < duration)
            {
                for (int i = 0; i < _templeSpriteRenderer.Length; i++)
                {
                    if (_templeSpriteRenderer[i] != null)
                    {
                        _templeSpriteRenderer[i].material.SetFloat("_FlashAmount", 1 - (timer / duration));
                    }
                }

                timer += Time.deltaTime;

                yield return null;
            }

            // The second loop exits with the last written value still above 0, so it is forced to
            // exactly 0 here.
            for (int i = 0; i < _templeSpriteRenderer.Length; i++)
            {
                if (_templeSpriteRenderer[i] != null)
                {
                    _templeSpriteRenderer[i].material.SetFloat("_FlashAmount", 0);
                }
            }
        }
    }
}
