namespace MelriRia
{
// Names of the free spins prefabs.
public static class FreeSpinScatterPrefabs
{
	public const string FREE_SPINS_CONTAINER = "Prefabs/UI/FreeSpinsScene/CustomFreeSpinsContainer";
}
}
