/*
 * Win result of type MYSTERY_BOX whose amount is fixed at construction and returned unchanged.
 */
using UnityEngine;


namespace MelriRia
{
	public class MysteryBoxWin : IWin
	{
		private long _winAmount;
		
		public MysteryBoxWin (long winAmount)
		{
		    _winAmount = winAmount;
		}

	    public WIN_TYPE getWinType()
	    {
	        return WIN_TYPE.MYSTERY_BOX;
	    }

	    public long getWinAmount()
	    {
	        return _winAmount;
	    }
	}
}
