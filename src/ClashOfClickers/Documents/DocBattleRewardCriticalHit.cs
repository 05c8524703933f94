namespace ClashOfClickers.Documents
{
    /// <summary>
    /// Critical-hit reward settings. Field defaults apply until a setter overwrites them. Setters
    /// store any int, including negatives, without a range check.
    /// </summary>
    public class DocBattleRewardCriticalHit
    {
        // Probabilidad del crit rate
        private int _battleRewardCritProbability = 5;
        // Probabilidad de dar moneda dura
        private int _hardCurrencyProbability = 20;
        // Probabilidad de dar la mitad del beneficio o duplicarlo
        private int _doubleRewardProbability = 20;
        // Probabilidad de dar un item del inventario
        private int _inventoryItemProbability = 20;

        // Probabilidad de dar un objeto de curación
        private int _appleProbability = 50;
        /// Probabilidad de pocion pequeña
        private int _lifePotionSProbability = 20;
        /// Probabilidad de pocion mediana
        private int _lifePotionMProbability = 15;

        // Cantidad de recompensa
        private int _appleAmount = 1;
        /// Cantidad de pocion pequeña
        private int _lifePotionSAmount = 1;
        /// Cantidad de pocion mediana
        private int _lifePotionMAmount = 1;
        /// Cantidad de moneda dura
        private int _hardCurrencyAmount = 1;
        /// Cantidad de item de inventario
        private int _inventoryItemAmount = 1;

        // Probabilidades
        public int BattleRewardCritProbability
        {
            // This crit chance is its own value. The reward-kind chances below are stored
            // separately, and nothing here scales them by it.
            get { return _battleRewardCritProbability; }
            set { _battleRewardCritProbability = value; }
        }
        /// <summary>
        /// With the defaults, hard currency, double reward and inventory item add up to 60. Nothing
        /// here makes them sum to any total.
        /// </summary>
        public int HardCurrencyProbability
        {
            get { return _hardCurrencyProbability; }
            set { _hardCurrencyProbability = value; }
        }
        public int DoubleRewardProbability
        {
            get { return _doubleRewardProbability; }
            set { _doubleRewardProbability = value; }
        }
        public int InventoryItemProbability
        {
            get { return _inventoryItemProbability; }
            set { _inventoryItemProbability = value; }
        }
        /// <summary>
        /// With the defaults, apple, small potion and medium potion add up to 85. Nothing here
        /// makes this group sum to any total either.
        /// </summary>
        public int AppleProbability
        {
            get { return _appleProbability; }
            set { _appleProbability = value; }
        }
        /// Probabilidad de pocion pequeña
        public int LifePotionSProbability
        {
            get { return _lifePotionSProbability; }
            set { _lifePotionSProbability = value; }
        }
        /// Probabilidad de pocion mediana
        public int LifePotionMProbability
        {
            get { return _lifePotionMProbability; }
            set { _lifePotionMProbability = value; }
        }

        // Cantidades de recompensa
        public int AppleAmount
        {
            // Every amount defaults to 1 and is stored unchecked, so 0 or a negative count is kept
            // as set.
            get { return _appleAmount; }
            set { _appleAmount = value; }
        }
        /// Cantidad de pocion pequeña
        public int LifePotionSAmount
        {
            get { return _lifePotionSAmount; }
            set { _lifePotionSAmount = value; }
        }
        /// Cantidad de pocion mediana
        public int LifePotionMAmount
        {
            get { return _lifePotionMAmount; }
            set { _lifePotionMAmount = value; }
        }
        /// Cantidad de moneda dura
        public int HardCurrencyAmount
        {
            get { return _hardCurrencyAmount; }
            set { _hardCurrencyAmount = value; }
        }
        /// Cantidad de item de inventario
        public int InventoryItemAmount
        {
            get { return _inventoryItemAmount; }
            set { _inventoryItemAmount = value; }
        }
    }
}
