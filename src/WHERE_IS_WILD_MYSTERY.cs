public static class WHERE_IS_WILD_MYSTERY
{
	/// <summary>
	/// A format pattern whose single placeholder {0} takes one argument.
	/// </summary>
	public const string BET_DISPLAY_NEW = "BET X {0} LINES";
}
