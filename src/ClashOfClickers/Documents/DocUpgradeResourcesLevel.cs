/*
 * Holds one level's upgrade-resource values as plain properties: index, level, name, two costs and
 * a resource ratio, all settable without checks. Defaults are zeros and an empty name, so a row
 * left unfilled never yields null.
 */
namespace ClashOfClickers.Documents
{
    public class DocUpgradeResourcesLevel
    {
        private int _index;
		private int _level;
		private string _name = string.Empty;
        private CocInt _cost1 = (CocInt)0;
        private CocInt _cost2 = (CocInt)0;
       	private CocInt _initialResource = (CocInt)0;
        private CocInt _resourceRatio = (CocInt)0;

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
		public CocInt Cost1
		{
			get
			{
				return _cost1;
			}
			set
			{
				_cost1 = value;
			}
		}
		public CocInt Cost2
		{
			get
			{
				return _cost2;
			}
			set
			{
				_cost2 = value;
			}
		}
        public CocInt ResourceRatio
		{
			get
			{
				return _resourceRatio;
			}
			set
			{
				_resourceRatio = value;
			}
		}
		/// <summary>
		/// Level is a separate int from Index, and nothing here ties the two together.
		/// </summary>
		public int Level
		{
			get
			{
				return _level;
			}
			set
			{
				_level = value;
			}
		}
    }
}
