/*
 * Data record describing the enemy army for one stage. It holds the enemy level and count, three
 * float ratios, a CocInt reward, and two integer options for enemy hero and powerup use. Every
 * property passes its value through unchanged.
 */
using UnityEngine;

namespace ClashOfClickers.Documents
{
    public class DocEnemyArmy
    {
        private int _stage;
        private int _loseStage;
        private int _enemyLevel;
        private int _enemyAmount;
        private float _ratioA;
        private float _ratioB;
        private float _ratioC;
        /// <summary>
        /// Starts from the int 0 converted to CocInt, so reading Reward before it is set gives that
        /// zero value.
        /// </summary>
        private CocInt _reward = 0;
        private int _iAEnemeyUseHeroOption;
        private int _iAEnemeyUsePowerupOption;

        public int Stage
        {
            get { return _stage; }
            set { _stage = value; }
        }
        public int EnemyLevel
        {
            get { return _enemyLevel; }
            set { _enemyLevel = value; }
        }
        public int EnemyAmount
        {
            get { return _enemyAmount; }
            set { _enemyAmount = value; }
        }
        #region Ratios
        /// <summary>
        /// The three ratios are stored as given; nothing here requires them to sum to a total or to
        /// lie in a range.
        /// </summary>
        public float Ratio_A
        {
            get { return _ratioA; }
            set { _ratioA = value; }
        }
        public float Ratio_B
        {
            get { return _ratioB; }
            set { _ratioB = value; }
        }
        public float Ratio_C
        {
            get { return _ratioC; }
            set { _ratioC = value; }
        }
        #endregion
        #region Reward
        public CocInt Reward
        {
            get { return _reward; }
            set { _reward = value; }
        }
        #endregion
        public int IAEnemeyUseHeroOption
        {
            get { return _iAEnemeyUseHeroOption; }
            set { _iAEnemeyUseHeroOption = value; }
        }
        public int IAEnemeyUsePowerupOption
        {
            get { return _iAEnemeyUsePowerupOption; }
            set { _iAEnemeyUsePowerupOption = value; }
        }
    }
}
