namespace MelriRia
{
// Names of the flying sack (scatter) prefabs.
public static class Scatter
{
	public const string FLYING_SACK = "FlyingSackScreen";
	public const string PART_PRISE_OPEN = "BigFlyingSackScreen";
}
}
