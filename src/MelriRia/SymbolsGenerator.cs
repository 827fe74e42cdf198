/*
 * Fills a reel grid with item identifiers drawn from the odds of each reel. The first generate
 * walks each reel from top to bottom, draws a symbol for each empty cell within the free height
 * left on that reel and the width of the reels still to its right, and lets placeSymbol spread a
 * tall or wide symbol over the cells it covers. The cascade generate keeps the surviving symbols
 * and draws single-cell symbols only for null places. Both use drawSymbol and fits, which cap the
 * special symbols (scatter, bonus, jackpot, mystery box) over the grid, and optionally per reel,
 * through counts kept for the whole call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class SymbolsGenerator : ISymbolsGenerator
	{
		private MachineSettings machineSettings;

		public SymbolsGenerator(MachineSettings machineSettings)
		{
			this.machineSettings = machineSettings;
		}

		/// <summary>
		/// Read from machineSettings on every use, so it follows the settings object's current
		/// height configuration.
		/// </summary>
		private HeightConfiguration heightConfiguration
		{
			get { return machineSettings.HEIGHT_CONFIGURATION; }
		}

		/// <summary>
		/// Returns result[column][row]; any reel whose index is past the end of odds reuses the
		/// last entry (see getReelOdds).
		/// </summary>
		public string[][] generate(int columns, int rows, List<OddsData> odds)
		{
			string[][] result = new string[columns][];
			for (int i = 0; i < columns; i++)
			{
				result[i] = new string[rows];
			}

			// Kept across all reels so that QUANTITY_OF_SPECIAL_SYMBOLS limits each special type
			// over the whole grid, while specialsOnReel starts empty for each reel.
			Dictionary<OddsData.SYMBOLS, int> specialCount = new Dictionary<OddsData.SYMBOLS, int>();
			for (int i = 0; i < columns; i++)
			{
				OddsData reelOdds = getReelOdds(odds, i);
				List<OddsData.SYMBOLS> specialsOnReel = new List<OddsData.SYMBOLS>();
				for (int j = 0; j < rows; j++)
				{
					// Skips cells already filled by a tall symbol from above or by a wide symbol
					// from a reel to the left.
					if (result[i][j] != null)
						continue;

					// maxHeight counts the consecutive empty cells from row j down: with 4 rows
					// and rows 0 and 1 filled, j = 2 gives maxHeight 2.
					int maxHeight = 0;
					while (j + maxHeight < rows && result[i][j + maxHeight] == null)
						maxHeight++;

					// columns - i is the width still free, counting this reel: with 5 columns,
					// reel 3 leaves width 2.
					SymbolDimensions dimensions = drawSymbol(reelOdds, i, maxHeight, columns - i, specialCount, specialsOnReel);
					placeSymbol(result, dimensions, i, j, rows);
				}
			}

			return result;
		}

		/// <summary>
		/// Fills the empty (null) places of a collapsed cascade result with new symbols.
		/// </summary>
		public CascadeGenerateResultContainer generate(ResultSymbolData[][] symbols, List<OddsData> odds)
		{
			CascadeGenerateResultContainer container = new CascadeGenerateResultContainer();
			container.cascadedSymbols = new List<ResultSymbolData>();
			container.resultSymbols = new ResultSymbolData[symbols.Length][];

			// Special symbols already on the grid are counted first, so new draws cannot push a
			// type past QUANTITY_OF_SPECIAL_SYMBOLS.
			Dictionary<OddsData.SYMBOLS, int> specialCount = new Dictionary<OddsData.SYMBOLS, int>();
			for (int i = 0; i < symbols.Length; i++)
			{
				for (int j = 0; j < symbols[i].Length; j++)
				{
					if (symbols[i][j] != null && isSpecial((OddsData.SYMBOLS)symbols[i][j].symbolIdentifier))
						addCount(specialCount, (OddsData.SYMBOLS)symbols[i][j].symbolIdentifier);
				}
			}

			for (int i = 0; i < symbols.Length; i++)
			{
				OddsData reelOdds = getReelOdds(odds, i);
				List<OddsData.SYMBOLS> specialsOnReel = new List<OddsData.SYMBOLS>();
				// Survivors on this reel are listed before drawing so the one-per-reel limit also
				// sees them.
				foreach (ResultSymbolData symbol in symbols[i])
				{
					if (symbol != null && isSpecial((OddsData.SYMBOLS)symbol.symbolIdentifier))
						specialsOnReel.Add((OddsData.SYMBOLS)symbol.symbolIdentifier);
				}

				container.resultSymbols[i] = new ResultSymbolData[symbols[i].Length];
				for (int j = 0; j < symbols[i].Length; j++)
				{
					if (symbols[i][j] != null)
					{
						container.resultSymbols[i][j] = symbols[i][j];
						continue;
					}

					// Each empty cell is drawn with height and width 1, so fits rejects any
					// non-stack symbol larger than one cell.
					SymbolDimensions dimensions = drawSymbol(reelOdds, i, 1, 1, specialCount, specialsOnReel);
					// The new symbol goes both into the grid and into cascadedSymbols, which lists
					// only the symbols added by this call.
					ResultSymbolData newSymbol = new ResultSymbolData(dimensions.itemIdentifier, (int)dimensions.symbolIdentifier);
					container.resultSymbols[i][j] = newSymbol;
					container.cascadedSymbols.Add(newSymbol);
				}
			}

			return container;
		}

		/// <summary>
		/// Draws one of the given normal item identifiers by the reel's odds.
		/// </summary>
		public SymbolOddsData GetNormalSymbolByOdds(OddsData odds, List<string> possibleItemIds)
		{
			// Weighted pick among entries with positive probability whose item is in
			// possibleItemIds: weights 3 and 1 give random in 0..3, where 0 to 2 pick the first
			// and 3 the second. With null odds or no such entry, an item is picked uniformly and
			// given weight 1 and the type from the height configuration, or NORMAL_8 for an
			// unknown item.
			List<SymbolOddsData> candidates = new List<SymbolOddsData>();
			int totalWeight = 0;
			if (odds != null)
			{
				foreach (SymbolOddsData symbolOdds in odds.odds)
				{
					if (0 < symbolOdds.probability && possibleItemIds.Contains(symbolOdds.itemIdentifier))
					{
						candidates.Add(symbolOdds);
						totalWeight += symbolOdds.probability;
					}
				}
			}

			if (0 < totalWeight)
			{
				int random = Random.Range(0, totalWeight);
				foreach (SymbolOddsData symbolOdds in candidates)
				{
					random -= symbolOdds.probability;
					if (random < 0)
						return symbolOdds;
				}
			}

			string itemId = possibleItemIds[Random.Range(0, possibleItemIds.Count)];
			SymbolDimensions dimensions = heightConfiguration.getSymbolDimensionByItemId(itemId);
			OddsData.SYMBOLS type = dimensions != null ? dimensions.symbolIdentifier : OddsData.SYMBOLS.NORMAL_8;
			return new SymbolOddsData(type, 1, itemId);
		}

		private OddsData getReelOdds(List<OddsData> odds, int reel)
		{
			if (odds == null || odds.Count == 0)
				return null;
			// Reels past the end reuse the last entry, so with 3 entries reel 4 gets odds[2]; null
			// or empty lists give null, which sends drawSymbol to its fallbacks.
			return odds[Mathf.Min(reel, odds.Count - 1)];
		}

		private bool isSpecial(OddsData.SYMBOLS symbol)
		{
			return symbol == OddsData.SYMBOLS.SCATTER || symbol == OddsData.SYMBOLS.BONUS ||
				symbol == OddsData.SYMBOLS.JACKPOT || symbol == OddsData.SYMBOLS.MYSTERY_BOX;
		}

		private void addCount(Dictionary<OddsData.SYMBOLS, int> count, OddsData.SYMBOLS symbol)
		{
			int current;
			count.TryGetValue(symbol, out current);
			count[symbol] = current + 1;
		}

		/// <summary>
		/// Rejects a candidate that is unknown, is limited to other reels, exceeds the free space
		/// unless it is a stack symbol, or is a special whose type is already on this reel (under
		/// the one-per-reel setting) or has reached QUANTITY_OF_SPECIAL_SYMBOLS in the grid.
		/// </summary>
		private bool fits(SymbolDimensions dimensions, int reel, int maxHeight, int maxWidth, Dictionary<OddsData.SYMBOLS, int> specialCount, List<OddsData.SYMBOLS> specialsOnReel)
		{
			if (dimensions == null)
				return false;
			if (dimensions.isLimitedToSpecificReels && !dimensions.specificReelsList.Contains(reel))
				return false;
			if (!dimensions.isStack && (maxHeight < dimensions.height || maxWidth < dimensions.width))
				return false;
			if (isSpecial(dimensions.symbolIdentifier))
			{
				if (machineSettings.LIMIT_SPECIAL_SYMBOLS_TO_ONE_PER_REEL && specialsOnReel.Contains(dimensions.symbolIdentifier))
					return false;
				int count;
				specialCount.TryGetValue(dimensions.symbolIdentifier, out count);
				if (machineSettings.QUANTITY_OF_SPECIAL_SYMBOLS <= count)
					return false;
			}
			return true;
		}

		private SymbolDimensions drawSymbol(OddsData reelOdds, int reel, int maxHeight, int maxWidth, Dictionary<OddsData.SYMBOLS, int> specialCount, List<OddsData.SYMBOLS> specialsOnReel)
		{
			// the machine's items with their weights: an item's own odds, else its type's odds shared by the items of that type
			List<SymbolDimensions> candidates = new List<SymbolDimensions>();
			List<float> weights = new List<float>();
			if (reelOdds != null)
			{
				// An entry counts as item odds when its itemIdentifier is a known item that
				// differs from its type name; the type is recorded before fits is checked, so the
				// type-wide pass below skips it even if none of its items fit.
				HashSet<OddsData.SYMBOLS> typesWithItemOdds = new HashSet<OddsData.SYMBOLS>();
				foreach (SymbolOddsData symbolOdds in reelOdds.odds)
				{
					if (heightConfiguration.hasItemID(symbolOdds.itemIdentifier) && symbolOdds.itemIdentifier != symbolOdds.symbolType.ToString())
					{
						typesWithItemOdds.Add(symbolOdds.symbolType);
						SymbolDimensions dimensions = heightConfiguration.getSymbolDimensionByItemId(symbolOdds.itemIdentifier);
						if (0 < symbolOdds.probability && fits(dimensions, reel, maxHeight, maxWidth, specialCount, specialsOnReel))
						{
							candidates.Add(dimensions);
							weights.Add(symbolOdds.probability);
						}
					}
				}

				foreach (SymbolOddsData symbolOdds in reelOdds.odds)
				{
					// Type-wide entries are those whose itemIdentifier equals the type name.
					if (symbolOdds.probability <= 0 || typesWithItemOdds.Contains(symbolOdds.symbolType) || symbolOdds.itemIdentifier != symbolOdds.symbolType.ToString())
						continue;

					List<SymbolDimensions> items = new List<SymbolDimensions>();
					int itemsWeight = 0;
					foreach (SymbolDimensions dimensions in heightConfiguration.getFullSymbolDimensionList().Values)
					{
						if (dimensions.symbolIdentifier == symbolOdds.symbolType && fits(dimensions, reel, maxHeight, maxWidth, specialCount, specialsOnReel))
						{
							items.Add(dimensions);
							itemsWeight += Mathf.Max(1, dimensions.odds);
						}
					}
					foreach (SymbolDimensions dimensions in items)
					{
						candidates.Add(dimensions);
						// The type's probability is split over the fitting items by their own
						// odds, with each counted as at least 1: type weight 30 with items of odds
						// 2 and 1 gives 20 and 10; with no fitting items nothing is added.
						weights.Add((float)symbolOdds.probability * Mathf.Max(1, dimensions.odds) / itemsWeight);
					}
				}
			}

			SymbolDimensions drawn = null;
			float totalWeight = 0f;
			foreach (float weight in weights)
				totalWeight += weight;
			if (0f < totalWeight)
			{
				float random = Random.Range(0f, totalWeight);
				for (int k = 0; k < candidates.Count && drawn == null; k++)
				{
					random -= weights[k];
					if (random < 0f)
						drawn = candidates[k];
				}
				// The float Random.Range can return totalWeight itself, which leaves random at 0
				// after every subtraction, so the last candidate is taken then.
				if (drawn == null)
					drawn = candidates[candidates.Count - 1];
			}

			// Without a weighted candidate, falls back to Symbol.getRandomSymbolWithMaxHeight and,
			// if that gives nothing or a symbol that fails fits, to a uniform pick from
			// regularSymbols that fits does not check.
			if (drawn == null)
			{
				drawn = Symbol.getRandomSymbolWithMaxHeight(reel, maxHeight, heightConfiguration);
				if (drawn == null || !fits(drawn, reel, maxHeight, maxWidth, specialCount, specialsOnReel))
					drawn = heightConfiguration.regularSymbols[Random.Range(0, heightConfiguration.regularSymbols.Length)];
			}

			// Specials are recorded at once so later draws in the same call see them in both the
			// reel list and the grid count.
			if (isSpecial(drawn.symbolIdentifier))
			{
				specialsOnReel.Add(drawn.symbolIdentifier);
				addCount(specialCount, drawn.symbolIdentifier);
			}
			return drawn;
		}

		// a tall symbol fills the rows below it, a wide one the reels after it (a stacked symbol may be cut by the reel's end)
		private void placeSymbol(string[][] result, SymbolDimensions dimensions, int column, int row, int rows)
		{
			// Sizes below 1 count as 1 and filled cells are kept; a 2x2 symbol at column 1, row 0
			// of a 5x3 grid sets columns 1 and 2 in rows 0 and 1.
			int width = Mathf.Max(1, dimensions.width);
			int height = Mathf.Max(1, dimensions.height);
			for (int x = column; x < column + width && x < result.Length; x++)
			{
				for (int y = row; y < row + height && y < rows; y++)
				{
					if (result[x][y] == null)
						result[x][y] = dimensions.itemIdentifier;
				}
			}
		}
	}
}
