/*
 * Coin-rain side win: reports the side-experience win type, the coin-rain sub-type and the amount
 * given at construction.
 */
namespace MelriRia
{
public class CoinRainWin : ISideExperienceWin
{
    private long winAmount;

    public CoinRainWin(long winAmount)
    {
        this.winAmount = winAmount;
    }

    public WIN_TYPE getWinType()
    {
        return WIN_TYPE.SIDE_EXPERIENCE;
    }

    public SIDE_WIN_TYPE getSideWinType()
    {
        return SIDE_WIN_TYPE.COIN_RAIN_WIN;
    }

    public long getWinAmount()
    {
        return winAmount;
    }
}
}
