/*
 * Data record for one gacha entry. It holds an id, an AnalName string, an icon index, a currency,
 * and a CocInt price with a list of price factors. It also holds a cooldown in minutes, a Multiple
 * count with its own price, nested reward lists, and three Loc integers. Each property only stores
 * and returns its field.
 */
using System.Collections.Generic;

namespace ClashOfClickers.Documents
{
    public class DocGacha
    {
        private int _gachaId;
        /// <summary>
        /// Starts as an empty string, so AnalName is not null before it is set.
        /// </summary>
        private string _analName = string.Empty;
        private int _iconIndex;
        private int _currency;
        private CocInt _price = 0;
        /// <summary>
        /// PriceFactors and MultipleRewards start null and are only filled by their setters, so
        /// readers must handle null until assignment.
        /// </summary>
        private List<float> _priceFactors;
        private int _minutesCooldown;
        private int _multiple;
        /// <summary>
        /// Like _price, this starts from the int 0 converted to CocInt.
        /// </summary>
        private CocInt _multiplePrice = 0;
        /// <summary>
        /// Nested integer lists; this class places no rule on how many inner lists there are or how
        /// long they are.
        /// </summary>
        private List<List<int>> _multipleRewards;
        private int _locName;
        private int _locDescription;
        private int _locBonus;

        public int GachaId
        {
            get { return _gachaId; }
            set { _gachaId = value; }
        }
        public string AnalName
        {
            get { return _analName; }
            set { _analName = value; }
        }
        public int IconIndex
        {
            get { return _iconIndex; }
            set { _iconIndex = value; }
        }
        public int Currency
        {
            get { return _currency; }
            set { _currency = value; }
        }
        public CocInt Price
        {
            get { return _price; }
            set { _price = value; }
        }
        public List<float> PriceFactors
        {
            get { return _priceFactors; }
            set { _priceFactors = value; }
        }
        public int MinutesCooldown
        {
            get { return _minutesCooldown; }
            set { _minutesCooldown = value; }
        }
        public int Multiple
        {
            get { return _multiple; }
            set { _multiple = value; }
        }
        public List<List<int>> MultipleRewards
        {
            get { return _multipleRewards; }
            set { _multipleRewards = value; }
        }
        public int LocName
        {
            get { return _locName; }
            set { _locName = value; }
        }
        public int LocDescription
        {
            get { return _locDescription; }
            set { _locDescription = value; }
        }
        public int LocBonus
        {
            get { return _locBonus; }
            set { _locBonus = value; }
        }
    }
}
