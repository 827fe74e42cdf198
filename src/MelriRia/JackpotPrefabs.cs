/*
 * Holds the resource names of the progressive jackpot popup and jackpot counter prefabs.
 */
namespace MelriRia
{
public static class JackpotPrefabs
{
	public const string JACKPOTS_POPUP_PREFAB = "ProgressiveJackpotScreen";
	public const string JACKPOT_COUNTER_PREFAB = "Features/MachineFeatures/ProgressiveJackpots/ProgressiveJackpotsGUI";
}
}
