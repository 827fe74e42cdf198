/// <summary>
/// Holds the string key "BONUS_2" as a single constant.
/// </summary>
public static class BONUS_2
{
	public const string kBON2 = "BONUS_2";
}
