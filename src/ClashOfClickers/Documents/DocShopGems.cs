/*
 * Describes one serializable gem shop entry and its optional deals. Quantity is a CocInt
 * auto-property, so it holds default(CocInt) until set, and the gem deal keeps separate first-time
 * and repeat wait times.
 */
using System;

namespace ClashOfClickers.Documents
{
	[Serializable]
	public class DocShopGems
	{		
		public DocShopGems(){}
		public int Id{ get; set; }
		public CocInt Quantity{ get; set; }
		public bool DealGemEnabled{ get; set; }
		public int DealGemDurationTime{ get; set; }
		public int DealGemWaitTimeFirstTime{ get; set; }
		public int DealGemWaitTime{ get; set; }
        public float DealGemExtraGemsPercent { get; set; }
        public bool DealHeroEnabled{ get; set; }
        public int DealHeroIndexHero{ get; set; }
        public int DealHeroCopiesHero{ get; set; }
        public int DealHeroRarity{ get; set; }
    }
}
