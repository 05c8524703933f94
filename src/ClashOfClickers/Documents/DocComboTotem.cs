using System;
using UnityEngine;

namespace ClashOfClickers.Documents
{
    /// <summary>
    /// Documento para el combo del totem
    /// </summary>
    [Serializable]
    public class DocComboTotem : DocCombo
    {
        [SerializeField]
        private ComboTotem[] _combos;

        [Serializable]
        public class ComboTotem : DocCombo.Combo
        {
            /// <summary>
            /// Multiplies the orbs produced while the combo is at this level.
            /// </summary>
            [SerializeField]
            private float _resource1Multiplier = 1f;

            public float Resource1Multiplier
            {
                get { return _resource1Multiplier; }
                set { _resource1Multiplier = value; }
            }
        }

        public ComboTotem[] Combos
        {
            get { return _combos; }
            set { _combos = value; }
        }

        /// <summary>
        /// comboLv is a zero-based index into Combos.
        /// </summary>
        public float Resource1Multiplier(int comboLv)
        {
            return _combos[comboLv].Resource1Multiplier;
        }
    }
}
