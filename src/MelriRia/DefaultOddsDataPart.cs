/*
 * Builds default per-reel odds from a machine's symbol odds table, one OddsData for each reel
 * column.
 */
using UnityEngine;

namespace MelriRia 
{
	public static partial class DefaultOddsData
	{
		// the odds set per reel in the machine's symbol odds table
		private static OddsTypeData getOddsFromSymbolTable(MachineSettings settings)
		{
			OddsTypeData oddsTypeData = new OddsTypeData();
			int numOfReels = settings.GetMachineTableDimensions().numOfColumns;
			for (int reel = 0; reel < numOfReels; reel++)
			{
				OddsData od = new OddsData();
				foreach (SymbolOddsPerReel symbolOdds in settings.symbolOddsTable.table)
				{
					if (symbolOdds == null || symbolOdds.odds == null || symbolOdds.odds.Length == 0)
						continue;
					// A shorter odds array repeats its last entry: with 3 odds and 5 reels, reels
					// 3 and 4 both use odds[2]; null or empty rows are skipped above.
					od.setOddForSymbol(symbolOdds.symbol, symbolOdds.odds[Mathf.Min(reel, symbolOdds.odds.Length - 1)]);
				}
				oddsTypeData.Odds.Add(od);
			}
			return oddsTypeData;
		}
	}
}
