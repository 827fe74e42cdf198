// item identifier of the BONUS symbol in the odds
public static class BONUS
{
	public const string kBONU = "BONUS";
}
