/*
 * Holds the resource path of the custom free spins container prefab.
 */
namespace MelriRia
{
public static class FreeSpinScatterPrefabs
{
	public const string FREE_SPINS_CONTAINER = "Prefabs/UI/FreeSpinsScene/CustomFreeSpinsContainer";
}
}
