/*
 * Resource paths of the experience fly animation prefab and the line win gain animation prefab.
 */
namespace MelriRia
{
public static class SpecialEffects
{
	public const string EXPERIENCE_FLY_ANIMATION = "Animations/ExperienceGainAnimation/Prefab/CentralStar_2";
	public const string LINE_WIN_ANIMATION = "DranebexAnimationSlotMachines/DefaultExe/Prefabs/LineWinGainAnimation";
}
}
