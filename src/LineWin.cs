/*
 * The plainest IWin: its kind is always LINE, with only a coin amount fixed at construction.
 */
using MelriRia;

public class LineWin : IWin
{
    private long winAmount;

    public LineWin(long winAmount)
    {
        this.winAmount = winAmount;
    }

    public WIN_TYPE getWinType()
    {
        return WIN_TYPE.LINE;
    }

    public long getWinAmount()
    {
        return winAmount;
    }
}
