// item identifier of the JACKPOT symbol in the odds
public static class JACKPOT
{
	public const string kJACK = "JACKPOT";
}
