namespace MelriRia
{
// Name of the popup that tells a new machine was unlocked.
public static class StageUnlockPopup
{
	public const string MACHINE_UNLOCK_POPUP_PREFAB = "StageUnlockPopup";
}
}
