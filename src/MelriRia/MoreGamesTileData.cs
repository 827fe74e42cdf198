/*
 * Serializable tile entry for the more-games list: game link, image link, app id, wide flag and
 * index.
 */
namespace MelriRia
{
	[System.Serializable]
	public class MoreGamesTileData
	{
		public string GameURL;
		public string ImageURL;
		public string app_id;
		public bool isWide;
		public int index;
	}
}
