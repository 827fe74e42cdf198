/*
 * Holds the ids of the machine win screen and the free spins intro, loop, outro and
 * free-spin-to-free-spin scenes.
 */
namespace MelriRia
{
public static class FreeSpinScenes
{
	public const string MACHINE_WIN_SCREEN = "MachineWinScreen";
	public const string FREE_SPIN_INTRO = "FreeSpinIntro";
	public const string FREE_SPIN_LOOP = "FreeSpinLoop";
	public const string FREE_SPIN_OUTRO = "FreeSpinOutro";
	public const string FREE_SPIN_TO_FREE_SPIN = "FreeSpinToFreeSpin";
}
}
