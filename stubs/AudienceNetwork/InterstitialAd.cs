// Stand-in for Facebook Audience Network's InterstitialAd: no ad is ever filled, so LoadAd says which placement asked and
// ends in InterstitialAdDidFailWithError at once; Show shows nothing.
using System;
using UnityEngine;

namespace AudienceNetwork
{
	public class InterstitialAd
	{
		public Action InterstitialAdDidLoad { get; set; }
		public Action<string> InterstitialAdDidFailWithError { get; set; }
		public Action InterstitialAdWillLogImpression { get; set; }
		public Action InterstitialAdDidClick { get; set; }
		public Action InterstitialAdWillClose { get; set; }

		readonly string placementId;

		public InterstitialAd(string placementId) { this.placementId = placementId; }

		public void Register(GameObject gameObject) { }

		public void LoadAd()
		{
			Debug.Log("AudienceNetwork: interstitial placement '" + placementId + "' asked: no fill");
			InterstitialAdDidFailWithError?.Invoke("No fill");
		}

		public bool Show() { return false; }
	}
}
