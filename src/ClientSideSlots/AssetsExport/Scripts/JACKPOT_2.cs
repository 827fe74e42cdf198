// item identifier of the JACKPOT_2 symbol in the odds
public static class JACKPOT_2
{
	public const string kJAC2 = "JACKPOT_2";
}
