// item identifier of the BONUS_2 symbol in the odds
public static class BONUS_2
{
	public const string kBON2 = "BONUS_2";
}
