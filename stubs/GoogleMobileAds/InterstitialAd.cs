// Stand-in for Google Mobile Ads' InterstitialAd and AdRequest: a load is answered on the next frame by what AdMob's
// mediation does with a connected custom event: it asks the handler given to AdMobCustomInterstitial.connectCallBack
// and raises AdLoaded when that request is loaded; with no handler, or none loaded, AdFailedToLoad (no fill).
// IsLoaded stays false and Show does nothing: no ad is ever shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		AdRequest() { }

		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosing;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<EventArgs> AdLeftApplication;

		public InterstitialAd(string adUnitId) { }

		// AdMob answers on a later frame: a hidden object hands the answer over.
		class Answer : MonoBehaviour
		{
			internal Action answer;
			void Update() { Destroy(gameObject); answer(); }
		}

		public void LoadAd(AdRequest request)
		{
			var go = new GameObject("GoogleMobileAds");
			UnityEngine.Object.DontDestroyOnLoad(go);
			go.AddComponent<Answer>().answer = Mediate;
		}

		void Mediate()
		{
			var handler = AdMobCustomInterstitial.Handler;
			var request = new AdMobCustomInterstitialRequest();
			if (handler != null)
			{
				handler.requestInterstitialAd(request);
				Debug.Log("GoogleMobileAds: the mediation asked the custom event for an interstitial: " + (request.Loaded ? "loaded" : "not loaded"));
			}
			if (request.Loaded) AdLoaded?.Invoke(this, EventArgs.Empty);
			else AdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
		}

		public bool IsLoaded() { return false; }
		public void Show() { }
		public void Destroy() { }
	}
}
