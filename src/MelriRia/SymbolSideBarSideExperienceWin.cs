/*
 * Side experience win for the symbol side bar: it reports SIDE_EXPERIENCE and SYMBOL_SIDE_BAR_WIN,
 * carries the bar's state and the data for each symbol, and pays only when the bar is full.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class SymbolSideBarSideExperienceWin : ISideExperienceWin
    {
        public SymbolSideExperienceData data;
        private List<SymbolSideBarSideExperienceData> symbolsData;

        public SymbolSideBarSideExperienceWin(SymbolSideExperienceData data, List<SymbolSideBarSideExperienceData> symbolsData)
        {
            this.data = data;
            this.symbolsData = symbolsData;
        }

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.SYMBOL_SIDE_BAR_WIN;
        }

        // the bar pays its gathered reward only when this spin filled it
        public long getWinAmount()
        {
            // With currentReward 500, progress 1.0 pays 500 and progress 0.8 pays 0.
            return data.isComplete ? data.currentReward : 0L;
        }

        public List<SymbolSideBarSideExperienceData> getSymbolsSideExperienceData()
        {
            return symbolsData;
        }
    }
}
