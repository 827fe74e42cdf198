/*
 * Decides whether a spin awards a sack prize and how large it is. The constructor fixes which sack
 * kinds are enabled. GenerateSackWin tries the big sack first, then the regular one, each only
 * once enough spins have passed since the last sack, and returns a SackWin holding the amount and
 * the type.
 */
using System;
using UnityEngine;

public class FlyingSackGenerator 
{
	private bool hasBigSack = false;
	private bool hasFlyingSack = false;
	
	public FlyingSackGenerator (bool hasFlyingSack, bool hasBigSack)
	{
		this.hasBigSack = hasBigSack;
		this.hasFlyingSack = hasFlyingSack;
	}
	
	
	public SackWin GenerateSackWin (FlyingSackData odds, int numberOfSpinsFromLastSack)
	{
		int winAmount = 0;
		
		if (hasBigSack)
		{
			if (numberOfSpinsFromLastSack >= odds.diamond_minIntervalBetweenSacks)
			{
				// Integer Range excludes its upper bound, so prob runs from 0 to
				// diamond_probability and a hit has chance 1/(diamond_probability+1); a value of
				// 49 gives 1 in 50.
				int prob = UnityEngine.Random.Range(0, odds.diamond_probability + 1);
				
				if (prob == 0)
				{
					winAmount = UnityEngine.Random.Range(odds.diamond_minWinAmount, odds.diamond_maxWinAmount + 1);
					return new SackWin(winAmount, SackWinType.BIG);
				}
			}
		}
		
		// Reached when the big sack is disabled, not yet due, or missed on this roll.
		if (hasFlyingSack)
		{
			if (numberOfSpinsFromLastSack >= odds.minIntervalBetweenSacks)
			{
				int prob = UnityEngine.Random.Range(0, odds.probability + 1);
				
				if (prob == 0)
				{
					winAmount = UnityEngine.Random.Range(odds.minWinAmount, odds.maxWinAmount + 1);
					return new SackWin(winAmount, SackWinType.SMALL);
				}
			}
		}
		
		// NONE always carries an amount of 0.
		return new SackWin(winAmount, SackWinType.NONE);
	}
	
	public class SackWin
	{
		private SackWinType _SackType;
		
		private int _WinAmount;
		public int winAmount
		{
			get
			{
				return _WinAmount;
			}
			private set 
			{
				_WinAmount = value;
			}
		}
		
		public SackWinType sackType
		{
			get
			{
				return _SackType;
			}
			private set
			{
				_SackType = value;
			}
		}
		
		public SackWin(int winAmount, SackWinType sackType)
		{
			this.winAmount = winAmount;
			this.sackType = sackType;
		}
	}
}
