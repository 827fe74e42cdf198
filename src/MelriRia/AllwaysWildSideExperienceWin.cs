/*
 * All-ways-wild side win: reports the side-experience win type, the all-ways-wild sub-type and the
 * amount given at construction.
 */
using System.Collections.Generic;

namespace MelriRia
{
public class AllwaysWildSideExperienceWin : ISideExperienceWin
{
    private long winAmount;

    public AllwaysWildSideExperienceWin(long winAmount, List<AllWaysWildSideExperienceSymbolData> symbolsData)
    {
        this.winAmount = winAmount;
    }

    public WIN_TYPE getWinType()
    {
        return WIN_TYPE.SIDE_EXPERIENCE;
    }

    public SIDE_WIN_TYPE getSideWinType()
    {
        return SIDE_WIN_TYPE.ALL_WAYS_WILD_WIN;
    }

    public long getWinAmount()
    {
        return winAmount;
    }
}
}
