/*
 * Holds one tier level's health, damage, revive time and add-life time under its level number.
 */
namespace ClashOfClickers.Documents
{
    public class DocTierLevel
    {
        public DocTierLevel(){}

        public int Level{ get; set; }
        public float Health{ get; set; }
        public float Damage{ get; set; }
        public float TimeRevive{ get; set; }
        public float TimeAddLife{ get; set; }
    }
}
