/*
 * Immutable record of a match-any side win, holding the amount and the per-symbol data given at
 * construction. Its win type is always SIDE_EXPERIENCE and its side type is always MATCH_ANY_WIN,
 * which is how it is told apart from other ISideExperienceWin results.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class MatchAnySideExperienceWin : ISideExperienceWin
    {
        private long winAmount;
        private List<MatchAnySideExperienceSymbolData> symbolsData;

        public MatchAnySideExperienceWin(long winAmount, List<MatchAnySideExperienceSymbolData> symbolsData)
        {
            this.winAmount = winAmount;
            this.symbolsData = symbolsData;
        }

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.MATCH_ANY_WIN;
        }

        public long getWinAmount()
        {
            return winAmount;
        }

        public List<MatchAnySideExperienceSymbolData> getSymbolsSideExperienceData()
        {
            // Returns the list that was passed in, not a copy, so every holder sees any change
            // made to it.
            return symbolsData;
        }
    }
}
