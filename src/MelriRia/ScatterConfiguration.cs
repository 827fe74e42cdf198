/*
 * Serializable retrigger settings and the scatter screen and scene names.
 */
namespace MelriRia 
{
	[System.Serializable]
	public class ScatterConfiguration
	{
		public bool hasRetrigger;
		public int freeSpinsRetrigger;

		public string scatterScreenName = "bonus";
		public string scatterSceneName = "Bonus";
	}
}
