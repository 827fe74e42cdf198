/// <summary>
/// Holds the string key "JACKPOT_2" as a single constant.
/// </summary>
public static class JACKPOT_2
{
	public const string kJAC2 = "JACKPOT_2";
}
