using System;

namespace ClashOfClickers.Documents {
    [Serializable]
    public enum Languages {
        /// <summary>
        /// English is 0 and Spanish is 1, so reordering changes their stored numeric values.
        /// </summary>
        English,
        Spanish
    }
}
