namespace MelriRia
{
// Names of the text assets a machine stage preloads.
public static class TextAssetsPrefabs
{
	public const string FREE_SPINS_SCENES = "FreeSpinsScenes";
}
}
