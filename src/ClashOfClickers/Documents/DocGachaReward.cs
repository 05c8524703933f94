/*
 * Data record for one gacha reward. It holds the gacha it belongs to, a reward id, type and
 * subtype, rarity, count and weight. GetCopy returns an independent duplicate.
 */
namespace ClashOfClickers.Documents
{
    public class DocGachaReward
    {
        private int _gachaId;
        private int _rewardId;
        private int _type;
        private int _subType;
        private int _rarity;
        private int _count;
        private int _weight;

        public DocGachaReward()
        {
        }

        public int GachaId
        {
            get { return _gachaId; }
            set { _gachaId = value; }
        }
        public int RewardId
        {
            get { return _rewardId; }
            set { _rewardId = value; }
        }
        public int Type
        {
            get { return _type; }
            set { _type = value; }
        }
        public int SubType
        {
            get { return _subType; }
            set { _subType = value; }
        }
        public int Rarity
        {
            get { return _rarity; }
            set { _rarity = value; }
        }
        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }
        public int Weight
        {
            get { return _weight; }
            set { _weight = value; }
        }

        /// <summary>
        /// Builds a new object whose initializer writes the private fields directly, which is
        /// allowed inside the same class. Every field is an int, so the copy shares no state, and
        /// changing it leaves the source untouched.
        /// </summary>
        public DocGachaReward GetCopy()
        {
            return new DocGachaReward
            {
                _gachaId = _gachaId,
                _rewardId = _rewardId,
                _type = _type,
                _subType = _subType,
                _rarity = _rarity,
                _count = _count,
                _weight = _weight
            };
        }
    }
}
