/*
 * Scatter win whose amount adds the extra free spin count to the base win, so 100 plus 5 spins
 * reports 105.
 */
using UnityEngine;


namespace MelriRia
{
	public class ScatterWin : IWin
	{
		private WIN_TYPE winType;
		private long winAmount;
		private int _freeSpinsAdditionalAmount;
		private int _decreaseFreeSpins;

		public ScatterWin(long winAmount)
		{
			winType = WIN_TYPE.SCATTER;
			this.winAmount = winAmount;
		}

	    public int AdditionalFreeSpins
	    {
	        get
	        {
	            // Reading clamps a negative count to 0 and keeps the clamped value.
	            if (_freeSpinsAdditionalAmount < 0)
	            {
	                _freeSpinsAdditionalAmount = 0;
	            }

	            return _freeSpinsAdditionalAmount;
	        }
	        set { _freeSpinsAdditionalAmount = value; }
	    }

	    public int DecreaseFreeSpins
	    {
            // Only stored here; nothing in this class reads it.
            get { return _decreaseFreeSpins; }
	        set { _decreaseFreeSpins = value; }
	    }

	    public WIN_TYPE getWinType()
	    {
	        return winType;
	    }

	    public long getWinAmount()
	    {
	        return winAmount + _freeSpinsAdditionalAmount;
	    }
	}
}
