/*
 * Describes one hero as a serializable record of settable properties. Skills are stored as three
 * numbered pairs of an int value and an int type, next to premium, tier and weight values.
 */
using System;

namespace ClashOfClickers.Documents
{
	[Serializable]
	public class DocHero 
	{
		public DocHero(){}
        public int Id{ get; set; }
        public string Name{ get; set; }
        public int Arquetype{ get; set; }
        public int Skill1{ get; set; }
        public int Skill1Type{ get; set; }
        public int Skill2{ get; set; }
        public int Skill2Type{ get; set; }
        public int Skill3{ get; set; }
        public int Skill3Type{ get; set; }
        public bool IsPremium{ get; set; }
        public int Tier{ get; set; }
        public int Weight{ get; set; }
	}
}
