/*
 * Prefab name of the stage unlock popup.
 */
namespace MelriRia
{
public static class StageUnlockPopup
{
	public const string MACHINE_UNLOCK_POPUP_PREFAB = "StageUnlockPopup";
}
}
