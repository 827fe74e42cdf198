/*
 * Holds the app's settings, entered in the Unity inspector, and exposes them as IGameConfig
 * through the static data property. Awake must run before other code reads that property: it
 * publishes this instance, clamps the starting balance, copies the Android values into the
 * per-platform service keys, indexes placements by name, starts an analytics session, and indexes
 * asset bundles and stage requirements by name. The lookup methods then read those dictionaries:
 * they return empty or null for unknown placements and requirements but throw for unknown asset
 * bundle names. The serializable classes at the end describe the list entries edited in the
 * inspector.
 */
using MelriRia.GUI;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using BestHTTP;
using LitJson;

namespace MelriRia
{
    public partial class GameConfig : MonoBehaviour, IGameConfig
    {
        // Application Versioning
        readonly string _app_version = "18.4.1";
        readonly string _appLovin_sdk_key = "YOUR_APPLOVIN_SDK_KEY";
        readonly string _appsFlyer_dev_key = "YOUR_APPSFLYER_DEV_KEY";

        [Tooltip("ID of the app when built, will get appended as com.lanvirel.<appid>")]
        public string app_id;
        [Tooltip("The text displayed under the icon on mobile devcies")]
        public string app_name;
        [Tooltip("A path within the project specifing where to get splash screens and icons")]
        public string content_path;
        public string appsFlyer_android_googlePlay_link;
        public string appsFlyer_ios_appStore_link;
        public string fb_like_link;
        [Tooltip("A public key given by google play, used to make purchases")]
        public string android_public_key;
        [Tooltip("The iOS app number from the app store, used to make purchases")]
        public string ios_sku;
        [Tooltip("An app id given by facebook, used to contact facebook")]
        public string facebook_app_id;
        public string amazon_flurry_api_key;
        public string android_flurry_api_key;
        public string ios_flurry_api_key;
        public string amazon_chartboost_app_id;
        public string amazon_chartboost_app_signature;
        public string android_chartboost_app_id;
        public string android_chartboost_app_signature;
        public string ios_chartboost_app_id;
        public string ios_chartboost_app_signature;
        public string ios_appsflyer_app_id;
        public string android_unity_ads_game_id;
        public string ios_unity_ads_game_id;
        public string one_signal_app_id;
        public string one_signal_google_project_id;
        public bool useExperimentalAdmobMediation;
        public string experimentalAdmobMediationAdID;
        public List<AdMobPlacementConfiguration> android_admob_configuration;
        public List<AdMobPlacementConfiguration> ios_admob_configuration;
        public List<FBAudiencePlacementConfiguration> FBAudience_configuartion;
        public string google_analytics_id;
        public bool hasLobby;
        public bool hasFeaturedMachineFromServer;
        public float collectHourDuration;
        public bool isPortrait;

        // The third party services Object which other class should access from the GameConfig
        public string APP_VERSION { get { return app_version; } }
        /// <summary>
        /// Fixed in code, unlike the inspector fields; APP_VERSION reads through this property.
        /// </summary>
        public string app_version { get { return _app_version; } }
        public string APPLOVIN_SDK_KEY { get { return _appLovin_sdk_key; } }
        public string APP_ID { get { return app_id; } }
        public string FB_APP_ID { get { return facebook_app_id; } }
        /// <summary>
        /// These auto-properties with private setters stay null until Awake fills them from the
        /// Android fields or the dev key field.
        /// </summary>
        public string FLURRY_API_KEY { get; private set; }
        public string CB_APP_ID { get; private set; }
        public string CB_APP_SIGNATURE { get; private set; }
        public string APPSFLYER_DEV_KEY { get; private set; }
        public string APP_NAME { get { return app_name; } }
        public string APPSFLYER_iOS_APP_ID { get { return ios_appsflyer_app_id; } }
        public string UNITY_ADS_GAME_ID { get; private set; }
        public string ONE_SIGNAL_APP_ID { get { return one_signal_app_id; } }
        public string ONE_SIGNAL_GOOGLE_PROJECT_NUMBER { get { return one_signal_google_project_id; } }
        public string ADMOB_AD_UNIT_ID { get; private set; }//not used anymore
        public bool USE_EXPERIMENTAL_ADMOB_MEDIATION { get { return useExperimentalAdmobMediation; } }
        public string EXPERIMENTAL_ADMOB_MEDIATION_AD_ID { get { return experimentalAdmobMediationAdID; } }
        /// <summary>
        /// Filled in Awake from the Android placement list only, keyed by placement name.
        /// </summary>
        public Dictionary<string, AdMobPlacementConfiguration> ADMOB_CONFIGURATION { get; private set; }

        public Dictionary<string, FBAudiencePlacementConfiguration> FBAUDIENCE_CONFIGURATION { get; private set; }
        public string GOOGLE_ANALYTICS_ID { get { return google_analytics_id; } }

        /// <summary>
        /// LIFESTREET
        /// </summary>
        public LifestreetConfiguration lifestreetConfiguration = new LifestreetConfiguration();
        /// <summary>
        /// These read straight from lifestreetConfiguration, whose defaults turn integration and
        /// the tracker off and leave every string empty.
        /// </summary>
        public bool HAS_LIFESTREET_INTEGRATION { get { return lifestreetConfiguration.useLifestreetAdIntegration; } }
        public string LIFESTREET_TAG_KEY { get { return lifestreetConfiguration.lifestreetTagKey; } }
        public string LIFESTREET_TAG_SLOT { get { return lifestreetConfiguration.lifestreetTagSlot; } }
        public string LIFESTREET_TAG_SITE { get { return lifestreetConfiguration.lifestreetTagSite; } }

        public bool HAS_LIFESTREET_TRACKER { get { return lifestreetConfiguration.useLifestreetTracker; } }
        public string LIFESTREET_TRACKER_URL_APPSTART { get { return lifestreetConfiguration.lifestreetTrackerURL_APPSTART; } }
        public string LIFESTREET_TRACKER_URL_PURCHASE { get { return lifestreetConfiguration.lifestreetTrackerURL_PURCHASE; } }


        [Tooltip("Should we add collect component to the app")]
        public bool hasCollectComponent = true;
        public bool HAS_LOBBY { get { return hasLobby; } }
        public bool HAS_COLLECT_COMPONENT { get { return hasCollectComponent; } }
        public bool HAS_FEATURED_MACHINE_FROM_SERVER { get { return hasFeaturedMachineFromServer; } }
        public float collectHoursDuration { get { return collectHourDuration; } }

        // the stage in which the game starts from (if no other content will be chosen) and also the stage that must be the first one
        public string FIRST_STAGE { get { return AssetBundles[0].name; } }
        public bool IS_PORTRAIT { get { return isPortrait; } }

        [Tooltip("A folder used to pull shared assets into resources before pulling from root Content")]
        public string sharedPrefabsFolder = string.Empty;
        // Assets Bundles configurations.  List of Asset Bundles in the Content folder
        public List<AssetBundleConfiguration> AssetBundles;
        public List<AssetBundleConfiguration> ASSET_BUNDLE_CONFIGURATIONS { get { return AssetBundles; } }

        // Stage Requirements List
        public List<StageRequirements> stageRequirements;
        public List<StageRequirements> STAGES_REQUIREMENTS { get { return stageRequirements; } }
        /// <summary>
        /// A zero or negative multiplier from the inspector reads as 1, so an unset field, which
        /// serializes as 0, yields 1.
        /// </summary>
        public float MULTIPLIER_OF_BASE_SCORE_FACTOR_FOR_LEVELING { get {
                if (multiplyBaseScoreNeededForLevelingBy <= 0)
                    return 1;
                else
                    return multiplyBaseScoreNeededForLevelingBy;
            } }

        //Starting balance
        [Tooltip("Starting coins balance given to the player")]
        public int startingBalance = 1000;
        /// <summary>
        /// When read after Awake, this value lies between 1000 and 10000.
        /// </summary>
        public int STARTING_BALANCE { get { return startingBalance; } }


        // Disable ads to new player:
        public bool disableAdsToNewPlayer = false;
        public bool DISABLE_ADS_TO_NEW_PLAYER { get { return disableAdsToNewPlayer; } }

        /// <summary>
        /// Both dictionaries are built in Awake, and lookups through them before then throw
        /// NullReferenceException.
        /// </summary>
        private Dictionary<string, AssetBundleConfiguration> assetBundleConfigurations;
        private Dictionary<string, StageRequirements> stageRequirementsDictionary;
        public ProgressiveJackpotConfiguration progressiveJackpotConfiguration = new ProgressiveJackpotConfiguration();
        public ProgressiveJackpotConfiguration PROGRESSIVE_JACKPOT_CONFIGURATION { get { return progressiveJackpotConfiguration; } }
        // methods

        /// <summary>
        /// Gets the stage configuration.
        /// </summary>
        /// <returns>The stage configuration.</returns>
        /// <param name="stageName">Stage name.</param>
        public AssetBundleConfiguration getStageConfiguration(string stageName)
        {
            // The indexer throws KeyNotFoundException for a name not listed in AssetBundles;
            // getStageRequirements returns null instead.
            return assetBundleConfigurations[stageName];
        }

        /// <summary>
        /// Returns null for a stage that has no requirement entry, so callers must check the
        /// result.
        /// </summary>
        public StageRequirements getStageRequirements(string stageName)
        {
            if (stageRequirementsDictionary.ContainsKey(stageName))
                return stageRequirementsDictionary[stageName];
            else
                return null;
        }

        /// <summary>
        /// Returns an empty string when the placement has no entry. The lookup covers only the
        /// placements built from the Android list in Awake.
        /// </summary>
        public string getAdMobAdUnitId(string placement)
        {
            string adUnitId = string.Empty;

            if (ADMOB_CONFIGURATION.ContainsKey(placement))
            {
                AdMobPlacementConfiguration configuration = ADMOB_CONFIGURATION[placement];
                adUnitId = configuration.adUnitId;
            }

            return adUnitId;
        }

        /// <summary>
        /// Follows the same pattern: an unknown placement yields an empty string.
        /// </summary>
        public string getFBAudiencePlacementID(string placement)
        {
            string returnValue = string.Empty;
            if (FBAUDIENCE_CONFIGURATION.ContainsKey(placement))
            {
                FBAudiencePlacementConfiguration configuration = FBAUDIENCE_CONFIGURATION[placement];
                returnValue = configuration.adPlacementId;
            }

            return returnValue;
        }

        public int numberOfPacks
        {
            get
            {
                // For example, an inspector value of 20 reads as 12, and a value of 3 reads as 6.
                return Mathf.Clamp(_numberOfPacks, 6, 12);
            }
        }
        [SerializeField]
        private bool _hasStageLoader = false;
        public bool HAS_STAGE_LOADER
        {
            get { return _hasStageLoader; }
        }

        [SerializeField]
        private float multiplyBaseScoreNeededForLevelingBy;
        [SerializeField]
        private int _numberOfPacks = 6;

        private static string advertisingIdentifier;
        private static string vendorIdentifier;

        /// <summary>
        /// The setter casts to GameConfig, so assigning any other IGameConfig throws
        /// InvalidCastException. The getter returns null until a GameConfig has run Awake.
        /// </summary>
        public static IGameConfig data
        {
            get { return _gameConfigData; }
            set { _gameConfigData = (GameConfig)value; }
        }

        private static GameConfig _gameConfigData = null;

        /// <summary>
        /// Gathers identifiers in a fixed order. First come seventeen inspector strings, added even
        /// when null or empty. Then come each non-empty ad unit id from the Android list, followed
        /// by those from the iOS list.
        /// </summary>
        public List<string> getUniqueIDS()
        {
            List<string> ret = new List<string>();

            ret.Add(app_id);
            ret.Add(app_name);
            ret.Add(android_public_key);
            ret.Add(ios_sku);
            ret.Add(facebook_app_id);
            ret.Add(amazon_flurry_api_key);
            ret.Add(android_flurry_api_key);
            ret.Add(ios_flurry_api_key);
            ret.Add(amazon_chartboost_app_id);
            ret.Add(amazon_chartboost_app_signature);
            ret.Add(android_chartboost_app_id);
            ret.Add(android_chartboost_app_signature);
            ret.Add(ios_chartboost_app_id);
            ret.Add(ios_chartboost_app_signature);
            ret.Add(android_unity_ads_game_id);
            ret.Add(ios_unity_ads_game_id);
            ret.Add(google_analytics_id);
            foreach (AdMobPlacementConfiguration adUnit in android_admob_configuration)
            {
                if (!string.IsNullOrEmpty(adUnit.adUnitId))
                {
                    ret.Add(adUnit.adUnitId);
                }
            }
            foreach (AdMobPlacementConfiguration adUnit in ios_admob_configuration)
            {
                if (!string.IsNullOrEmpty(adUnit.adUnitId))
                {
                    // The switch has only a default branch, so every non-empty iOS ad unit id is
                    // added whatever its placement.
                    switch (adUnit.placement)
                    {
                        default:
                            ret.Add(adUnit.adUnitId);
                            break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Caches the identifier after the first lookup that succeeds through the Unity activity
        /// and the plugin class. Any exception, including one on a non-Android platform, is
        /// swallowed and leaves the value null. That null is returned, and the next call tries the
        /// lookup again.
        /// </summary>
        public static string getAdvertisingIdentifier()
        {
            if (advertisingIdentifier != null)
            {
                return advertisingIdentifier;
            }
            else
            {
                // Android Advertising Identifier
                try
                {
                    using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
                        AndroidJavaClass pluginClass = new AndroidJavaClass("com.infallible.unityadvertisingidentifier.UnityAdvertisingIdentifier");
                        AndroidJavaObject pluginInstance = pluginClass.CallStatic<AndroidJavaObject>("getInstance", currentActivity);
                        advertisingIdentifier = pluginInstance.Call<string>("getAdvertisingIdentifier").ToString();
                    }
                }
                catch
                {
                }
                LogManager.sharedManager.Log("TESS advertising id: " + advertisingIdentifier);
                return advertisingIdentifier;
            }
        }

        /// <summary>
        /// Never queries the device: the first call caches an empty string, and every call returns
        /// that string.
        /// </summary>
        public static string getVendorIdentifier()
        {
            if (vendorIdentifier != null)
            {
                return vendorIdentifier;
            }
            else
            {
                vendorIdentifier = string.Empty;
                return vendorIdentifier;
            }

        }


        /// <summary>
        /// Publishing this instance first lets data answer as soon as Awake starts, before the
        /// dictionaries below exist.
        /// </summary>
        void Awake()
        {
            _gameConfigData = this;

            // For example, 500 becomes 1000 and 25000 becomes 10000.
            startingBalance = Mathf.Clamp(startingBalance, 1000, 10000);//1000-10000

            ADMOB_CONFIGURATION = new Dictionary<string, AdMobPlacementConfiguration>();
            FBAUDIENCE_CONFIGURATION = new Dictionary<string, FBAudiencePlacementConfiguration>();

            // The per-platform keys here always take the Android values.
            CB_APP_ID = android_chartboost_app_id;
            CB_APP_SIGNATURE = android_chartboost_app_signature;
            FLURRY_API_KEY = android_flurry_api_key;
            APPSFLYER_DEV_KEY = _appsFlyer_dev_key;
            UNITY_ADS_GAME_ID = android_unity_ads_game_id;
            // This must come after the two dictionaries are created above, because both builders
            // add entries into them.
            buildAdMobConfiguration(android_admob_configuration);
            BuildFBAudienceConfiguration(FBAudience_configuartion);

            
            AnalyticsManager.sharedManager().startSession();
            AnalyticsManager.sharedManager().reportEvent("Sessions_Start", null);
            assetBundleConfigurations = new Dictionary<string, AssetBundleConfiguration>();

            // Dictionary.Add throws ArgumentException on a duplicate bundle name, so names must be
            // unique; stage names in the loop below follow the same rule.
            foreach (AssetBundleConfiguration abConfig in ASSET_BUNDLE_CONFIGURATIONS)
            {
                assetBundleConfigurations.Add(abConfig.name, abConfig);
            }

            stageRequirementsDictionary = new Dictionary<string, StageRequirements>();

            foreach (StageRequirements requirement in stageRequirements)
            {
                stageRequirementsDictionary.Add(requirement.stageName, requirement);
            }
        }

        /// <summary>
        /// Skips entries whose placement is null or empty. A repeated placement throws
        /// ArgumentException from Add, and every other entry reaches the single default branch.
        /// </summary>
        private void buildAdMobConfiguration(List<AdMobPlacementConfiguration> admobConfiguration)
        {
            foreach (var item in admobConfiguration)
            {
                if (!string.IsNullOrEmpty(item.placement))
                {
                    switch (item.placement)
                    {
                        default:
                            ADMOB_CONFIGURATION.Add(item.placement, item);
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Uses the same rules as the AdMob builder: blank placements are skipped, and a duplicate
        /// placement throws.
        /// </summary>
        private void BuildFBAudienceConfiguration(List<FBAudiencePlacementConfiguration> fbAudienceConfiguration)
        {
            foreach (var item in fbAudienceConfiguration)
            {
                if (!string.IsNullOrEmpty(item.placement))
                {
                    FBAUDIENCE_CONFIGURATION.Add(item.placement, item);
                }
            }
        }
    }

    /// <summary>
    /// An inspector entry for one content bundle. Its name is the key used by
    /// getStageConfiguration, and FIRST_STAGE reads the first entry in the list.
    /// </summary>
    [System.Serializable]
    public class AssetBundleConfiguration
    {
        [Tooltip("name of the Asset Bundle, be the same as the name in the 'Content' folder, will also be used when loading content using the resource request tag")]
        public string name;
        [Tooltip("version of the Asset Bundle, version 0 will keep files in resources any version higher than 0 will be downloaded from S3")]
        public int version;
        public AssetBundleType assetBundleType;
        public bool loadFromScene;
        public string sceneFilePath;
        [Tooltip("specific version on WebGL platform if the version is 0, serves the same porpuse as version")]
        public int webGLVersion;
        [Tooltip("an option that adds the needed content of the bundle into resources disregarding version number")]
        public bool addStageWithoutContent = false;
        [Tooltip("preloaded bundles are automatically downloaded on startup to be chached for later usage")]
        public bool preload = false;

        /// <summary>
        /// Returns only the general version field; webGLVersion is not consulted here.
        /// </summary>
        public int getVersion()
        {
            return version;
        }
    }

    [Serializable]
    public class LifestreetConfiguration
    {
        public bool useLifestreetAdIntegration = false;
        public bool useLifestreetTracker = false;
        public string lifestreetTagSite = string.Empty;
        public string lifestreetTagKey = string.Empty;
        public string lifestreetTagSlot = string.Empty;
        public string lifestreetTrackerURL_APPSTART = string.Empty;
        public string lifestreetTrackerURL_PURCHASE = string.Empty;
    }

    /// <summary>
    /// The placement becomes the dictionary key, and adUnitId is what getAdMobAdUnitId returns for
    /// it.
    /// </summary>
    [System.Serializable]
    public class AdMobPlacementConfiguration
    {
        public string placement;
        public string adUnitId;
    }

    [System.Serializable]
    public class FBAudiencePlacementConfiguration
    {
        /// <summary>
        /// The placement is the key for FBAUDIENCE_CONFIGURATION, and adPlacementId is what
        /// getFBAudiencePlacementID returns.
        /// </summary>
        public string placement;
        public string adPlacementId;
    }
    /// <summary>
    /// By default there is no progressive jackpot, and the rise interval is 0.25 seconds.
    /// </summary>
    [System.Serializable]
    public class ProgressiveJackpotConfiguration
    {
        public bool hasProgressiveJackpot = false;

        public ProgressiveJackpotParams[] progressiveJackpots;
        public float jackpotRiseIntervalSeconds = 0.25f;
    }
}
