/*
 * Adapts the Chartboost SDK to AdNetwork. Awake subscribes to Chartboost's static events. Display
 * and load-failure events set flags on the status entry keyed by the location's string, and clicks
 * and displays are reported to InterstitialManager. A dismissal logs an analytics event and raises
 * onInterstitialClosed, and the SDK's pause signal pauses or resumes the game through
 * PauseManager. ShowInterstitial resets the placement's status, asks Chartboost to show at the
 * location named by the placement, and reports the request.
 */
using ChartboostSDK;
using LitJson;
using UnityEngine;

namespace MelriRia
{
    public class ChartboostAdNetwork : AdNetwork
    {
        // Use this for initialization        
        void Awake()
        {
            adNetworkId = AdManager.AdNetworkId.Chartboost;
            
            Chartboost.didClickInterstitial += (CBLocation interstitial) =>
            {
                InterstitialManager.sharedManager().reportInterstitialClicked(player, interstitial.ToString(), InterstitialManager.InterstitialSource.CHARTBOOST);
            };
            Chartboost.didDisplayInterstitial += (CBLocation interstitial) =>
            {
                // The lookup needs location.ToString() to equal the placement passed to
                // ShowInterstitial, because that placement is the key the base class created.
                InterstitialDisplayStatus displayStatus = interstitialsStatusDictionary[interstitial.ToString()];
                displayStatus.interstitialDisplayed = true;
                InterstitialManager.sharedManager().reportInterstitialShown(player, interstitial.ToString(), InterstitialManager.InterstitialSource.CHARTBOOST);
                // The callback receives the last requested placement, not the location that was
                // displayed.
                onInterstitialShow(adNetworkId, lastInterstitialPlacement);
            };
            Chartboost.didDismissInterstitial += (CBLocation interstitial) =>
            {
                AnalyticsManager.instance.reportEvent(ConstString.EVENT_CHARTBOOST_INTERSTITIALDISMISSED, null);
                onInterstitialClosed(adNetworkId, lastInterstitialPlacement);
            };
            Chartboost.onPause += (bool paused) =>
            {
                if (paused) {
                    // Pauses and resumes under the CHARTBOOST key.
                    PauseManager.sharedManager ().Pause (ConstString.CHARTBOOST);
                } else {
                    PauseManager.sharedManager ().UnPause (ConstString.CHARTBOOST);
                }
            };
            Chartboost.didFailToLoadInterstitial += (CBLocation cbLocation, CBImpressionError error) =>
            {
                InterstitialDisplayStatus displayStatus = interstitialsStatusDictionary[cbLocation.ToString()];
                displayStatus.interstitialLoadFailed = true;
                onInterstitialLoadFailed(adNetworkId, lastInterstitialPlacement);
            };
        }

        // Use this for initialization
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            
        }

        public override void ShowInterstitial (string placement)
        {
            // Runs before showInterstitial so the status entry exists when Chartboost's callbacks
            // look it up.
            base.ShowInterstitial (placement);
            Chartboost.showInterstitial(CBLocation.locationFromName(placement));
            InterstitialManager.sharedManager().reportInterstitialCalled(player, placement, InterstitialManager.InterstitialSource.CHARTBOOST);		
        }
    }
}
