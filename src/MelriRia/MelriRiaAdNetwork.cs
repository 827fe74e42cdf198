/*
 * Serves this network's own ads. An interstitial is fetched from metrics/fetch_interstitial, the
 * first entry of the response's ad_swaps array becomes an InterstitialData, and its image is
 * loaded through CachingManager and raised via onShowNetworkInterstitial. Separately, a coroutine
 * started in Start requests a sliding ad from AdManager every 120 seconds while showSlidingAd is
 * set, then shows it with an instantiated AdSlider prefab and reports it to InterstitialManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace MelriRia
{
	public class MelriRiaAdNetwork : AdNetwork
	{
		public event System.Action<Texture2D,InterstitialData> onShowNetworkInterstitial;

		bool showSlidingAd;

		/// <summary>
		/// Seconds between sliding-ad attempts. The first attempt comes one interval after Start.
		/// </summary>
		private const int SHOW_SLIDING_AD_DELAY = 120;

		/// <summary>
		/// Latest sliding ad, stored by displaySliderAd for the display coroutine to pick up.
		/// </summary>
		private AdData slidingAd;

		void Awake()
		{
			adNetworkId = AdManager.AdNetworkId.MelriRia;
		}

		// Use this for initialization
		void Start ()
		{
			StartShowingSlidingOffers();
		}
		
		// Update is called once per frame
		void Update ()
		{
		}
		
		public override void ShowInterstitial (string placement)
		{
			base.ShowInterstitial (placement);

			// The placement's status entry is read with the indexer, which throws
			// KeyNotFoundException if no entry exists for that placement.
			fetchInterstitial(player, placement, successData => {

				// A successful reply with no image URL, for example a JSON null body, shows
				// nothing and changes no status.
				if (!string.IsNullOrEmpty(successData.ImageURL))
				{
					displayAd(successData);

					InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
					status.interstitialDisplayed = true;
					onInterstitialShow(adNetworkId, lastInterstitialPlacement);
				}
			}, failureData => {
				
				InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
				status.interstitialLoadFailed = true;
				onInterstitialLoadFailed(adNetworkId, lastInterstitialPlacement);
			});

			// report the call in the server
			InterstitialManager.sharedManager().reportInterstitialCalled(player, placement, InterstitialManager.InterstitialSource.MELRIRIA);

		}

		public void fetchInterstitial(IPlayer player, string placement, Action<InterstitialData> onSuccess, Action<InterstitialData> onFailure)
		{
			InterstitialData ad = new InterstitialData();

			Dictionary<string, string> parameters = new Dictionary<string, string>(){{ ServerParameters.Placement, placement }};
			ServerRequest request = Reporter.getStandardServerRequestWithParameters(player, parameters);
			
			request.sendRequest("metrics/fetch_interstitial", new ServerRequest.OnCompletion(delegate(ServerResponse successResult) { 
				
				LogManager.sharedManager.Log("AdNetworkFetchInterstitialLogDetail:" + successResult.text);

				JSONObject json = new JSONObject(successResult.text);
				
				// If the body parses to null JSON, control falls through to onSuccess with an ad
				// whose fields were not set here.
				if (json != null)
				{
					if (!(json.IsNull))
					{
						JSONObject adswapsObj = json.GetField("ad_swaps");
						
						// Only the first ad_swaps entry is used.
						if (adswapsObj.Count > 0)
						{
							JSONObject adSwap = adswapsObj[0];
							
							JSONObject imageObj = adSwap.GetField(ServerParameters.ImageURL);
							JSONObject actionUrlObj = adSwap.GetField(ServerParameters.ActionURL);
							JSONObject appIdObj = adSwap.GetField("app_id");
							
							ad.ImageURL = imageObj.str;
							ad.AdURL = actionUrlObj.str;
							ad.placement = placement;
							ad.to_app_id = appIdObj.str;
						}

						else
						{
							// With no onFailure callback, an empty ad_swaps array falls through to
							// onSuccess with unset fields.
							if(onFailure != null)
							{
								ad.placement = placement;
								onFailure(ad);
								return;
							}
						}
					}
				}
				
				if(onSuccess != null)
				{
					onSuccess(ad);
				}
				
			}), new ServerRequest.OnFailure(delegate(ServerResponse failureResult) { 
				if(onFailure != null)
				{
					ad.placement = placement;
					onFailure(ad);
				}
			}));
		}

		void displayAd(InterstitialData ad)
		{
			Debug.Log("AdNetworkImageURL:" + ad.ImageURL);

			CachingManager.instance.LoadImageFromCacheOrWeb(ad.ImageURL, this, delegate(Texture2D texture, object sender)
			{
				// When the game is paused with timeScale 0, the loaded image is dropped and not
				// queued for later.
				if (Time.timeScale > 0)
				{
					onShowNetworkInterstitial(texture, ad);
				}
				
			}, delegate(object sender)
			{
				Debug.LogError("Error occured when load remote img file for melriria");
			});
		}

		#region SlidingAd

		void StartShowingSlidingOffers()
		{
			showSlidingAd = true;

			StartCoroutine(SlidingAdAppearanceTimer());
		}

		public void PauseShowingSlidingOffers()
		{
			// Pausing only clears the flag. The timer keeps running, so ticks while paused are
			// skipped, not delayed.
			showSlidingAd = false;
		}

		public void ContinueShowingSlidingOffers()
		{
			showSlidingAd = true;
		}

		private IEnumerator SlidingAdAppearanceTimer()
		{
			// Runs for as long as this component's coroutines run.
			while (true)
			{
				yield return new WaitForSeconds(SHOW_SLIDING_AD_DELAY);

				if (showSlidingAd)
				{
					ShowSlidingAd();
				}
			}
		}

		void ShowSlidingAd()
		{
			Debug.Log("Showing sliding ad!");

			AdManager.instance.fetchSlidingAd(player, onSlidingIconReceived);

			InterstitialManager.sharedManager().reportSlidingAdCalled(player);
		}
		
		void onSlidingIconReceived(AdData slidingData)
		{
			if (!string.IsNullOrEmpty(slidingData.ImageURL))
			{
				displaySliderAd(slidingData);
			}
		}
		
		void displaySliderAd(AdData ad)
		{
			Debug.Log("SliderImageURL: " + ad.ImageURL);

			slidingAd = ad;

			CachingManager.instance.LoadImageFromCacheOrWeb(ad.ImageURL, this, delegate(Texture2D texture, object sender)
			{
				StartCoroutine(displaySliderAdRutine(texture, sender));
			}, 
            delegate(object sender) {
                Debug.LogError("Error occured when load remote img file for slider ad");
            });
		}

		IEnumerator displaySliderAdRutine(Texture2D texture, object sender)
		{
			// Copied at the start, so a later sliding ad that replaces slidingAd does not change
			// what this slider reports.
			AdData sliderAd = slidingAd;

			GameObject adSliderPrefab = ResourceManager.sharedManager.LoadPrefab("AdSlider");
			GameObject adSlider = GameObject.Instantiate(adSliderPrefab);
			AdSlider slider = adSlider.GetComponent<AdSlider>();

			slider.loadAd(texture, sliderAd, onSlidingAdClicked);
			slider.ShowSlider(2f);

			InterstitialManager.sharedManager().reportSlidingAdShown(player, sliderAd.Duration_Sec);
			
			// The slider stays up at least 2.5 s: a Duration_Sec of 1 gives 2.5 s, and 10 gives 10
			// s.
			yield return new WaitForSeconds(Mathf.Max(2.5f, sliderAd.Duration_Sec));

			slider.hideSlider(2f);
		}

		void onSlidingAdClicked()
		{
			InterstitialManager.sharedManager().reportSlidingAdClicked(player);
		}

		#endregion
	}
}
