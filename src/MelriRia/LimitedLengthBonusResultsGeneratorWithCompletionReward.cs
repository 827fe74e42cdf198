/*
 * Picks a strip length from the size of the bonus win, with a per-range chance of a full-length
 * strip. It then has LimitedLengthBonusResultsGenerator split the win into exactly that many
 * entries in fixed-length mode. Finally it sorts them from smallest to largest before returning.
 * The win ranges are measured against BonusScoreGenerator.MAX_SCORE_MULTIPLYIER. The strip length
 * is capped by the win's unit count and then kept off maxStripLength itself.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia {
	//--------------------------------------------------------------------------------------------------------------------
	// LimitedLengthBonusResultsGeneratorWithCompletionReward
	public class LimitedLengthBonusResultsGeneratorWithCompletionReward : IBonusResultsGenerator {
		
		//--------------------------------------------------------------------------------------------------------------------
		// Strip length odds
		private const int withoutFeelWinOdds = 20;
		private const int smallWinOdds = 12;
		private const int highWinOdds = 2;

		private System.Random rand;

		//--------------------------------------------------------------------------------------------------------------------
		public LimitedLengthBonusResultsGeneratorWithCompletionReward ()
		{
			rand = new System.Random();
		}

		//--------------------------------------------------------------------------------------------------------------------
		public List<BonusResultEntry> GenerateBonusResults (int bonusWin, int maxStripLength, int lowestDenominator)
		{
			// With the maximum at 625, wins below 187.5 are low and wins above 500 are high.
			// Anything from 187.5 to 500 counts as medium.
			bool isWin_OfLowerRange = BonusScoreGenerator.MAX_SCORE_MULTIPLYIER * 0.3 > bonusWin;
			bool isWin_oOfHigherRange = BonusScoreGenerator.MAX_SCORE_MULTIPLYIER * 0.8 < bonusWin;

			int totalOdds = 0;
			if( isWin_OfLowerRange ){
				totalOdds = withoutFeelWinOdds;												// Sin ganancia
			}else if( isWin_oOfHigherRange ){
				totalOdds = highWinOdds;													// Mucha ganancia
			}else{
				totalOdds = smallWinOdds;													// Poca ganancia
			}
			
			// Next(0, n) == 0 has a 1 in n chance: 1 in 20 for low wins, 1 in 2 for high wins and
			// 1 in 12 for medium wins.
			bool isMaximunStripLength = rand.Next(0, totalOdds) == 0;						// Chequea si es una tira de valor maximum
			int stripLength = 0;
			int totalAmountOfResults = bonusWin / lowestDenominator;
			
			if(isMaximunStripLength)
			{
				// Unless capped by the unit count below, this stays one above maxStripLength. For
				// example, max 10 with 30 units keeps 11.
				stripLength = maxStripLength + 1;
			}
			else if( isWin_oOfHigherRange )
			{
				// Next excludes its upper bound, so with maxStripLength 10 high wins get 6 to 9,
				// low wins get 1 to 8 and medium wins get 3 to 9.
				stripLength = rand.Next( maxStripLength / 2 + 1, maxStripLength );
			}
			else if( isWin_OfLowerRange ){
				stripLength = rand.Next( 1, maxStripLength - 1 );
			}
			else{
				stripLength = rand.Next( 3, maxStripLength );
			}
			
			if( stripLength > totalAmountOfResults){
				stripLength = totalAmountOfResults;
			}
			
			if(stripLength == maxStripLength)
			{
				// For example, max 10 and a win of 10 units is capped to 10 above and then lowered
				// to 9.
				stripLength--;
			}

			// Fixed-length mode makes the inner generator use stripLength, already capped to the
			// unit count, as the exact entry count.
			List<BonusResultEntry> brlGeneratedResults = new LimitedLengthBonusResultsGenerator(){ isFixedLengthStripRequest = true }.GenerateBonusResults(bonusWin, stripLength, lowestDenominator);

			return OrderTheBonusStripForVisualPurposes(brlGeneratedResults);
		}

		//--------------------------------------------------------------------------------------------------------------------
		private List<BonusResultEntry> OrderTheBonusStripForVisualPurposes(List<BonusResultEntry> brlGeneratedResults)
		{
			BonusResultEntry [] brSorted = brlGeneratedResults.ToArray();
			BonusResultEntry temp = null;
			
			// Bubble sort by value, ascending. Swaps happen only on a strictly greater value, so
			// equal entries keep their order.
			for(int i = 0; i < brSorted.Length; i++ )
			{
				for(int j=0; j< brSorted.Length - 1; j++)
				{
					if( (int)brSorted[j].EntryValue > (int)brSorted[j+1].EntryValue)
					{
						temp = brSorted[j+1];
						brSorted[j+1] = brSorted[j];
						brSorted[j] = temp;
					}
				}
			}

			List<BonusResultEntry> returnList = new List<BonusResultEntry>();

			for(int i = 0; i < brSorted.Length; i++)
			{
				returnList.Add(brSorted[i]);
			}

			return returnList;
		}
	}
}
