/*
 * Describes a side experience win from multiplier wilds. It holds a fixed win amount and the
 * per-symbol data list it was built with. Its WIN_TYPE is always SIDE_EXPERIENCE and its
 * SIDE_WIN_TYPE is always MULTIPLIER_WILDS_WIN.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class WildMultiplierSideExperienceWin : ISideExperienceWin
    {
        private long winAmount;
        private List<WildMultiplierSideExperienceSymbolData> symbolsData;

        public WildMultiplierSideExperienceWin(long winAmount, List<WildMultiplierSideExperienceSymbolData> symbolsData)
        {
            this.winAmount = winAmount;
            // The list is stored as the same reference, not copied. Changes made by the creator,
            // or through getSymbolsSideExperienceData, show up in this win.
            this.symbolsData = symbolsData;
        }

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.MULTIPLIER_WILDS_WIN;
        }

        public long getWinAmount()
        {
            return winAmount;
        }

        public List<WildMultiplierSideExperienceSymbolData> getSymbolsSideExperienceData()
        {
            return symbolsData;
        }
    }
}
