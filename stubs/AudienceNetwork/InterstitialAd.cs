// Stand-in for Facebook Audience Network's InterstitialAd: no ad is ever filled, so LoadAd ends in InterstitialAdDidFailWithError at once and Show shows nothing.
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

		public InterstitialAd(string placementId) { }

		public void Register(GameObject gameObject) { }

		public void LoadAd()
		{
			InterstitialAdDidFailWithError?.Invoke("No fill");
		}

		public bool Show() { return false; }
	}
}
