/*
 * Splits a bonus win into a random number of entries, each a multiple of lowestDenominator, that
 * sum to the win. It works in units of the denominator. It picks a strip length by mode, either
 * fixed, at least a set minimum, or random from 1, and gives each slot a random weight. Each slot
 * receives its share of the units, and the last slot takes any leftover. Entries are inserted at
 * random positions. If forcing empty shares to one unit overshot the total, units are then taken
 * back from larger entries.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia {
	//--------------------------------------------------------------------------------------------------------------------
	// LimitedLengthBonusResultGenerator
	public class LimitedLengthBonusResultsGenerator : IBonusResultsGenerator {

		//--------------------------------------------------------------------------------------------------------------------
		private bool mIsFixedLengthStripRequest;
		private bool mIsMinLengthStripRequest;
		private int minimumLengthStrip;

		//--------------------------------------------------------------------------------------------------------------------
		public bool isFixedLengthStripRequest { private get { return mIsFixedLengthStripRequest; } set { mIsFixedLengthStripRequest = value; } }
		public bool isMinLengthStripRequest { private get { return mIsMinLengthStripRequest; } set { mIsMinLengthStripRequest = value; } }  
		public int MinimumLengthStrip { private get { return minimumLengthStrip; } set { minimumLengthStrip = value; } }

		//--------------------------------------------------------------------------------------------------------------------
		public LimitedLengthBonusResultsGenerator ()
		{
			isFixedLengthStripRequest = false;
			isMinLengthStripRequest = false;
		}

		//--------------------------------------------------------------------------------------------------------------------
		public List<BonusResultEntry> GenerateBonusResults (int bonusWin, int maxStripLength, int lowestDenominator)
		{
			// A win that is not a multiple is only logged, and integer division below drops the
			// remainder.
			if (bonusWin % lowestDenominator != 0) {
				LogManager.sharedManager.LogError (string.Format ("BonusWin: {0} should be divisible by the lowest Denominator: {1}!", bonusWin, lowestDenominator));
			}
			List<BonusResultEntry> returnResult = new List<BonusResultEntry> ();
			List<int> splittedPiecesOfCoins = new List<int> ();
			System.Random rand = new System.Random ();
			
			int actualStripLength = 0;
			int totalAmountOfResults = bonusWin / lowestDenominator;
			// Capping at the unit count lets every entry get at least one unit.
			maxStripLength = Mathf.Min (maxStripLength, totalAmountOfResults);
			// The capped value is written back to the property, so it stays lowered for later
			// calls on this instance.
			MinimumLengthStrip = Mathf.Min(MinimumLengthStrip, maxStripLength);
			if (isFixedLengthStripRequest) {
				actualStripLength = maxStripLength;
			} else if (isMinLengthStripRequest) {
				// System.Random.Next excludes its upper bound, hence +1, giving MinimumLengthStrip
				// to maxStripLength.
				actualStripLength = rand.Next(MinimumLengthStrip, maxStripLength + 1);
			} else {
				// Yields 1 to maxStripLength. If the win is smaller than one unit, maxStripLength
				// is 0 and the modulo throws DivideByZeroException.
				actualStripLength = ((rand.Next () % maxStripLength) + 1);
			}
			
			//Send val between 1 and the total amount of coins
			int totalFragments = 0;
			
			for (int i = 0; i < actualStripLength; i++) {
				// Each weight is 1 to totalAmountOfResults. Only the weights' proportions matter
				// below.
				int generatedFragmentForTheStrip = ((rand.Next () % (totalAmountOfResults)) + 1);
				splittedPiecesOfCoins.Add (generatedFragmentForTheStrip);
				totalFragments += generatedFragmentForTheStrip;
			}
			
			int returnMultiplyerCoinsToHit = totalAmountOfResults;
			int realBonusWinTemp = 0;					// Calcula la suma de todos los premios
			for (int i = 0; i < actualStripLength; i++) {
				
				float percentagePerc = (float)(float)splittedPiecesOfCoins [i] / totalFragments;
				
				// Example: 20 units and weights 3, 5, 9 (sum 17) give 3 and 5 for the first two
				// slots. The last slot's floor share of 10 is then topped up with the 2 left over,
				// to 12.
				int fragmentPart = ((int)(totalAmountOfResults * percentagePerc));
				
				// A small weight can floor to 0, and it is raised to 1 so every entry is worth at
				// least one unit. This can push the total above the unit count.
				if (fragmentPart == 0) {
					fragmentPart = 1;
				}
				
				returnMultiplyerCoinsToHit -= fragmentPart;
				
				if (i == actualStripLength - 1 && returnMultiplyerCoinsToHit > 0) {
					fragmentPart += returnMultiplyerCoinsToHit;
				}
				
				int result = fragmentPart * lowestDenominator;
				
				//Make sure we are randomly fiilling the array
				int removeFromitem = 0;
				if (returnResult.Count > 0) {
					// The new entry goes in at a random existing position, which mixes the order
					// of the slots.
					removeFromitem = rand.Next () % returnResult.Count;
				}
				
				returnResult.Insert (removeFromitem, new BonusResultEntry (BonusEntryType.DecimalValue, result));
				realBonusWinTemp += result;
			}

			// Example: 3 units and weights 1, 1, 10 give 1, 1 and 2 units, with no leftover since
			// the remainder is -1. That is 20 against a win of 15 at denominator 5, so the
			// difference is 1.
			int difference = ( realBonusWinTemp - bonusWin ) / lowestDenominator;
			
			if ( difference != 0 )
			{
				LogManager.sharedManager.Log (string.Format("Difference: {0}",difference));
				LogManager.sharedManager.Log(string.Format("Total earned amount: {0}",bonusWin));
				LogManager.sharedManager.Log(string.Format("Total IgotAmount: {0}",realBonusWinTemp));
				
				// Limits the outer loop to actualStripLength squared passes when too few entries
				// can be reduced.
				int crashSafeguard = actualStripLength * actualStripLength;
				
				BonusResultEntry brr = null;
				
				if (difference >= 0) {
					
					while (difference != 0) {
						
						crashSafeguard--;
						if (crashSafeguard == 0) {
							break;
						}
						
						for (int i = 0; i < actualStripLength; i++) {
							
							// Only entries of at least two units are cut by one unit, so none
							// drops below one unit. In the example above, the 10 becomes 5 and the
							// total returns to 15.
							if (((int)returnResult [i].EntryValue - lowestDenominator) >= lowestDenominator) {
								
								brr = new BonusResultEntry (BonusEntryType.DecimalValue, 
								                            (int)returnResult [i].EntryValue - lowestDenominator);
								
								// The reduced entry is moved to the end of the list.
								returnResult.RemoveAt (i);
								
								returnResult.Add (brr);
								
								difference--;
								if (difference == 0) {
									break;
								}
								
							}
							
						}
						
					}
					
				} else {
					while (difference != 0) {
						
						for (int i = 0; i < actualStripLength; i++) {
							brr = new BonusResultEntry (BonusEntryType.DecimalValue, 
							                            (int)returnResult [i].EntryValue + lowestDenominator);
							
							returnResult.RemoveAt (i);
							
							returnResult.Add (brr);
							difference--;
							if (difference == 0) {
								break;
							}
						}
					}
				}
			}
			
			return returnResult;
		}
	}
}
