/*
 * A single shared manager that decides which kind of coin store screen may be shown, opens that
 * screen, and reports purchases. parse records the store type sent by the server and clears the
 * display flag. The regular store is enabled at once, while the horizontal-offers and one-click
 * types first load two images and enable display only after both arrive. getCoinStore then builds
 * the matching screen, marks the store as open and subscribes to the cancel and close events, and
 * onCoinStoreClosed undoes this. parse must run before getCoinStore, or an alert is shown instead
 * of a screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace MelriRia
{
    public class CoinStoreManager
    {
        const string STORE_DATA_SERVER = "https://store-data.example/";

        public static readonly string COINSTORE_SOURCE = "coinstore";
        public static readonly string DYNAMIC_NO_MORE_COINS_SOURCE = "dynamic_nomorecoins";
        public static readonly string SINGLE_PACK_SOURCE = "single_pack";
        public static readonly string SLIDING_OFFER_SOURCE = "sliding_offer";

        /// <summary>
        /// These are compared case-sensitively against the stored type in both parse and
        /// getCoinStore. Any other value leaves the store undisplayable.
        /// </summary>
        public static readonly string REGULAR_STORE_TYPE_STRING = "store";
        public static readonly string HORIZONTAL_OFFERS_STORE_TYPE_STRING = "horizontal_offers";
        public static readonly string ONE_CLICK_STORE_TYPE_STRING = "one_click";

        public delegate void OnCoinStoreClosed();

        public delegate void OnStorePurchase(CoinPackData packData, string reciept);


        /// <summary>
        /// False until parse accepts a known type. For the image-based types it turns true only in
        /// the second image callback.
        /// </summary>
        public bool canStoreBeDsiplayed { get; private set;}

        /// <summary>
        /// Prevents a second screen from opening. It is set in getCoinStore and cleared only in
        /// onCoinStoreClosed.
        /// </summary>
        public bool isCoinStoreOpen {get; private set;}


        public CoinStoreManager()
        {
            isCoinStoreOpen = false;
        }
        string _storeType;
    
    
        /// <summary>
        /// Slot 0 holds the display image, and slot 1 holds the icon or pack image. Screens receive
        /// them in that order.
        /// </summary>
        Texture2D[] _displayTextures;

        static CoinStoreManager _instance;

        /// <summary>
        /// Created on the first ReportPurchase call and reused afterwards, so every validation gets
        /// the same timeout delegate.
        /// </summary>
        static Action _purchaseSuccessValidationTimedOut;

        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public static CoinStoreManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CoinStoreManager();
                }


                return _instance;
            }
        }

	
	    public void parse(string type, JSONObject storeData)
        {
		    _storeType = type;
		    // Cleared before any branch runs, so a previous store stays hidden until the new type
		    // has finished loading.
		    canStoreBeDsiplayed = false;


		    if( string.Equals(_storeType, HORIZONTAL_OFFERS_STORE_TYPE_STRING))
            {
			    parseHorizontalOffersStore(storeData);
		    }
            else if (string.Equals(_storeType, ONE_CLICK_STORE_TYPE_STRING))
            {
                parseOneClickStore(storeData);
		    }
		    else if( string.Equals(_storeType, REGULAR_STORE_TYPE_STRING))
            {
			    canStoreBeDsiplayed = true;
		    }
	    }

	
	    /// <summary>
	    /// Returns null when a screen is already open or the store is not yet displayable.
	    /// Otherwise it returns the screen for the stored type, with its close event wired to
	    /// onCoinStoreClosed.
	    /// </summary>
	    public ICoinStoreScreen getCoinStore(string resourceRequestTag, GameObject parent)
        {
            if (isCoinStoreOpen)
            {
                LogManager.instance.LogError("Asked to open Coin Store while it's already open");
                return null;
            }

		    if(canStoreBeDsiplayed)
            {
                ICoinStoreScreen screenToCreate = null;

                if (string.Equals(_storeType, REGULAR_STORE_TYPE_STRING))
                {
                    screenToCreate = CoinStoreScreen.Create(resourceRequestTag, parent);
                }
                else if (string.Equals(_storeType, HORIZONTAL_OFFERS_STORE_TYPE_STRING))
                {
                    // Both textures exist by now, because canStoreBeDsiplayed becomes true for
                    // this type only after both image callbacks have run.
                    screenToCreate = HorizontalOffersCoinStoreScreen.Create(resourceRequestTag, parent, _displayTextures[0], _displayTextures[1]);
                }
                else if (string.Equals(_storeType, ONE_CLICK_STORE_TYPE_STRING))
                {
                    screenToCreate = OneClickCoinStoreScreen.Create(resourceRequestTag, parent, _displayTextures[0], _displayTextures[1]);
                }
                
                AnalyticsManager.sharedManager().reportEvent("showShop_popUp", null);

                // This handler is removed in onCoinStoreClosed, so repeated open and close cycles
                // do not stack it.
                BillingManager.sharedManager().OnPurchasedCancelled += OnCoinStorePurchasedCancelled;

                screenToCreate.onCoinStoreClosed += onCoinStoreClosed;

                isCoinStoreOpen = true;
                
                return screenToCreate;

		    }
		    else
		    {
			    DialogManager.sharedManager().displayAlert("STORE NOT GENERATED!","please try again later","OK", resourceRequestTag);
                return null;
		    }

	
	    }

	    /// <summary>
	    /// Increments the player's event counter and reports "coin_pack_purchased" with the pack
	    /// tag, total coins, dollars, receipt, source and placement. It then validates the receipt;
	    /// success reports further events, and a timeout runs ReportPurchaseUnableToVerify.
	    /// </summary>
	    public static void ReportPurchase(Player player, CoinPackData pack, string reciept, string source, string placement)
        {
        
		    player.increaseEventCounter();
		
			Dictionary<string, string> additionalParameters = new Dictionary<string, string>()
            {
				{"pack_tag", pack.coinPackTag},
				{"coins_bought", pack.totalCoins.ToString()},
				{ "income", pack.dollars.ToString()}
			};

            additionalParameters.Add("reciept", reciept);
            additionalParameters.Add("source", source);
            additionalParameters.Add("placement", placement);
        
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("coin_pack_purchased", additionalParameters);


            PurchaseValidator.validatePurchase(player, pack, reciept, ()=> {

                AnalyticsManager.sharedManager().reportEvent("showShop_buyButton", null);

                // An empty dev key means attribution is not configured, so only the analytics
                // event above is sent.
                if (string.IsNullOrEmpty(GameConfig.data.APPSFLYER_DEV_KEY))
                {
                    return;
                }

                AppsFlyer.setCurrencyCode("USD");

                AppsFlyer.trackEvent("af_purchase", pack.dollars.ToString());

            }, _purchaseSuccessValidationTimedOut ?? (_purchaseSuccessValidationTimedOut = ReportPurchaseUnableToVerify));
        }

    
    	/// <summary>
    	/// Needs string fields "display_image" and "icon_image". If either is missing it returns
    	/// early and the store stays undisplayable. Both callbacks share texturesToLoad: the first
    	/// to finish takes it from 2 to 1 and the second from 1 to 0, which enables display.
    	/// Arrival order does not matter because each callback writes its own slot.
    	/// </summary>
    	void parseHorizontalOffersStore(JSONObject storeData)
        {

            if (!JSONObjectExtensions.hasFieldOfType(storeData, "display_image", JSONObject.Type.STRING))
            {
                LogManager.instance.LogError("Lacks main image url");
                return;
            }

            if(!storeData.hasFieldOfType("icon_image", JSONObject.Type.STRING))
            {
                LogManager.instance.LogError("Lacks main image url");
                return;
            }


            const int numberOfTexturesToLoad = 2;
		    _displayTextures = new Texture2D[numberOfTexturesToLoad];

            int texturesToLoad = numberOfTexturesToLoad;

            string displayImage = storeData.GetField("display_image").str;
            string iconImage = storeData.GetField("icon_image").str;

            CachingManager.instance.LoadImageFromCacheOrWeb(displayImage, null, (texture, sender) =>
            {

                CoinStoreManager.instance._displayTextures[0] = texture;
				texturesToLoad--;
				if(texturesToLoad == 0)
                {
					canStoreBeDsiplayed = true;
				}
			}, null);
		
	
            CachingManager.instance.LoadImageFromCacheOrWeb(iconImage, null, (texture, sender) =>
            {

                CoinStoreManager.instance._displayTextures[1] = texture;
				texturesToLoad--;
				if(texturesToLoad == 0)
                {
					canStoreBeDsiplayed = true;
				}

            }, null);

	    }


        /// <summary>
        /// Works the same way as parseHorizontalOffersStore, but uses "pack_image" for slot 1 and
        /// passes this manager as the sender.
        /// </summary>
        void parseOneClickStore(JSONObject storeData)
        {

            if (!JSONObjectExtensions.hasFieldOfType(storeData, "display_image", JSONObject.Type.STRING))
            {
                LogManager.instance.LogError("Lacks main image url");
                return;
            }

            if (!storeData.hasFieldOfType("pack_image", JSONObject.Type.STRING) )
            {
                LogManager.instance.LogError("Lacks main image url");
                return;
            }

            const int numberOfTexturesToLoad = 2;

            _displayTextures = new Texture2D[numberOfTexturesToLoad];

            int texturesToLoad = numberOfTexturesToLoad;

            string displayImage = storeData.GetField("display_image").str;
            string packImage = storeData.GetField("pack_image").str;

            CachingManager.instance.LoadImageFromCacheOrWeb(displayImage, this, (texture, sender) =>
            {

                CoinStoreManager.instance._displayTextures[0] = texture;
                texturesToLoad--;
                if (texturesToLoad == 0)
                {
                    canStoreBeDsiplayed = true;
                }
            }, null);

            
            CachingManager.instance.LoadImageFromCacheOrWeb(packImage, this, (texture, sender) =>
            {

                CoinStoreManager.instance._displayTextures[1] = texture;
                texturesToLoad--;
                if (texturesToLoad == 0)
                {
                    canStoreBeDsiplayed = true;
                }

            }, null);
            

        }

        /// <summary>
        /// Shows a promotion at the purchase-cancelled placement. It is subscribed only while a
        /// store screen is open.
        /// </summary>
        public void OnCoinStorePurchasedCancelled()
        {
            AdManager.instance.showPromotion(AdManager.PURCHASE_CANCELLED_PLACEMENT);
        }

        private void onCoinStoreClosed()
        {
            // Cleared first so that the next getCoinStore call can open a screen.
            isCoinStoreOpen = false;
            AdManager.instance.showPromotion(AdManager.STORE_CLOSED_PLACEMENT);

            if (BillingManager.sharedManager() != null)
            {
                BillingManager.sharedManager().OnPurchasedCancelled -= OnCoinStorePurchasedCancelled;
            }
        }

        /// <summary>
        /// Runs when purchase validation times out; it only reports an analytics event.
        /// </summary>
        static void ReportPurchaseUnableToVerify()
        {
            AnalyticsManager.sharedManager().reportEvent("purchase_validation_timedout", null);
        }
    }
}
