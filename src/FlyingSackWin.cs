/*
 * An IWin whose kind is always FLYING_SACK, carrying the coins won and the sack's win type, both
 * set once by the constructor.
 */
using MelriRia;

public class FlyingSackWin : IWin
{
    private long winAmount;
    private SackWinType sackWinType;

    public FlyingSackWin(long winAmount, SackWinType sackWinType)
    {
        this.winAmount = winAmount;
        this.sackWinType = sackWinType;
    }

    public WIN_TYPE getWinType()
    {
        return WIN_TYPE.FLYING_SACK;
    }

    public long getWinAmount()
    {
        return winAmount;
    }

    public SackWinType getSackWinType()
    {
        return sackWinType;
    }
}
