/*
 * Holds the sound ids played around scatters, including the scatter buildup loop, its ping and
 * count changes.
 */
namespace MelriRia
{
public static class FreeSpinScatterSounds
{
	public const string ON_SCATTER_SKILLS_7 = "OnScatterSkills7";
	public const string SCATTER_BUILD_UP_LOOP = "ScatterBuildUpLoop";
	public const string SCATTER_BUILD_UP_PING = "ScatterBuildUpPing";
	public const string SCATTER_COUNT_CHANGE = "ScatterCountChange";
}
}
