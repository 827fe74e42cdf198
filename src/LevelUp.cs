/*
 * A level-up win whose amount is the level-up amount given at construction.
 */
using MelriRia;

public class LevelUp : IWin
{
	private long levelUpAmount;

	public LevelUp(long levelUpAmount)
	{
		this.levelUpAmount = levelUpAmount;
	}

	public WIN_TYPE getWinType()
	{
		return WIN_TYPE.LEVEL_UP;
	}

	public long getWinAmount()
	{
		return levelUpAmount;
	}
}
