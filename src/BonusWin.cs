using MelriRia;

public class BonusWin : IWin
{
    private long bonusWin;
    private int bonusScore;
    private int bonusMultiplier;

    public BonusWin(long bonusWin, int bonusScore, int bonusMultiplier)
    {
        this.bonusWin = bonusWin;
        this.bonusScore = bonusScore;
        this.bonusMultiplier = bonusMultiplier;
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

    public int getBonusMultiplier()
    {
        return bonusMultiplier;
    }
}
