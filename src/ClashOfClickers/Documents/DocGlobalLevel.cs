/*
 * Serializable pair of a level number and its accumulated experience points.
 */
using System;

namespace ClashOfClickers.Documents
{
    [Serializable]
    public class DocGlobalLevel
    {
        #region Properties

        public int Level { get; set; }
        public int AccumulatedExperiencePoints { get; set; }

        #endregion
    }
}
