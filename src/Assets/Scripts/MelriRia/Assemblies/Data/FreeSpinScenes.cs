namespace MelriRia
{
// Names of the free spins scenes, used when a machine shows scenes instead of screens.
public static class FreeSpinScenes
{
	public const string MACHINE_WIN_SCREEN = "MachineWinScreen";
	public const string FREE_SPIN_INTRO = "FreeSpinIntro";
	public const string FREE_SPIN_LOOP = "FreeSpinLoop";
	public const string FREE_SPIN_OUTRO = "FreeSpinOutro";
	public const string FREE_SPIN_TO_FREE_SPIN = "FreeSpinToFreeSpin";
}
}
