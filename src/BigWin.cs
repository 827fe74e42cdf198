/*
 * An IWin whose kind is always BIG_WIN, holding a coin amount and a big-win tier that are fixed at
 * construction and read back by getters.
 */
using MelriRia;

public class BigWin : IWin
{
    private long winAmount;
    private BIG_WIN_TYPE bigWinType;

    public BigWin(long winAmount, BIG_WIN_TYPE bigWinType)
    {
        this.winAmount = winAmount;
        this.bigWinType = bigWinType;
    }

    public WIN_TYPE getWinType()
    {
        return WIN_TYPE.BIG_WIN;
    }

    public long getWinAmount()
    {
        return winAmount;
    }

    public BIG_WIN_TYPE getBigWinType()
    {
        return bigWinType;
    }
}
