/*
 * Describes one ship level: its level number, strength cap, evolve value and required resource.
 * The required resource starts as a CocInt converted from 0, while the int fields default to 0.
 */
namespace ClashOfClickers.Documents
{
    public class DocShipLevel
	{
		private int       _level;
		private int       _strengthCap;
		private int       _evolve;
		private CocInt    _reqResource = 0;

        public DocShipLevel() {}
		public int      Level        
		{
			get{ return _level;}
			set{ _level = value;}
		}
		public int      StrengthCap 
		{	
			get{ return _strengthCap;}
			set{ _strengthCap = value;}
		}
		public int      Evolve      
		{	
			get{ return _evolve;}
			set{ _evolve = value;}
		}
        public CocInt   ReqResource 
        {	
			get{ return _reqResource;}
			set{ _reqResource = value;}
		}
	}
}
