/*
 * Computes a mystery box prize as bet times a randomly picked multiplier times the caller's
 * multiplier, raised to at least 30000.
 */
using UnityEngine;
using System;

public class MysteryBoxResult{
	private long winAmount;
	long minimumPayout = 30000;
	/// <summary>
	/// 10 appears twice, so half of all draws pick it.
	/// </summary>
	int[] multipliers = { 10, 10, 15, 20 };

	public MysteryBoxResult(int bet, int multiplier){
		int randomMultiplierIndex = UnityEngine.Random.Range(0, multipliers.Length);
		winAmount = (long)bet * multipliers[randomMultiplierIndex] * multiplier;
		if(winAmount < minimumPayout){
			winAmount = minimumPayout;
		}
	}

	public long Result{
		get{
			return winAmount;
		}
		set{
			winAmount = value;
		}
	}

}
