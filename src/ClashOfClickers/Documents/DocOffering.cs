/*
 * Holds one offer's settings as nine fields behind get/set properties, created through a
 * parameterless constructor. Each base value has a 2x counterpart: Probability and Probability2x,
 * Val and Val2x, Time and Time2x. Enable2x is an int rather than a bool, so callers decide which
 * values count as enabled. Unset fields stay 0 or null.
 */
namespace ClashOfClickers.Documents
{
	public class DocOffering
	{	
		private int _offerKind;
		private float _probability;
		private int _enable2x;
		private float _probability2x;
		private float _val;
		private float _time;
		private float _val2x;
		private float _time2x;
		private string _description;

		public DocOffering(){}
		public int OfferKind     
		{
			get{ return _offerKind;}
			set{ _offerKind = value;}
		}
		public float Probability 
		{
			get{ return _probability;}
			set{ _probability = value;}
		}
		public int Enable2x      
		{
			get{ return _enable2x;}
			set{ _enable2x = value;}
		}
		public float Probability2x 
		{	
			get{ return _probability2x;}
			set{ _probability2x = value;}
		}
		public float Val           
		{
			get{ return _val;}
			set{ _val = value;}
		}
		public float Time          
		{	
			get{ return _time;}
			set{ _time = value;}
		}
		public float Val2x         
		{	
			get{ return _val2x;}
			set{ _val2x = value;}
		}
		public float Time2x        
		{	
			get{ return _time2x;}
			set{ _time2x = value;}
		}
		public string Description
		{	
			get{ return _description;}
			set{ _description = value;}
		}
	}
}
