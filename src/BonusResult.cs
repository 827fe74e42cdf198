/*
 * Holds a bonus outcome: the amount won, its score and a multiplier.
 */
using UnityEngine;

public class BonusResult {

	public long bonusWin;
	public int bonusScore;
	public int bonusMultiplier;
		
}
