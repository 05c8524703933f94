/*
 * Holds one row of upgrade-resource data as plain get/set properties over private fields, with no
 * logic or checks. Each CocInt field starts at a cast zero, the two cost multipliers at 0f and the
 * name at an empty string, so a row left unfilled reads as zeros and an empty name rather than
 * nulls.
 */
namespace ClashOfClickers.Documents
{
    public class DocUpgradeResources
    {
        private int _index;
		private string _name = string.Empty;
        private CocInt _baseRatioC1 = (CocInt)0;
        private CocInt _multFactorC1 = (CocInt)0;
		private CocInt _startingCostC1 = (CocInt)0;
        /// <summary>
        /// Starting costs are CocInt but their multipliers are float; the C2 group has only a
        /// starting cost and a multiplier, with no base or factor pair like C1.
        /// </summary>
        private float _multCostFactorC1 = 0;
        private CocInt _startingCostC2 = (CocInt)0;
        private float _multCostFactorC2 = 0;

        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}
        public CocInt BaseC1
		{
			get
			{
				return _baseRatioC1;
			}
			set
			{
				_baseRatioC1 = value;
			}
		}
		public CocInt MultFactorC1
		{
			get
			{
				return _multFactorC1;
			}
			set
			{
				_multFactorC1 = value;
			}
		}
		public CocInt StartingCostC1
		{
			get
			{
				return _startingCostC1;
			}
			set
			{
				_startingCostC1 = value;
			}
		}
        public float MultCostFactorC1
		{
			get
			{
				return _multCostFactorC1;
			}
			set
			{
                _multCostFactorC1 = value;
			}
		}
        public CocInt StartingCostC2
		{
			get
			{
				return _startingCostC2;
			}
			set
			{
				_startingCostC2 = value;
			}
		}
        public float MultCostFactorC2
		{
			get
			{
				return _multCostFactorC2;
			}
			set
			{
                _multCostFactorC2 = value;
			}
		}
    }
}
