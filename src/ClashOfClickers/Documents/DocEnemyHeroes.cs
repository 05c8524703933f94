/*
 * Data record for the enemies of one stage: a level plus integer hero and rank arrays. Heroes
 * starts as an empty array, while Ranks stays null until it is set.
 */
namespace ClashOfClickers.Documents
{
	public class DocEnemyHeroes
	{
		private int _stage;
		private int _level;

		private int[] _ranks;
		private int[] _heroes = new int[0];

		public int Stage
		{
			get { return _stage; }
			set { _stage = value; }
		}
		public int[] Heroes
		{
			get { return _heroes; }
			set { _heroes = value; }
		}
		public int Level
		{
			get { return _level; }
			set { _level = value; }
		}
		public int[] Ranks
		{
			get { return _ranks; }
			set { _ranks = value; }
		}
	}
}
