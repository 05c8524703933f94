/*
 * Carries a finished battle's outcome to event handlers: whether it was won and how many allied
 * units survived.
 */
using System;

namespace ClashOfClickers.Event
{
	public class BattleEndResultEventArgs : EventArgs
	{

		public bool BattleWin
	    {
	        get; set;
	    }

		public int AllyAliveUnits
	    {
	        get; set;
	    }

		public BattleEndResultEventArgs( bool battleWin, int allyAliveUnits )
		{
			BattleWin = battleWin;
			AllyAliveUnits = allyAliveUnits;
		}
	}
}
