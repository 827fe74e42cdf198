/*
 * Holds one shared name constant, FREE_SPINS_SCENES.
 */
namespace MelriRia
{
public static class TextAssetsPrefabs
{
	public const string FREE_SPINS_SCENES = "FreeSpinsScenes";
}
}
