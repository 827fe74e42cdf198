/*
 * Wraps the win of the constant-reels-changed-during-free-spins side experience: a SIDE_EXPERIENCE
 * win of side type SCATTER_CHANGE_REEL_WIN that carries a fixed amount and the per-symbol data set
 * at construction.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class ConstReelsChangedDuringFreeSpinsSideExperienceWin : ISideExperienceWin
    {
        private long winAmount;
        private List<ConstReelsChangedDuringFreeSpinsSymbolData> symbolsData;

        public ConstReelsChangedDuringFreeSpinsSideExperienceWin(long winAmount, List<ConstReelsChangedDuringFreeSpinsSymbolData> symbolsData)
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
            return SIDE_WIN_TYPE.SCATTER_CHANGE_REEL_WIN;
        }

        public long getWinAmount()
        {
            return winAmount;
        }

        public List<ConstReelsChangedDuringFreeSpinsSymbolData> getSymbolsSideExperienceData()
        {
            // Hands back the constructor's list itself, not a copy, so changes made through it
            // reach every holder.
            return symbolsData;
        }
    }
}
