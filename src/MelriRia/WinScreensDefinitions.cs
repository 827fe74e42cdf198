/*
 * Serializable prefab paths for the big, mega and ultra win screens. All three default to the same
 * main and sound prefabs, so they differ only when changed on the instance.
 */
namespace MelriRia 
{
	[System.Serializable]
	public class WinScreensDefinitions
	{
		public WinScreenPrefabNames bigWinScreen = new WinScreenPrefabNames() { mainPrefab = "Prefabs/WinScreens/WinScreen", soundPrefab = "Prefabs/Generic/WinSoundsPrefab" };
		public WinScreenPrefabNames megaWinScreen = new WinScreenPrefabNames() { mainPrefab = "Prefabs/WinScreens/WinScreen", soundPrefab = "Prefabs/Generic/WinSoundsPrefab" };
		public WinScreenPrefabNames ultraWinScreen = new WinScreenPrefabNames() { mainPrefab = "Prefabs/WinScreens/WinScreen", soundPrefab = "Prefabs/Generic/WinSoundsPrefab" };
	}
}
