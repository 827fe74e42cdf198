/*
 * Keeps one object that lasts across scene loads and answers AdMob custom interstitial requests.
 * Create spawns the object, Awake keeps the first instance and destroys any later copy, and Start
 * registers the instance with AdMobCustomInterstitial as its callback. Every request is reported
 * as loaded at once, and the show and lifecycle calls do nothing.
 */
using UnityEngine;
using GoogleMobileAds;

namespace MelriRia
{
    public class AdMobMediationEventManager : MonoBehaviour, IAdMobCustomInterstitial
    {
        static AdMobMediationEventManager _instance;
        public static AdMobMediationEventManager instance
        {
            get
            {
                return _instance;
            }
        }
        public static void Create()
        {
            GameObject go = new GameObject(ConstString.ADMOB_MEDIATIONEVENTMANAGER_ADD);
            go.AddComponent<AdMobMediationEventManager>();
        }

        // Use this for initialization
        void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
                // Returning here stops the duplicate from replacing the stored instance.
                return;
            }
            _instance = this;
        }

        // Use this for initialization
        void Start()
        {
            AdMobCustomInterstitial.connectCallBack(this);
        }


        public void requestInterstitialAd(AdMobCustomInterstitialRequest request)
        {
            // No content is fetched; the request is reported as loaded straight away.
            request.onAdLoaded();
        }

        public void showInterstitial()
        {
        }

        public void onDestroy()
        {
        }

        public void onPause()
        {
        }

        public void onResume()
        {
        }
    }
}
