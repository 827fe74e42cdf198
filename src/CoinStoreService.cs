/**
 * Coin Store Service
 * 
 * Handles small extra store related features, like player level - coins pack pricing, and last day price.
 */

using UnityEngine;
using System.Collections.Generic;
using MelriRia;

/// <summary>
/// Keeps the coin pack catalog and the daily-sale settings. The constructor fills the catalog with
/// fixed defaults, and LoadDailySale later replaces parts of it with values from the server.
/// </summary>
public class CoinStoreService
{

    /// <summary>
    /// Callback that LoadDailySale runs once it has handled the server response.
    /// </summary>
    public delegate void OnCompletion();


    private List<CoinPackData> _coinPacks;
    /// <summary>
    /// Stays null until a daily-sale response contains a "promoimage" field.
    /// </summary>
    private string _salePromoImageURL;
    /// <summary>
    /// The server's "defaultCoinpack" string, kept exactly as sent. It stays null until a response
    /// provides it.
    /// </summary>
    private string _defaultCoinPack;


    public List<CoinPackData> coinPacks
    {
        get
        {
            return _coinPacks;
        }

        private set
        {
            _coinPacks = value;
        }
    }

    public string salePromoImageURL
    {

        get
        {
            return _salePromoImageURL;
        }

        private set
        {
            _salePromoImageURL = value;
        }
    }
    
    public string defaultCoinPack
    {

        get
        {
            return _defaultCoinPack;
        }

        private set
        {
            _defaultCoinPack = value;
        }
    }
    
    public CoinStoreService()
    {
        // Packs are added from most to least expensive, so index 0 is the 99.99 pack and index 5
        // is the 0.99 pack. The preview loop in LoadDailySale relies on this order.
        coinPacks = new List<CoinPackData>();
		coinPacks.Add(new CoinPackData(string.Format("com.rentelix.{0}.coin_pack_6", GameConfig.data.APP_ID), 99.99, 500000, 3500000));
		coinPacks.Add(new CoinPackData(string.Format("com.rentelix.{0}.coin_pack_5", GameConfig.data.APP_ID), 49.99, 250000, 1250000));
		coinPacks.Add(new CoinPackData(string.Format("com.rentelix.{0}.coin_pack_4", GameConfig.data.APP_ID), 19.99, 100000, 400000));
		coinPacks.Add(new CoinPackData(string.Format("com.rentelix.{0}.coin_pack_3", GameConfig.data.APP_ID), 9.99, 50000, 150000));
		coinPacks.Add(new CoinPackData(string.Format("com.rentelix.{0}.coin_pack_2", GameConfig.data.APP_ID), 4.99, 25000, 50000));
		coinPacks.Add(new CoinPackData(string.Format("com.rentelix.{0}.coin_pack_1", GameConfig.data.APP_ID), 0.99, 5000, 5000));

        salePromoImageURL = null;
    }
	
	/// <summary>
	/// Sends getDailySale.php using the player's standard request. From the response it updates the
	/// promo image, the default pack, the store type and the per-pack coin amounts. Fields missing
	/// from the response leave their earlier values in place.
	/// </summary>
	public void LoadDailySale(Player player, OnCompletion onCompletion)
    {


        ServerRequest serverRequest = Reporter.getStandardServerRequest(player);
        serverRequest.sendRequest("getDailySale.php", (www) =>
        {

            LogManager.sharedManager.Log("data sales: " + www.text);

            JSONObject json = new JSONObject(www.text);

            // If the body does not parse as JSON, every update is skipped, but onCompletion below
            // still runs.
            if ((bool)json)
            {

                JSONObject promotionImageNode = json.GetField("promoimage");
                if ((bool)promotionImageNode)
                {
                    salePromoImageURL = promotionImageNode.str;
                }

                JSONObject defaultCoinPackImageNode = json.GetField("defaultCoinpack");
                if ((bool)defaultCoinPackImageNode)
                {
                    defaultCoinPack = defaultCoinPackImageNode.str;
                }

                // A missing or non-string "coin_store_type" falls back to the regular store, so
                // the manager is always given a type.
                if (json.hasFieldOfType("coin_store_type", JSONObject.Type.STRING))
                {

                    string coinStoreType = json.GetField("coin_store_type").str;

                    JSONObject coinStoreData = null;
                    // The store data is forwarded only when it is a JSON object. Otherwise null is
                    // passed along with the type.
                    if (json.hasFieldOfType("coin_store_data", JSONObject.Type.OBJECT))
                    {

                        coinStoreData = json.GetField("coin_store_data");

                    }

                    CoinStoreManager.instance.parse(coinStoreType, coinStoreData);
                }
                else
                {

                    LogManager.instance.LogWarnning("Doesn't have coin store type, parse regular store");
                    CoinStoreManager.instance.parse(CoinStoreManager.REGULAR_STORE_TYPE_STRING, null);
                }

                // Field "1" maps to coinPacks[0]. For example,
                // {"1":{"coins_bought":600000,"coins":4000000}} sets the 99.99 pack's coins to
                // 600000 and its freeCoins to 4000000.
                JSONObject previewPricePackPrice = json.GetField("previewPackPrice");
                if ((bool)previewPricePackPrice)
                {

                    //this loop works, becauesd the prviewPricePackPrice is a JSON object that contains fields '1'-'6', which represents coin pack level
                    //hence the loop from 1-6
                    for (int i = 1; i <= coinPacks.Count; i++)
                    {
                        JSONObject innderPacketPreviewNode = previewPricePackPrice.GetField("" + i);

                        if ((bool)innderPacketPreviewNode)
                        {
                            JSONObject discountNode = innderPacketPreviewNode.GetField("coins_bought");
                            JSONObject coinsNode = innderPacketPreviewNode.GetField("coins");

                            if ((bool)discountNode)
                            {

                                if((bool)coinsNode)
                                {
                                    // The pack is updated only when both nodes are present. The
                                    // numeric values go through an int cast, so any fractional
                                    // part is dropped.
                                    coinPacks[i - 1].coins = (int)discountNode.n;
                                    coinPacks[i - 1].freeCoins = (int)coinsNode.n;
                                }
                                
                            }

                            

                        }
                    }
                }
 
            }

            // This runs after every field has been applied, so the callback sees the updated
            // catalog and store state.
            onCompletion();
        });

    }
}
