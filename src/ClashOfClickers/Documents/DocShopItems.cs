/*
 * Describes one serializable shop item with a normal quantity and price plus an optional deal
 * quantity and price. Quantity is a plain int, while both prices are CocInt.
 */
using System;

namespace ClashOfClickers.Documents
{
	[Serializable]
	public class DocShopItems
	{		
		public DocShopItems(){}
		public int Id{ get; set; }
		public int Quantity { get; set; }
		public CocInt Price{ get; set; }
		public string Name{ get; set; }
		public bool DealEnabled{ get; set; }
		public int DealDurationTime{ get; set; }
		public int DealWaitTime{ get; set; }
		public int DealWaitTimeFirstTime{ get; set; }
		public CocInt DealPrice{ get; set; }
		public int DealQuantity{ get; set; }
	}
}
