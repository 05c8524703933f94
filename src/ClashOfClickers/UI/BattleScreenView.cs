/*
 * Holds inspector-assigned references for the battle scene and exposes them read-only: the camera,
 * terrain setup, ship customizer and three pairs of goal markers. The controller interpolates
 * between the world positions of each marker pair to place units. Init initializes every
 * environment cloud and is called at the start of each activation.
 */
using TaldeNor.UI;
using UnityEngine;
using ClashOfClickers.Documents;

namespace ClashOfClickers.UI
{
    public class BattleScreenView : ScreenView
    {
        #region Inspector
        [SerializeField]
        private Camera _camera;
        [SerializeField]
        private Animation _shipAnimation;
        [SerializeField]
        private BattleEnvironmentSetup _terrainSetup;
        [SerializeField]
        private GameObject[] _gloalAlly;
        [SerializeField]
        private GameObject[] _gloalEnemy;
        [SerializeField]
        private GameObject[] _gloalMid;
        [SerializeField]
        private EnvironmentBattleCloud[] _environmentBattleCloud;

        [Header("Ship customizer")]
        [SerializeField]
        private ShipCustomizer _shipCustomizer;
        #endregion
        

        #region Getters

        public Camera Camera
        {
            get { return _camera; }
        }

        public BattleEnvironmentSetup TerrainSetup
        {
            get { return _terrainSetup; }
        }

        public Vector3 GoalAllyI
        {
            // Reads the marker's world position on every call, so moving a marker changes later
            // results.
            get { return _gloalAlly[0].transform.position; }
        }

        public Vector3 GoalAllyD
        {
            get { return _gloalAlly[1].transform.position; }
        }

        public Vector3 GoalEnemyI
        {
            get { return _gloalEnemy[0].transform.position; }
        }

        public Vector3 GoalEnemyD
        {
            get { return _gloalEnemy[1].transform.position; }
        }

        public Vector3 GoalMidI
        {
            get { return _gloalMid[0].transform.position; }
        }

        public Vector3 GoalMidD
        {
            get { return _gloalMid[1].transform.position; }
        }

        public ShipCustomizer ShipCustomizer
        {
            get
            {
                return _shipCustomizer;
            }

        }
        #endregion

        #region methods

        public void Init()
        {
            // Initializes every cloud in order; an empty array does nothing.
            for (int i = 0; i < _environmentBattleCloud.Length; i++)
            {
                _environmentBattleCloud[i].Init();
            }

        }

        public void StartIntroAnimation()
        {
        }

        #endregion

    }
}
