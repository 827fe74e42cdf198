using System.Collections.Generic;

namespace MelriRia
{
	public class GenieSideExperienceWin : ISideExperienceWin
	{
		private long winAmount;
		private List<GenieSideExperienceSymbolData> symbolsToChange;
		private List<GenieSideExperienceSymbolData> allSymbols;

		/// <summary>
		/// The lists are kept by reference as given. winAmount is returned unchanged by
		/// getWinAmount.
		/// </summary>
		public GenieSideExperienceWin(long winAmount, List<GenieSideExperienceSymbolData> symbolsToChange, List<GenieSideExperienceSymbolData> allSymbols)
		{
			this.winAmount = winAmount;
			this.symbolsToChange = symbolsToChange;
			this.allSymbols = allSymbols;
		}

		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}

		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.GENIE_WIN;
		}

		public long getWinAmount()
		{
			return winAmount;
		}

		// the symbols the genie turns into wilds
		public List<GenieSideExperienceSymbolData> getSymbolsSideExperienceData()
		{
			return symbolsToChange;
		}

		// every symbol of the result, brought in front of the genie's darkened screen
		public List<GenieSideExperienceSymbolData> getAllSymbolsSideExperienceData()
		{
			return allSymbols;
		}
	}
}
