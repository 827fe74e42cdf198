namespace MelriRia
{
// Names of other machine prefabs.
public static class MiscPrefabs
{
	public const string SPECIAL_EFFECTS_CONTROLLER = "SpecialEffectsController";
}
}
