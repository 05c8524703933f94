/*
 * Lists the items and amounts needed to upgrade one skill of one hero at a given rarity, kept as
 * two arrays with no length check.
 */
namespace ClashOfClickers.Documents
{
	public class DocSkillsUpgradeRequisites 
	{
        public DocSkillsUpgradeRequisites(){}

        public int HeroId{ get; set; }
        public int HeroRarity{ get; set; }
        public int Skill{ get; set; }
        public string[] CollectableItems{ get; set; }
        public int[] Amounts{ get; set; }

    }
}
