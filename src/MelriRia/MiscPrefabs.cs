/*
 * Name of the prefab that carries the special effects controller.
 */
namespace MelriRia
{
public static class MiscPrefabs
{
	public const string SPECIAL_EFFECTS_CONTROLLER = "SpecialEffectsController";
}
}
