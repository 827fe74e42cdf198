/*
 * Side experience win of side type EXPANDED_WILDS_WIN; unlike the side bar win, it returns the
 * amount given at construction with no condition, and hands back the same symbol data list it was
 * given.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class WildExpandedSideExperienceWin : ISideExperienceWin
    {
        private long winAmount;
        private List<WildExpandedSideExperienceSymbolData> symbolsData;

        public WildExpandedSideExperienceWin(long winAmount, List<WildExpandedSideExperienceSymbolData> symbolsData)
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
            return SIDE_WIN_TYPE.EXPANDED_WILDS_WIN;
        }

        public long getWinAmount()
        {
            return winAmount;
        }

        public List<WildExpandedSideExperienceSymbolData> getSymbolsSideExperienceData()
        {
            return symbolsData;
        }
    }
}
