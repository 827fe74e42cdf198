/*
 * Serializable pair of names: a win screen's main prefab and its sound prefab.
 */
namespace MelriRia 
{
	[System.Serializable]
	public class WinScreenPrefabNames
	{
		public string mainPrefab;
		public string soundPrefab;
	}
}
