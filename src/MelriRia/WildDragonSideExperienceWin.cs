/*
 * Side experience win of side type WILD_DRAGON_WIN that holds an amount fixed at construction and
 * the data for each symbol. getSymbolsSideExperienceData returns the stored list itself, so
 * changes made through it show in this win.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class WildDragonSideExperienceWin : ISideExperienceWin
    {
        private long winAmount;
        private List<WildDragonSideExperienceSymbolData> symbolsData;

        public WildDragonSideExperienceWin(long winAmount, List<WildDragonSideExperienceSymbolData> symbolsData)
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
            return SIDE_WIN_TYPE.WILD_DRAGON_WIN;
        }

        public long getWinAmount()
        {
            return winAmount;
        }

        public List<WildDragonSideExperienceSymbolData> getSymbolsSideExperienceData()
        {
            return symbolsData;
        }
    }
}
