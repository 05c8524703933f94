/*
 * Data record listing the integer powerups for one stage. Powerups starts as an empty array, not
 * null.
 */
namespace ClashOfClickers.Documents
{
	public class DocEnemyPowerups
	{
		private int _stage;
		private int[] _powerups = new int[0];

		public int Stage
		{
			get { return _stage; }
			set { _stage = value; }
		}
		public int[] Powerups
		{
			get { return _powerups; }
			set { _powerups = value; }
		}
	}
}
