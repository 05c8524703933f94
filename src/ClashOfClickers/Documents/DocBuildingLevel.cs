/*
 * Data record for one building level, holding the level number and a CocInt production value that
 * starts at 0.
 */
namespace ClashOfClickers.Documents
{
    public class DocBuildingLevel
    {
        private int _level;
        private CocInt _prodResource1 = 0;
        private CocInt _strength = 0;

        public int Level
        {
            get { return _level; }
            set { _level = value; }
        }
        public CocInt ProdResource1
        {
            get { return _prodResource1; }
            set { _prodResource1 = value; }
        }
    }
}
