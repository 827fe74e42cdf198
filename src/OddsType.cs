/// <summary>
/// Kinds of odds: regular spin odds, free spin odds and overriding odds, numbered 0 to 2.
/// </summary>
public enum OddsType
{
	RegularSpinsOdds,
	FreeSpinsOdds,
	OverridingOdds
}
