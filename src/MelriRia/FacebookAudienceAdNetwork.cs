/*
 * Requests and shows Facebook Audience Network interstitials. ShowInterstitial resets the
 * placement's status and looks up its placement ID; if there is none, it marks the load failed and
 * returns without making a request. Otherwise it creates a new ad on each call, and that ad's
 * callbacks capture the placement. A load marks the placement displayed and shows the ad, a
 * failure marks it failed and logs the error, and impressions and clicks are reported. The status
 * flags are the only result, and none of the onInterstitial actions is invoked.
 */
using AudienceNetwork;
using UnityEngine;

namespace MelriRia
{
	public class FacebookAudienceAdNetwork : AdNetwork
	{
		private InterstitialAd interstitial ;
		
		public override void ShowInterstitial(string placement)
		{
			var requestFailed = false;
			base.ShowInterstitial(placement);

			string FBAudiencePlacementID = GameConfig.data.getFBAudiencePlacementID(placement);

			if (string.IsNullOrEmpty(FBAudiencePlacementID) || requestFailed)
			{
				var displayStatus = interstitialsStatusDictionary[placement];
				displayStatus.interstitialLoadFailed = true;
				return;
			}
			
			// Replaces any earlier ad in the field; callbacks already attached to the old ad still
			// use their own captured placement.
			interstitial = new InterstitialAd(FBAudiencePlacementID);
			interstitial.Register(gameObject);
			interstitial.InterstitialAdDidLoad = delegate {
				var displayStatus = interstitialsStatusDictionary[placement];
				displayStatus.interstitialDisplayed = true;
				interstitial.Show();
			};
			interstitial.InterstitialAdDidFailWithError = delegate(string error) {
				var displayStatus = interstitialsStatusDictionary[placement];
				displayStatus.interstitialLoadFailed = true;
				Debug.LogError("Interstitial ad failed to load with error: " + error);
			};
			interstitial.InterstitialAdWillLogImpression = delegate {
				InterstitialManager.sharedManager().reportInterstitialShown(player, placement, InterstitialManager.InterstitialSource.FBAUDIENCE);
			};
			interstitial.InterstitialAdDidClick = delegate {
				InterstitialManager.sharedManager().reportInterstitialClicked(player, placement, InterstitialManager.InterstitialSource.FBAUDIENCE);
			};
			interstitial.InterstitialAdWillClose = delegate{
			};
			interstitial.LoadAd();
			InterstitialManager.sharedManager().reportInterstitialCalled(player, placement, InterstitialManager.InterstitialSource.FBAUDIENCE);
		}
	}
}
