/*
 * Interstitial ad data that adds a placement and a target app id to AdData.
 */
namespace MelriRia
{
	public class InterstitialData : AdData
	{
		public string placement;
		public string to_app_id;
	}
}
