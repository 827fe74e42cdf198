/*
 * Loads AdMob interstitials on demand and shows each one as soon as it loads. ShowInterstitial
 * reports the request, resets the placement's status through the base class, builds a new
 * InterstitialAd for the placement's ad unit id, wires its events and starts a load. The placement
 * is kept in a field so the handlers know which status entry to update. A successful load marks
 * the placement displayed, reports it and raises onInterstitialShow before calling Show. A failed
 * load marks it failed and raises onInterstitialLoadFailed, and closing destroys the ad object
 * without raising onInterstitialClosed.
 */
using GoogleMobileAds;
using GoogleMobileAds.Api;
using System;
using UnityEngine;

namespace MelriRia
{
	public class AdMobAdNetwork : AdNetwork
	{

		/// <summary>
		/// Our _AdId.
		/// </summary>
		string adUnitId;

		/// <summary>
		/// The interstitial ad handler.
		/// </summary>
		InterstitialAd interstitial;
        
		/// <summary>
		/// The placement where we're displaying an ad
		/// </summary>
		string placement;

		// Use this for initialization
		void Awake () {
			adNetworkId = AdManager.AdNetworkId.AdMob;
		}

		// Use this for initialization
		void Start () {

		}

		// Update is called once per frame
		void Update () {

		}

		public override void ShowInterstitial (string placement)
		{
			InterstitialManager.sharedManager ().reportInterstitialCalled (player, placement, InterstitialManager.InterstitialSource.ADMOB);
			base.ShowInterstitial (placement);

			// Create the interstitial with the ad unit ID.
			interstitial = new InterstitialAd (GameConfig.data.getAdMobAdUnitId (placement));
			
			
			// Each call overwrites this, so handlers of an earlier ad that is still loading update
			// the newest placement.
			this.placement = placement;
			AdRequest _adRequest = null;
						
			// Handlers are attached before LoadAd so that no event from this load is missed.
			interstitial.AdLoaded += HandleInterstitialLoaded;
			interstitial.AdFailedToLoad += this.HandleInterstitialFailedToLoad;
			interstitial.AdOpened += this.HandleInterstitialOpened;
			interstitial.AdClosing += this.HandleInterstitialClosing;
			interstitial.AdClosed += this.HandleInterstitialClosed;
			interstitial.AdLeftApplication += this.HandleInterstitialLeftApplication;

			// Load the interstitial with the request.
			_adRequest = new AdRequest.Builder().Build();
			interstitial.LoadAd(_adRequest);
		}
		
		void HandleInterstitialLoaded (object sender, EventArgs args)
		{
			Debug.Log (ConstString.ADMOB_INTERSTITIAL_LOADED);
			// Displayed is set here rather than in AdOpened, so the status flips as soon as the ad
			// is ready to show.
			if (interstitial.IsLoaded ()) {
				AdNetwork.InterstitialDisplayStatus displayStatus = interstitialsStatusDictionary [placement];
				displayStatus.interstitialDisplayed = true;
				InterstitialManager.sharedManager().reportInterstitialShown(player, placement, InterstitialManager.InterstitialSource.ADMOB);
				onInterstitialShow(adNetworkId, placement);
				interstitial.Show ();
			}
		}
		
		void HandleInterstitialFailedToLoad (object sender, EventArgs args)
		{
			Debug.Log (ConstString.ADMOB_INTERSTITIAL_FAILED);
			AdNetwork.InterstitialDisplayStatus displayStatus = interstitialsStatusDictionary [placement];
			displayStatus.interstitialLoadFailed = true;
			onInterstitialLoadFailed(adNetworkId, placement);
		}

		void HandleInterstitialOpened (object sender, EventArgs args)
		{
			Debug.Log (ConstString.ADMOB_INTERSTITIAL_OPENED);
		}
		
		void HandleInterstitialClosing (object sender, EventArgs args)
		{
			Debug.Log (ConstString.ADMOB_INTERSTITIAL_CLOSING);
		}
		
		void HandleInterstitialClosed (object sender, EventArgs args)
		{
			Debug.Log (ConstString.ADMOB_INTERSTITIAL_CLOSED);
			if (interstitial != null) {
				// Releases the ad object; the next ShowInterstitial creates a new one.
				interstitial.Destroy ();
			}
		}
		
		void HandleInterstitialLeftApplication (object sender, EventArgs args)
		{
			Debug.Log (ConstString.ADMOB_INTERSTITIAL_LEFT)	;
		}
	}
}
