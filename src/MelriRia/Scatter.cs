/*
 * Screen prefab names for the flying sack and the big flying sack; PART_PRISE_OPEN maps to
 * BigFlyingSackScreen.
 */
namespace MelriRia
{
public static class Scatter
{
	public const string FLYING_SACK = "FlyingSackScreen";
	public const string PART_PRISE_OPEN = "BigFlyingSackScreen";
}
}
