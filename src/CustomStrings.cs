/// <summary>
/// String constants: a cat bonus identifier and an error message for uneven win amounts.
/// </summary>
public static class CustomStrings
{
	public const string DrunkCat = "drunk_cat";
	public const string mod0NotSupportedException = "Cat bonus: the win amount is not a multiple of the score unit, no prizes generated";
}
