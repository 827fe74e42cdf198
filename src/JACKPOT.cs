/// <summary>
/// Holds the string key "JACKPOT" as a single constant.
/// </summary>
public static class JACKPOT
{
	public const string kJACK = "JACKPOT";
}
