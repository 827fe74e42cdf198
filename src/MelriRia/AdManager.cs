/*
 * Runs ad and promotion display as a lazily created singleton component that, on Awake, adds one
 * component per ad network to its own GameObject and relays their interstitial events to its own
 * callbacks. Server requests fill in the per-placement network order, the ad click URL and "more
 * games" action, the ads-enabled flag, the more-games tiles and the sliding ad. ShowInterstitial
 * walks a copy of the placement's order and shows the first valid network that has an interstitial
 * ready. A downloaded sale promo image is held back while startTransition/endTransition bracket a
 * transition and delivered afterwards. setPlayer should be called before ShowInterstitial when
 * new-player filtering is enabled, and preFetchMoreGames must fill the tile data before
 * showMoreGames can show anything.
 */
using System;
using BestHTTP;
using UnityEngine;
using Object = UnityEngine.Object;
using System.Collections;
using System.Collections.Generic;
using ChartboostSDK;
using Vectrosity;

namespace MelriRia
{
    public partial class AdManager : MonoBehaviour
    {
        /// <summary>
        /// Member names must match the server's strings exactly, because getAdNetworksPriority
        /// turns them into values with a case-sensitive Enum.Parse.
        /// </summary>
        public enum AdNetworkId
        {
            Chartboost,
            MelriRia,
            AppLovin,
            AdMob,
            FBAudience,
        }

        /// <summary>
        /// The player is used for server requests and for the new-player check in ShowInterstitial;
        /// setPlayer also hands it to every registered network.
        /// </summary>
        private IPlayer m_player;

        /// <summary>
        /// These plain delegates fire when any network reports a show or close; which network and
        /// placement it was is not passed on.
        /// </summary>
        public Action onInterstitialShow;
        public Action onInterstitialClosed;

        /// <summary>
        /// This event is raised only when the MelriRia network asks to draw its own interstitial,
        /// and the texture and data are forwarded unchanged.
        /// </summary>
        public event Action<Texture2D, InterstitialData> onShowNetworkInterstital;
        /// <summary>
        /// Receives the sale promo texture, either straight from onPromoImageLoaded or later from
        /// endTransition.
        /// </summary>
        public event Action<Texture2D> onSalePromoDisplay;
        /// <summary>
        /// Raised only for promotion data that reports itself ready to display.
        /// </summary>
        public event Action<IPromotionData, string> onShowPromotion;

        public const string DEFAULT_AD_URL = "";
        public const bool DEFAULT_SD_DISPLAY_ADS = true;
        /// <summary>
        /// Compared with the server's "messageType" value in onLoadAdUrlComplete to pick
        /// moreGamesAction.
        /// </summary>
        public const string OPEN_URL_ACTION_STRING = "openurl";
        public const string OPEN_CHARTBOOST_MORE_APPS_STRING = "openchartboostmoreapps";
        /// <summary>
        /// showPromotionByPromotionType and onPromotionDataLoadFinish compare against literal
        /// strings equal to these three values.
        /// </summary>
        public const string SLIDING_PACK_PROMOTION = "slider_pack_promotion";
        public const string SINGLE_PACK_PROMOTION = "single_pack_promotion";
        public const string FACEBOOK_CONNECT_PROMOTION = "fb_connection_promotion";

        /// <summary>
        /// Each promotion type has one holder that is reused, so every showPromotion of that type
        /// reloads the same instance.
        /// </summary>
        public SinglePackDealData singlePackData = new SinglePackDealData();
        private FacebookPromotionData facebookPromotionData = new FacebookPromotionData();
        private SlidingOfferDealData slidingOfferDealData = new SlidingOfferDealData();
        /// <summary>
        /// Name given to the GameObject that Create builds for the singleton.
        /// </summary>
        private static readonly string MANAGER_OBJECT_NAME = "Ad Manager";
        public static readonly string EXIT_MACHINE_PLACEMENT = "exit_machine";
        public static readonly string STORE_CLOSED_PLACEMENT = "store_closed";
        public static readonly string PURCHASE_CANCELLED_PLACEMENT = "purchase_cancelled";
        public static readonly string ENTER_MACHINE_SLIDER_PLACEMENT = "enter_machine_slider";

        /// <summary>
        /// Starting at MinValue lets the first openSalePromo pass the one-day check.
        /// </summary>
        private DateTime _lastSalePromoShownTime = DateTime.MinValue;
        private string _salePromoImageURL;
        private string _resourceRequestTag = string.Empty;
        /// <summary>
        /// Tile list and background URL are both set by preFetchMoreGames, and hasMoreGamesData
        /// needs both.
        /// </summary>
        private List<MoreGamesTileData> _moreGamesTilesList;
        private string _moreGamesBackground;
        /// <summary>
        /// Reset by showMoreGames and set by onCantOpenMoreGamesScreen, so that fallback runs once
        /// per showMoreGames even if several downloads fail.
        /// </summary>
        private bool _alreadyShowMoreGames;
        
        /// <summary>
        /// Holds a promo texture that arrived during a transition until endTransition shows it.
        /// </summary>
        private Texture2D _cachedSalePromoTexture;

        /// <summary>
        /// Set between startTransition and endTransition; while it is true, onPromoImageLoaded
        /// defers the promo.
        /// </summary>
        private bool _inTransition;
        private bool _waitingToShowSalePromo;
        /// <summary>
        /// Keeps openSalePromo from starting a second download while one is running; both the
        /// success and failure callbacks clear it.
        /// </summary>
        private bool _salePromoIsLoading;

        private AdMobCustomInterstitial _adMobInterstitial;
        /// <summary>
        /// Default order, the same for all four placements, used until getAdNetworksPriority
        /// replaces a placement's list. Any other placement must be fetched before
        /// ShowInterstitial(placement, false), since PreShowInterstitialCoroutine indexes this
        /// dictionary directly.
        /// </summary>
        private Dictionary<string, List<AdNetworkId>> _adNeworksPriorityByPlacement = new Dictionary<string, List<AdNetworkId>>()
        {
            { "placement_1", new List<AdNetworkId>() { AdNetworkId.Chartboost, AdNetworkId.MelriRia, AdNetworkId.AppLovin, AdNetworkId.AdMob, AdNetworkId.FBAudience } },
            { "placement_2", new List<AdNetworkId>() { AdNetworkId.Chartboost, AdNetworkId.MelriRia, AdNetworkId.AppLovin, AdNetworkId.AdMob, AdNetworkId.FBAudience } },
            { "placement_3", new List<AdNetworkId>() { AdNetworkId.Chartboost, AdNetworkId.MelriRia, AdNetworkId.AppLovin, AdNetworkId.AdMob, AdNetworkId.FBAudience } },
            { "placement_4", new List<AdNetworkId>() { AdNetworkId.Chartboost, AdNetworkId.MelriRia, AdNetworkId.AppLovin, AdNetworkId.AdMob, AdNetworkId.FBAudience } },
        };

        /// <summary>
        /// Filled once in Awake with one component per AdNetworkId.
        /// </summary>
        private Dictionary<AdNetworkId, AdNetwork> _adNetworks = new Dictionary<AdNetworkId, AdNetwork>();

        private static AdManager _instance;

        private string _adUrl;
        private string _adAppID;
        private bool _shouldDisplayAds;

        private MoreGamesAction _moreGamesAction;

        public enum MoreGamesAction
        {
            OPEN_URL_ACTION,
            OPEN_CHARTBOOST_MORE_APPS
        }

        /// <summary>
        /// Lazy singleton: a missing or destroyed instance (Unity's overloaded == treats destroyed
        /// objects as null) leads to a fresh GameObject being created.
        /// </summary>
        public static AdManager instance
        {
            get
            {
                if (_instance == null)
                    _instance = Create();

                return _instance;
            }
        }

        /// <summary>
        /// Also true before instance is first accessed, not only after destruction.
        /// </summary>
        public static bool wasDestroyed
        {
            get
            {
                if (_instance == null)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Counts the handlers subscribed to onSalePromoDisplay.
        /// </summary>
        public int getNumberOfSubscribers()
        {
            return onSalePromoDisplay.GetInvocationList().Length;
        }

        /// <summary>
        /// Stores the tag and passes it to each network already registered; all networks are
        /// registered in Awake.
        /// </summary>
        public void setResourceRequestTag(string resourceRequestTag)
        {
            _resourceRequestTag = resourceRequestTag;

            foreach (AdNetwork adNetwork in _adNetworks.Values)
            {
                adNetwork.SetResourceRequestTag(_resourceRequestTag);
            }
        }

        /// <summary>
        /// An id with no registered network raises KeyNotFoundException; Awake registers all five.
        /// </summary>
        public AdNetwork getAdNetwork(AdNetworkId adNetworkID)
        {
            return _adNetworks[adNetworkID];
        }

        /// <summary>
        /// AddComponent runs Awake at once on an active GameObject, so the networks are already
        /// registered when instance returns.
        /// </summary>
        private static AdManager Create()
        {
            GameObject newObject = new GameObject(MANAGER_OBJECT_NAME);
            AdManager newManager = newObject.AddComponent<AdManager>();

            return newManager;
        }

        /// <summary>
        /// Gives the player to every network so their own requests use the same player as this
        /// manager.
        /// </summary>
        public void setPlayer(IPlayer player)
        {
            m_player = player;
            foreach (AdNetwork adNetwork in _adNetworks.Values)
            {
                adNetwork.SetPlayer(player);
            }
        }

        /// <summary>
        /// openSalePromo does nothing while this URL is null or empty.
        /// </summary>
        public void setSalePromoImageURL(string salePromoImageURL)
        {
            _salePromoImageURL = salePromoImageURL;
        }

        // Accessors
        public string adUrl
        {
            get => _adUrl;
            private set => _adUrl = value;
        }

        public string AdAppID
        {
            get => _adAppID;
            private set => _adAppID = value;
        }

        public bool shouldDisplayAds
        {
            get => _shouldDisplayAds;
            private set => _shouldDisplayAds = value;
        }

        public MoreGamesAction moreGamesAction
        {
            get => _moreGamesAction;
            private set => _moreGamesAction = value;
        }

        /// <summary>
        /// Defaults until the server replies: ads enabled and an empty click URL; moreGamesAction
        /// stays at its first value, OPEN_URL_ACTION.
        /// </summary>
        void Awake()
        {
            adUrl = string.Empty;
            shouldDisplayAds = true;
            RegisterAdNetworks();
        }

        /// <summary>
        /// Order of registration does not affect display order; that comes from the per-placement
        /// priority lists.
        /// </summary>
        private void RegisterAdNetworks()
        {
            RegisterAdNetwork<ChartboostAdNetwork>(AdNetworkId.Chartboost);
            RegisterAdNetwork<MelriRiaAdNetwork>(AdNetworkId.MelriRia);
            RegisterAdNetwork<AppLovinAdNetwork>(AdNetworkId.AppLovin);
            RegisterAdNetwork<AdMobAdNetwork>(AdNetworkId.AdMob);
            RegisterAdNetwork<FacebookAudienceAdNetwork>(AdNetworkId.FBAudience);

            // Only the MelriRia network gets the extra subscription that forwards its self-drawn
            // interstitial.
            MelriRiaAdNetwork melriRiaAdNetwork = _adNetworks[AdNetworkId.MelriRia] as
                MelriRiaAdNetwork;

            melriRiaAdNetwork.onShowNetworkInterstitial += OnShowNetworkInterstitial;
        }

        /// <summary>
        /// Each network is a component on the manager's own GameObject, so it shares that object's
        /// lifetime; registering the same id twice would throw from Dictionary.Add.
        /// </summary>
        private void RegisterAdNetwork<T>(AdNetworkId adNetworkId) where T : AdNetwork
        {
            AdNetwork adNetwork = gameObject.AddComponent<T>();
            _adNetworks.Add(adNetworkId, adNetwork);
            adNetwork.onInterstitialShow += OnInterstitialShow;
            adNetwork.onInterstitialClosed += OnInterstitialClosed;
            adNetwork.onInterstitialLoadFailed += OnInterstitialLoadFailed;
        }

        private void OnShowNetworkInterstitial(Texture2D texture, InterstitialData interstitialData)
        {
            if (onShowNetworkInterstital != null)
            {
                onShowNetworkInterstital(texture, interstitialData);
            }
        }

        /// <summary>
        /// adNetworkId and placement are dropped; listeners only learn that some interstitial
        /// appeared.
        /// </summary>
        private void OnInterstitialShow(AdNetworkId adNetworkId, string placement)
        {
            if (onInterstitialShow != null)
            {
                onInterstitialShow();
            }
        }

        private void OnInterstitialClosed(AdNetworkId adNetworkId, string placement)
        {
            if (onInterstitialClosed != null)
            {
                onInterstitialClosed();
            }
        }

        /// <summary>
        /// Load failures are subscribed to but cause no action here, and ShowInterstitialCoroutine
        /// does not retry.
        /// </summary>
        private void OnInterstitialLoadFailed(AdNetworkId adNetworkId, string placement)
        {

        }

        void Start()
        {
        }

        /// <summary>
        /// Asks the server for the network order of one placement and rebuilds that placement's
        /// list in the order given. onCompletion runs only when the reply parses as JSON; otherwise
        /// it is never called, so a refreshing ShowInterstitial shows nothing.
        /// </summary>
        public void getAdNetworksPriority(string placement, Action onCompletion)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>()
            {
                { "placement", placement}
            };

            ServerRequest request = Reporter.getStandardServerRequestWithParameters(m_player, parameters);

            request.sendRequest("ad_network_order", (ServerResponse www) =>
            {
                LogManager.sharedManager.Log("Ad networks priority: " + www.text);

                JSONObject jsonRoot = new JSONObject(www.text);
                if (jsonRoot)
                {
                    if (!_adNeworksPriorityByPlacement.ContainsKey(placement))
                    {
                        _adNeworksPriorityByPlacement.Add(placement, new List<AdNetworkId>());
                    }

                    // The list is cleared in place instead of being replaced;
                    // PreShowInterstitialCoroutine iterates a copy, so a refresh never changes a
                    // list that a running coroutine is enumerating.
                    _adNeworksPriorityByPlacement[placement].Clear();

                    JSONObject data = jsonRoot.GetField("data");

                    foreach (JSONObject jsonNetworkId in data.list)
                    {
                        try
                        {
                            // Unknown names throw ArgumentException and are skipped, e.g.
                            // ["AdMob","Foo","Chartboost"] gives [AdMob, Chartboost]. Enum.Parse
                            // also accepts numeric strings such as "2" (AppLovin).
                            AdNetworkId adNetworkId = (AdNetworkId)Enum.Parse(typeof(AdNetworkId), jsonNetworkId.str);
                            _adNeworksPriorityByPlacement[placement].Add(adNetworkId);
                        }
                        catch (ArgumentException)
                        {
                            LogManager.sharedManager.LogError(String.Format("Network {0} was not registered.", jsonNetworkId.str));
                        }
                    }

                    if (onCompletion != null)
                    {
                        onCompletion();
                    }
                }
            });
        }

        /// <summary>
        /// Returns the stored list itself, not a copy.
        /// </summary>
        public List<MoreGamesTileData> getMoreGamesTilesList()
        {
            return _moreGamesTilesList;
        }

        /// <summary>
        /// A non-empty tile list is required because showMoreGames only completes once its
        /// finished-tile counter reaches the list's Count.
        /// </summary>
        private bool hasMoreGamesData()
        {
            return _moreGamesTilesList != null && _moreGamesTilesList.Count != 0 && _moreGamesBackground != null;
        }

        /// <summary>
        /// Fallback when the More Games screen cannot be shown. The flag makes several failures
        /// during one showMoreGames produce a single report and a single action.
        /// </summary>
        public void onCantOpenMoreGamesScreen()
        {
            if (!_alreadyShowMoreGames)
            {
                _alreadyShowMoreGames = true;
                reportMoreGamesPress("visit_more_games_button", AdAppID);

                switch (AdManager.instance.moreGamesAction)
                {
                    case MoreGamesAction.OPEN_URL_ACTION:
                        Tools.openUrl(AdManager.instance.adUrl);
                        break;
                    // With the Chartboost action, adUrl is opened when no more-apps content is
                    // cached, and a new cache is requested either way for the next press.
                    case MoreGamesAction.OPEN_CHARTBOOST_MORE_APPS:
                        if (Chartboost.hasMoreApps(CBLocation.Default))
                        {
                            Chartboost.showMoreApps(CBLocation.Default);
                            LogManager.sharedManager.Log("openChartboostMoreApps");
                            AnalyticsManager.sharedManager().reportEvent("openChartboostMoreApps");
                        }
                        else
                        {
                            Tools.openUrl(AdManager.instance.adUrl);
                        }

                        Chartboost.cacheMoreApps(CBLocation.Default);
                        break;
                    default:
                        Tools.openUrl(AdManager.instance.adUrl);
                        break;
                }
            }
        }

        /// <summary>
        /// Starts the background download and every tile download in parallel, then calls
        /// onMoreGamesLoaded from whichever callback finishes last, once every tile is counted and
        /// the background is non-null. With 3 tiles: if the background arrives after the third
        /// tile, the background callback sees 3 == 3 and fires; if the third tile arrives last, the
        /// tile callback fires instead.
        /// </summary>
        public void showMoreGames(System.Action<Texture2D, List<Texture2D>> onMoreGamesLoaded)
        {
            _alreadyShowMoreGames = false;

            // report more games screen showen
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("showMoreGames");

            if (hasMoreGamesData())
            {
                LoadingManager.sharedManager().startLoading(35f, "Loading More Games...");

                Texture2D background = null;

                // This list contains the textures that are in the moregames tiles list, with the transition to that we are sure we get the correct tile apearance
                List<Texture2D> tileTextures = new List<Texture2D>(getMoreGamesTilesList().Count);
                // The list is pre-filled with nulls so each tile callback can write its own slot
                // whatever order the downloads finish in.
                for (int i = 0; i < getMoreGamesTilesList().Count; i++)
                {
                    tileTextures.Add(null);
                }

                // The lambdas share this counter and the captured background variable, so either
                // kind of callback can complete the screen.
                int texturesFinishedDownloading = 0;

                CachingManager.instance.LoadImageFromCacheOrWeb(_moreGamesBackground, this, ((Texture2D texture, object sender) =>
                {
                    background = texture;
                    if (texturesFinishedDownloading == instance.getMoreGamesTilesList().Count)
                    {
                        if (background != null)
                        {
                            LoadingManager.instance.stopLoading();
                            onMoreGamesLoaded(background, tileTextures);
                        }

                    }
                }), ((object sender) =>
                {
                    LogManager.sharedManager.LogError("Error loading more games background texture from MoregamesScreen OnMoreGamesLoaded");
                    LoadingManager.instance.stopLoading();
                    // Clearing the background URL makes hasMoreGamesData false, so later calls go
                    // straight to the fallback until preFetchMoreGames runs again.
                    _moreGamesBackground = null;
                    onCantOpenMoreGamesScreen();
                }));

                int index = 0;
                foreach (MoreGamesTileData tileData in instance.getMoreGamesTilesList())
                {
                    // The tile's index is passed as the sender instead of being captured, because
                    // index keeps changing after the loop; tile 0 therefore writes tileTextures[0]
                    // even if it finishes last.
                    CachingManager.instance.LoadImageFromCacheOrWeb(tileData.ImageURL, index, ((Texture2D texture, object sender) =>
                    {
                        int tileIndex = (int)sender;
                        tileTextures[tileIndex] = texture;
                        texturesFinishedDownloading = texturesFinishedDownloading + 1;
                        if (texturesFinishedDownloading == instance.getMoreGamesTilesList().Count)
                        {
                            if (background != null)
                            {
                                LoadingManager.instance.stopLoading();
                                onMoreGamesLoaded(background, tileTextures);
                            }
                        }

                    }), ((object sender) =>
                    {
                        LogManager.sharedManager.LogError("Error loading more games tile texture from MoregamesScreen OnMoreGamesLoaded");
                        LoadingManager.instance.stopLoading();
                        onCantOpenMoreGamesScreen();
                    }));

                    index++;
                }
            }
            else
            {
                onCantOpenMoreGamesScreen();
            }
        }

        /// <summary>
        /// "wide" and "index" are added only when a tile is given, so screen-level presses send
        /// just the source and app id.
        /// </summary>
        public void reportMoreGamesPress(string source, string app_id, MoreGamesTileData tileData = null)
        {
            LogManager.sharedManager.Log("click_more_games " + app_id);

            var parameters = new Dictionary<string, string>()
            {
                { "source", source},
                { "app_id", app_id},
            };

            if (tileData != null)
            {
                parameters.Add("wide", tileData.isWide.ToString());
                parameters.Add("index", tileData.index.ToString());
            }

            AnalyticsManager.sharedManager().reportEventWithStandardParameters("click_more_games", parameters);
        }



        /// <summary>
        /// Parses the server's more-games reply into tile data and starts caching every tile image
        /// and the background with no callbacks. The tile list and background URL are replaced only
        /// after the whole reply is processed, and only when it parses as JSON.
        /// </summary>
        public void preFetchMoreGames(Player player)
        {
            ServerRequest request = Reporter.getStandardServerRequest(player);

            request.sendRequest("fetch_more_games", (ServerResponse www) =>
            {

                // For process the data we profit that we have it formatted as a tree structure just from the origin
                LogManager.sharedManager.Log("moreGames " + www.text);
                JSONObject jsonData = new JSONObject(www.text);

                if (jsonData)
                {
                    JSONObject moreGames = jsonData.GetField("moreGames");
                    List<MoreGamesTileData> moreGamesDataList = new List<MoreGamesTileData>();

                    for (int i = 0; i < moreGames.Count; i++)
                    {
                        JSONObject moreGame = moreGames[i];
                        JSONObject tileImage = moreGame.GetField("tileImage");
                        JSONObject url = moreGame.GetField("url");
                        JSONObject wide = moreGame.GetField("wide");
                        JSONObject appId = moreGame.GetField("ad_app_id");

                        CachingManager.instance.LoadImageFromCacheOrWeb(tileImage.str, null, null, null);

                        MoreGamesTileData newMoreGamesData = new MoreGamesTileData();
                        newMoreGamesData.GameURL = url.str;
                        newMoreGamesData.ImageURL = tileImage.str;
                        newMoreGamesData.app_id = appId.str;

                        // Only the exact string "true" sets isWide; any other value leaves it
                        // unset.
                        if (wide.str.Equals("true"))
                        {
                            newMoreGamesData.isWide = true;
                        }

                        moreGamesDataList.Add(newMoreGamesData);
                    }

                    JSONObject background = jsonData.GetField("background");
                    if (background != null)
                    {
                        if (background[0] != null)
                        {
                            string backgroundBhk = background[0].str;
                            if (backgroundBhk != null)
                            {
                                CachingManager.instance.LoadImageFromCacheOrWeb(backgroundBhk, this, null, null);
                            }
                        }
                    }

                    _moreGamesTilesList = moreGamesDataList;
                    _moreGamesBackground = background[0].str;
                }
            });
        }

        /// <summary>
        /// onCompletion always runs, even for invalid JSON or an empty "slider_ad" list, and then
        /// receives an AdData with its defaults. Only the first slider entry is used.
        /// </summary>
        public void fetchSlidingAd(IPlayer player, System.Action<AdData> onCompletion)
        {
            ServerRequest request = Reporter.getStandardServerRequest(player);

            request.sendRequest("fetch_sliding_ad", (ServerResponse www) =>
            {

                // For process the data we profit that we have it formatted as a tree structure just from the origin
                LogManager.sharedManager.Log("sliding_ad: " + www.text);
                JSONObject jsonData = new JSONObject(www.text);

                AdData sliderData = new AdData();

                if (jsonData)
                {
                    JSONObject slidingAds = jsonData.GetField("slider_ad");

                    if (slidingAds.Count > 0)
                    {
                        JSONObject newSlidingAd = slidingAds[0];
                        JSONObject image = newSlidingAd.GetField("image");
                        JSONObject url = newSlidingAd.GetField("click_url");
                        JSONObject duration = newSlidingAd.GetField("duration");

                        sliderData.ImageURL = image.str;
                        sliderData.AdURL = url.str;

                        // Duration_Sec keeps AdData's default unless the parsed duration is
                        // positive, so "0", "-5" or "abc" all leave the default.
                        int durationValue = 0;
                        int.TryParse(duration.str, out durationValue);
                        if (durationValue > 0)
                        { //if not assign the default value 
                            sliderData.Duration_Sec = durationValue;
                        }
                    }
                }

                if (onCompletion != null)
                {
                    onCompletion(sliderData);
                }
            });
        }

        public void LoadAdUrl(IPlayer player)
        {
            ServerRequest www = Reporter.getStandardServerRequest(player);

            www.sendRequest("ad_click_url", onLoadAdUrlComplete);
        }

        /// <summary>
        /// "url", "messageType" and "ad_app_id" are each optional; a missing field or an
        /// unrecognised messageType keeps the earlier value.
        /// </summary>
        private void onLoadAdUrlComplete(ServerResponse www)
        {
            LogManager.sharedManager.Log("www" + www.text);
            JSONObject jsonData = new JSONObject(www.text);

            if (jsonData)
            {
                JSONObject fieldUrl = jsonData.GetField("url");

                if (fieldUrl)
                {
                    adUrl = fieldUrl.str;
                }

                JSONObject fiedMessageType = jsonData.GetField("messageType");

                if (fiedMessageType)
                {
                    if (fiedMessageType.str.Equals(OPEN_URL_ACTION_STRING))
                    {
                        moreGamesAction = MoreGamesAction.OPEN_URL_ACTION;
                    }
                    else if (fiedMessageType.str.Equals(OPEN_CHARTBOOST_MORE_APPS_STRING))
                    {
                        moreGamesAction = MoreGamesAction.OPEN_CHARTBOOST_MORE_APPS;
                    }
                }

                JSONObject fieldAdAppID = jsonData.GetField("ad_app_id");

                if (fieldAdAppID)
                {
                    AdAppID = fieldAdAppID.str;
                }
            }
        }

        public void LoadShouldDisplayAds(IPlayer player)
        {
            ServerRequest www = Reporter.getStandardServerRequest(player);

            www.sendRequest("status_ad_display", onLoadShouldDisplayAdsComplete);
        }

        /// <summary>
        /// A missing "displayAds" field leaves the current flag, which Awake sets to true.
        /// </summary>
        private void onLoadShouldDisplayAdsComplete(ServerResponse www)
        {
            LogManager.sharedManager.Log("data" + www.text);
            JSONObject jsonData = new JSONObject(www.text);

            if (jsonData)
            {
                JSONObject fieldShouldDisplayAds = jsonData.GetField("displayAds");

                if (fieldShouldDisplayAds)
                {
                    shouldDisplayAds = fieldShouldDisplayAds.b;
                }
            }
        }

        /// <summary>
        /// Does nothing until a player is set. The reply must carry a bool "success" that is true,
        /// a string "promotion_type" and an object "data"; if success is true but the others are
        /// missing, a warning is logged. A false or missing success is silent.
        /// </summary>
        public void showPromotion(string placement)
        {
            if (m_player != null)
            {
                ServerRequest serverRequest = Reporter.getStandardServerRequest(m_player);
                serverRequest.addField("placement", placement);

                serverRequest.sendRequest("show_promotions", ((ServerResponse www) =>
                {
                    LogManager.instance.Log(string.Format("Placement: {0}. Return value: {1}", placement, www.text));

                    JSONObject jsonData = new JSONObject(www.text);
                    bool promotionShown = false;
                    if (jsonData)
                    {
                        if (jsonData.hasFieldOfType("success", JSONObject.Type.BOOL))
                        {
                            if (jsonData.GetField("success").b)
                            {
                                if (jsonData.hasFieldOfType("promotion_type", JSONObject.Type.STRING))
                                {
                                    if (jsonData.hasFieldOfType("data", JSONObject.Type.OBJECT))
                                    {
                                        string type = jsonData.GetField("promotion_type").str;
                                        showPromotionByPromotionType(type, jsonData.GetField("data"), placement);
                                        promotionShown = true;
                                    }

                                }
                                if (!promotionShown)
                                {
                                    LogManager.sharedManager.LogWarnning("Unable to load promotion data");
                                }
                            }
                        }
                    }
                    else
                    {
                        LogManager.sharedManager.LogWarnning("Unable to load promotion, invalid jsonData received");
                    }
                }));
            }
        }

        /// <summary>
        /// The comparisons are separate ifs and the strings are distinct, so at most one holder
        /// loads; an unknown type does nothing. Each holder reports back through
        /// onPromotionDataLoadFinish.
        /// </summary>
        private void showPromotionByPromotionType(string promotion, JSONObject data, string placement)
        {
            if (promotion.Equals("slider_pack_promotion"))
            {
                slidingOfferDealData.loadData(data, placement, onPromotionDataLoadFinish, null);
            }

            if (promotion.Equals("single_pack_promotion"))
            {
                singlePackData.loadData(data, placement, onPromotionDataLoadFinish, null);
            }

            if (promotion.Equals("fb_connection_promotion"))
            {
                facebookPromotionData.loadData(data, placement, onPromotionDataLoadFinish, null);
            }


        }

        /// <summary>
        /// A promotion that is not ready is only logged, with a message chosen by its type.
        /// </summary>
        private void onPromotionDataLoadFinish(IPromotionData dealData, string placement)
        {
            if (dealData.isReadyToDisplay)
            {
                if (onShowPromotion != null)
                {
                    onShowPromotion(dealData, placement);
                }
            }
            else
            {
                if (dealData.promotionType.Equals("slider_pack_promotion"))
                {
                    LogManager.sharedManager.Log("Can't show the promotion slider");
                }
                if (dealData.promotionType.Equals("single_pack_promotion"))
                {
                    LogManager.sharedManager.Log("You have received special offer coin ammount,but have max coins");
                }
                else if (dealData.promotionType.Equals("fb_connection_promotion"))
                {
                    LogManager.sharedManager.Log("You are alredy connected with Facebook");
                }
            }
        }

        /// <summary>
        /// Creates a Google Mobile Ads interstitial for the placement's ad unit id; only its
        /// AdLoaded event starts the normal priority walk, and nothing is done if loading never
        /// completes.
        /// </summary>
        private void ShowExperimentalAdMobMediationInterstital(string placement, bool refreshPriorityList)
        {
            GoogleMobileAds.Api.InterstitialAd interstitial = new GoogleMobileAds.Api.InterstitialAd(GameConfig.data.getAdMobAdUnitId(placement));

            interstitial.AdLoaded += (object sender, System.EventArgs args) => PreShowInterstitialCoroutine(placement, refreshPriorityList);

            // create an empty ad request
            GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();

            // load the interstitial with our request
            interstitial.LoadAd(request);
        }

        /// <summary>
        /// Either refreshes the order from the server first or uses the stored list; in both cases
        /// the coroutine gets a copy of the list.
        /// </summary>
        private void PreShowInterstitialCoroutine(string placement, bool refreshPriorityList)
        {
            if (refreshPriorityList)
            {
                getAdNetworksPriority(placement, () =>
                {
                    Coroutine coroutine = StartCoroutine(ShowInterstitialCoroutine(placement, new List<AdNetworkId>(_adNeworksPriorityByPlacement[placement])));
                });
            }
            else
            {
                Coroutine coroutine = StartCoroutine(ShowInterstitialCoroutine(placement, new List<AdNetworkId>(_adNeworksPriorityByPlacement[placement])));
            }
        }

        /// <summary>
        /// Does nothing when the server has turned ads off, or when new-player filtering is enabled
        /// and the player is at level 1 with score 0; that check reads m_player, so setPlayer must
        /// have run first.
        /// </summary>
        public void ShowInterstitial(string placement, bool refreshPriorityList = true)
        {
            bool showFirstInstalMachine = false;
            if (GameConfig.data.DISABLE_ADS_TO_NEW_PLAYER)
            {
                showFirstInstalMachine = (m_player.getLevel() == 1) && (m_player.getScore() == 0);
            }

            if (!shouldDisplayAds || showFirstInstalMachine)
                return;

            if (GameConfig.data.USE_EXPERIMENTAL_ADMOB_MEDIATION)
            {
                ShowExperimentalAdMobMediationInterstital(placement, refreshPriorityList);
                return;
            }

            PreShowInterstitialCoroutine(placement, refreshPriorityList);
        }

        /// <summary>
        /// Walks the networks in order, skips invalid ones and shows the first one with an
        /// interstitial ready. For example, with [Chartboost, AdMob], Chartboost invalid and AdMob
        /// ready, AdMob is shown. It never yields a value, so it finishes within the StartCoroutine
        /// call, and if nothing is ready nothing is shown.
        /// </summary>
        IEnumerator ShowInterstitialCoroutine(string placement, List<AdNetworkId> adNeworksPriortyByPlacement)
        {
            float timeSinceInterstitialStarted = 0f;

            foreach (AdNetworkId adNetworkId in adNeworksPriortyByPlacement)
            {
                AdNetwork adNetwork = _adNetworks[adNetworkId];
                if (!adNetwork.isAdNetworkValid())
                {
                    continue;
                }

                if (adNetwork.IsInterstitialReady(placement))
                {
                    adNetwork.ShowInterstitial(placement);
                    yield break;
                }


            }
            yield break;
        }

        /// <summary>
        /// The promo opens at most once per 24 hours from the last display, only when a URL is set,
        /// not while a SalePromoScreen already exists and not while a download is running.
        /// </summary>
        public void openSalePromo()
        {
            if ((DateTime.Now.Subtract(_lastSalePromoShownTime).TotalDays >= 1) && !string.IsNullOrEmpty(_salePromoImageURL))
            {
                SalePromoScreen salePromoScreen = (SalePromoScreen)FindObjectOfType(typeof(SalePromoScreen));
                if (salePromoScreen)
                {
                    LogManager.sharedManager.LogWarnning("SALE PROMO SCREEN: The screen was already loaded. Abort opening the promotion.");
                    return;
                }

                if (!_salePromoIsLoading)
                {
                    _salePromoIsLoading = true;
                    LoadPromoImageFromURL(_salePromoImageURL);
                }
                else
                {
                    LogManager.sharedManager.LogWarnning("SALE PROMO SCREEN: already loading");
                }
            }
        }

        /// <summary>
        /// On failure the loading flag is cleared so a later openSalePromo can retry; the
        /// last-shown time is not changed.
        /// </summary>
        private void LoadPromoImageFromURL(string imageUrl)
        {
            LogManager.sharedManager.Log("image_2.png: " + imageUrl);
            CachingManager.instance.LoadImageFromCacheOrWeb(imageUrl, this,
                onPromoImageLoaded,
                (object sender) =>
                {
                    _salePromoIsLoading = false;
                    LogManager.sharedManager.LogError("Failed Loading Sale Promo From URL,Should Use Default Texture");
                });
        }

        /// <summary>
        /// Outside a transition the event fires only when it has handlers and the game is not
        /// paused (timeScale &gt; 0), but the last-shown time is updated either way, so the next
        /// attempt waits a day. During a transition the texture is kept for endTransition.
        /// </summary>
        void onPromoImageLoaded(Texture2D texture, object sender)
        {
            _salePromoIsLoading = false;
            if (!_inTransition)
            {
                if (onSalePromoDisplay != null && Time.timeScale > 0f)
                {
                    onSalePromoDisplay(texture);
                    _waitingToShowSalePromo = false;
                }

                _lastSalePromoShownTime = DateTime.Now;
            }
            else
            {
                _cachedSalePromoTexture = texture;
                _waitingToShowSalePromo = true;
            }
        }

        /// <summary>
        /// Callers bracket a transition with this and endTransition so a promo is not shown in the
        /// middle of it.
        /// </summary>
        public void startTransition()
        {
            LogManager.sharedManager.Log("Start Ad Manager Transaction");
            _inTransition = true;
        }

        /// <summary>
        /// A deferred promo is delivered without the timeScale check that onPromoImageLoaded uses,
        /// and the one-day timer restarts.
        /// </summary>
        public void endTransition()
        {
            if (_waitingToShowSalePromo)
            {
                onSalePromoDisplay?.Invoke(_cachedSalePromoTexture);
                _waitingToShowSalePromo = false;
                _lastSalePromoShownTime = DateTime.Now;
            }

            LogManager.sharedManager.Log("End Ad Manager Transaction");

            _inTransition = false;
        }

        /// <summary>
        /// Both sliding-offer calls go straight to the MelriRia network registered in Awake.
        /// </summary>
        public void PauseShowingSlidingOffers()
        {
            MelriRiaAdNetwork sNetwork = _adNetworks[AdNetworkId.MelriRia] as MelriRiaAdNetwork;
            sNetwork.PauseShowingSlidingOffers();
        }

        public void ContinueShowingSlidingOffers()
        {
            MelriRiaAdNetwork sNetwork = _adNetworks[AdNetworkId.MelriRia] as MelriRiaAdNetwork;
            sNetwork.ContinueShowingSlidingOffers();
        }

        void OnDisable()
        {
        }
    }
}
