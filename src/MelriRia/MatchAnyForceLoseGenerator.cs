/*
 * Builds a six-by-six grid of symbol names. The six given symbols are shuffled into slots M1 to
 * M6, one of five fixed layouts is filled from those slots, and on about half of the calls a few
 * bonus, scatter and jackpot symbols are written over random cells. The counter field makes the
 * layouts cycle in order over repeated calls. The constructor copies the given symbols, and
 * getResultPattern needs at least six of them, since it reads slots 0 to 5.
 */
using UnityEngine;

namespace MelriRia
{
	public class MatchAnyForceLoseGenerator : MonoBehaviour
	{
		private const int MULTIPLIER_COUNT = 2;
		
		private const int SPEED_COUNT = 3;
		
		private const int MONEY_COUNT = 2;
		
		private string M1;
		
		private string M2;
		
		private string M3;
		
		private string M4;
		
		private string M5;
		
		private string M6;
		
		private string[] tempArray;
		
		private int counter;
		
		private string[] resultArray;
		
		private string[] symbolArray;
		
		public MatchAnyForceLoseGenerator(string[] setOfItems)
		{
			symbolArray = new string[setOfItems.Length];
			resultArray = new string[setOfItems.Length];
			for (int i = 0; i < setOfItems.Length; i++)
			{
				symbolArray[i] = setOfItems[i];
			}
			tempArray = new string[setOfItems.Length];
		}

		public string[][] getResultPattern()
		{
			//Copy all bonus values freshly on every result algo calls
			for (int i = 0; i < symbolArray.Length; i++)
			{
				// Reset from the untouched copy on each call, because the shuffle below overwrites
				// resultArray.
				resultArray[i] = symbolArray[i];
			}
			
			//Randomly generate the final symbol results
			//Random Result Generation Algo 1
			int replacementIndex = tempArray.Length;
			int randomIndex = 0;
			for (int i = 0; i < tempArray.Length; i++)
			{
				// Picks from the still-unused front part and moves the last unused item into the
				// picked slot, so each symbol lands in tempArray exactly once. With six items, i =
				// 0 picks from indices 0 to 5 and i = 5 from index 0 only.
				randomIndex = Random.Range(0, replacementIndex);
				tempArray[i] = resultArray[randomIndex];
				resultArray[randomIndex] = resultArray[replacementIndex - 1];
				replacementIndex--;
			}
			
			M1 = tempArray[0];
			M2 = tempArray[1];
			M3 = tempArray[2];
			M4 = tempArray[3];
			M5 = tempArray[4];
			M6 = tempArray[5];

			// counter starts at 0, so calls use layouts 1, 2, 3, 4, 5, then wrap back to 1 on the
			// sixth call.
			counter++;
			
			if (counter == 6)
			{
				counter = 1;
			}
			
			string[][] resultStr;
			
			switch (counter)
			{
				case 1:
			
					resultStr = new string[][]{new string[]{M1, M1, M2, M1, M5, M5}, new string[]{M5, M4, M2, M6, M2, M3}, new string[]{M3, M6, M4, M4, M1, M4}, new string[]{M4, M3, M5, M6, M1, M1}, new string[]{M6, M4, M2, M2, M6, M3}, new string[]{M5, M2, M2, M1, M2, M5}};
					break;
					
				case 2:

					resultStr = new string[][]{new string[]{M5, M1, M6, M2, M6, M6}, new string[]{M1, M2, M1, M1, M6, M6}, new string[]{M4, M5, M3, M2, M1, M3}, new string[]{M1, M6, M6, M1, M5, M6}, new string[]{M3, M6, M1, M6, M5, M3}, new string[]{M4, M5, M4, M5, M4, M4}};
					break;
					
				case 3:

					resultStr = new string[][]{new string[]{M3, M3, M1, M2, M6, M5}, new string[]{M6, M3, M3, M4, M1, M1}, new string[]{M5, M4, M3, M1, M3, M1}, new string[]{M1, M1, M2, M5, M1, M4}, new string[]{M6, M4, M4, M6, M5, M6}, new string[]{M2, M2, M1, M3, M1, M3}};
					break;
					
				case 4:

					resultStr = new string[][]{new string[]{M1, M6, M6, M1, M5, M2}, new string[]{M2, M4, M1, M3, M2, M1}, new string[]{M3, M3, M5, M6, M1, M3}, new string[]{M5, M1, M6, M1, M2, M6}, new string[]{M5, M3, M1, M4, M4, M2}, new string[]{M1, M5, M5, M1, M3, M2}};
					break;
					
				case 5:
				default:

				resultStr = new string[][]{new string[]{M1, M1, M5, M4, M2, M6}, new string[]{M2, M5, M3, M2, M1, M3}, new string[]{M1, M5, M4, M1, M5, M4}, new string[]{M1, M1, M4, M4, M6, M2}, new string[]{M3, M3, M2, M1, M6, M1}, new string[]{M1, M3, M6, M1, M1, M6}};
					break;
			}
			
			// Random.Range with ints excludes the upper bound, giving 0 to 2 bonus, 0 to 2 scatter
			// and 0 to 3 jackpot placements.
			int totalWilds = Random.Range(0, 3);
			int totalScatter = Random.Range(0, 3);
			int totalJackpot = Random.Range(0, 4);
			// Range(0, 2) gives 0 or 1 and MULTIPLIER_COUNT - 1 is 1, so the placements happen on
			// about half of the calls.
			if (Random.Range(0, 2) == MULTIPLIER_COUNT - 1)
			{
				for (int i = 0; i < totalWilds; i++)
				{
					// Cells are drawn independently, so placements may hit the same cell, and
					// later ones (scatter, then jackpot) overwrite earlier ones.
					int wildsColumn = Random.Range(0, resultStr[0].Length);
					int wildsRow = Random.Range(0, resultStr.Length);
					resultStr[wildsRow][wildsColumn] = OddsData.SYMBOLS.BONUS.ToString();
				}
				for (int i = 0; i < totalScatter; i++)
				{
					int scatterColumn = Random.Range(0, resultStr[0].Length);
					int scatterRow = Random.Range(0, resultStr.Length);
					resultStr[scatterRow][scatterColumn] = OddsData.SYMBOLS.SCATTER.ToString();
				}
				for (int i = 0; i < totalJackpot; i++)
				{
					int jackpotColumn = Random.Range(0, resultStr[0].Length);
					int jackpotRow = Random.Range(0, resultStr.Length);
					resultStr[jackpotRow][jackpotColumn] = OddsData.SYMBOLS.JACKPOT.ToString();
				}
			}
			return resultStr;
		}
	}
}
