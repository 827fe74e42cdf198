namespace MelriRia
{
// Names of the free spins sounds.
public static class FreeSpinSounds
{
	public const string PINGS_INCREASE = "PingsIncrease";
}
}
