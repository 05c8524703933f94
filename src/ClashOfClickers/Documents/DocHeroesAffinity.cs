/*
 * Links a hero to another hero id through a modifier id, a power-up name and a float array of
 * values.
 */
namespace ClashOfClickers.Documents
{
	public class DocHeroesAffinity
	{
        public DocHeroesAffinity(){}

        public int HeroId{ get; set; }
        public int AffinityWith{ get; set; }
        public int ModifierId{ get; set; }
        public string PowerUpName{ get; set; }
        public float[] Values{ get; set; }
    }
}
