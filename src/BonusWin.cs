/*
 * An IWin whose kind is always BONUS, holding the bonus coin amount and a bonus score that the
 * constructor sets once and getters expose.
 */
using MelriRia;

public class BonusWin : IWin
{
    private long bonusWin;
    private int bonusScore;

    public BonusWin(long bonusWin, int bonusScore, int bonusMultiplier)
    {
        this.bonusWin = bonusWin;
        this.bonusScore = bonusScore;
    }

    public WIN_TYPE getWinType()
    {
        return WIN_TYPE.BONUS;
    }

    public long getWinAmount()
    {
        return bonusWin;
    }

    public int getBonusScore()
    {
        return bonusScore;
    }
}
