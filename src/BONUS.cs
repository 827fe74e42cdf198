/// <summary>
/// Holds the string key "BONUS" as a single constant.
/// </summary>
public static class BONUS
{
	public const string kBONU = "BONUS";
}
