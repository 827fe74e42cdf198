/*
 * Holds the sound id of the free spins pings increase effect.
 */
namespace MelriRia
{
public static class FreeSpinSounds
{
	public const string PINGS_INCREASE = "PingsIncrease";
}
}
