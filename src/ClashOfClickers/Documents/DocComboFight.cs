/*
 * Serializable combo data for the battlefield, edited through Unity's inspector. It holds an array
 * of ComboFight entries, and each entry extends DocCombo.Combo with an ally count and an enemy
 * count per spawn plus a bar colour. The two lookup methods index that array directly by combo
 * level.
 */
using System;
using UnityEngine;

namespace ClashOfClickers.Documents
{
    /// <summary>
    /// Documento para el combo que esta en el campo de batalla
    /// </summary>
    [Serializable]
    public class DocComboFight : DocCombo
    {
		[SerializeField]
		private ComboFight[] _combos;

        [Serializable]
        public class ComboFight : DocCombo.Combo
        {
            [Header("Reward del combo")]
            [SerializeField]
            private int _alliesPerSpawn = 10;
            [SerializeField]
            private int _enemiesPerSpawn = 10;
            [Header("Color del combo")]
            [SerializeField]
            private Color _colorBar = Color.green;

            public int AlliesPerSpawn
            {
                get { return _alliesPerSpawn; }
                set { _alliesPerSpawn = value; }
            }
            public int EnemiesPerSpawn
            {
                get { return _enemiesPerSpawn; }
                set { _enemiesPerSpawn = value; }
            }
            public Color ColorBar
            {
                get { return _colorBar; }
                set { _colorBar = value; }
            }
        }
        public DocComboFight ()
        {
        }

        public ComboFight[] Combos
        {
            get { return _combos; }
            set { _combos = value; }
        }

        /// <summary>
        /// comboLv indexes the array directly, so level 0 is the first entry. A level outside 0 to
        /// Combos.Length - 1, or an unset array, throws.
        /// </summary>
        public int AlliesPerSpawn(int comboLv)
        {
            return _combos[comboLv].AlliesPerSpawn;
        }
        public int EnemiesPerSpawn(int comboLv)
        {
            return _combos[comboLv].EnemiesPerSpawn;
        }
    }
}
