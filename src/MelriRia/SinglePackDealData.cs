/*
 * Holds one discounted coin-pack promotion. loadData parses promotion JSON into coinPack and an
 * image URL, starts the image load and reports the outcome through onSuccess or onFailure once the
 * load finishes. isReadyToDisplay and loadPromotionTexture are used afterwards to show the
 * promotion, so loadData must run first.
 */
using UnityEngine;

namespace MelriRia
{
	public class SinglePackDealData : IPromotionData
	{
		/// <summary>
		/// Filled by the image load in loadData; loadPromotionTexture hands it back directly when
		/// present.
		/// </summary>
		public Texture2D singlePackTexture;
		private string singlePackUrl;
		public CoinPackData coinPack;
		private readonly string type = PromotionTypes.SINGLE_PACK_DEAL;
		private readonly string prefab = PrefabNames.PromotionPrefabName.SINGLE_PACK_DEAL;
		private readonly string name = "Single Pack Deal";
		
		public bool isReadyToDisplay {
			get {
				// Needs the URL, the image in the cache or in memory, and a coin pack; the URL is
				// assigned only after a pack passes every check.
				return singlePackUrl != null && (CachingManager.instance.hasImageInCache(singlePackUrl) || singlePackTexture != null) && coinPack != null; }
		}

		public string promotionType {
			get { return type; }
		}

		public string prefabName {
			get { return prefab; }
		}

		public string promotionName {
			get { return name; }
		}

		public void loadPromotionTexture(System.Action<Texture2D> onLoad, System.Action onLoadFailed)
		{
			// When not ready, neither callback runs and only an error is logged.
			if (isReadyToDisplay)
			{
				if (singlePackTexture != null)
				{
					onLoad(singlePackTexture);
				}
				else
				{
					CachingManager.instance.LoadImageFromCacheOrWeb(singlePackUrl, this, (texture, sender) =>
					{
						onLoad(texture);
					},
					(sender) =>
					{
						onLoadFailed();
					}
					);
				}

			}
			else
			{
				LogManager.sharedManager.LogError("Can't load Condition because i don't have a stored texture");
			}
		}

		public void loadData(JSONObject data, string placement, System.Action<IPromotionData, string> onSuccess, System.Action onFailure)
		{
			// Starts true and is cleared only by failed pack checks; if "requested" is absent or
			// false, nothing is loaded and the success message is still logged.
			bool success = true;
			if ((bool)data)
			{
				bool request = false;
				if (JSONObjectExtensions.hasFieldOfType(data, PromotionKeys.REQUESTED, JSONObject.Type.BOOL))
				{
					JSONObject requestJSON = data.GetField(PromotionKeys.REQUESTED);
					request = requestJSON.b;
				}

				if (request)
				{
					if (JSONObjectExtensions.hasFieldOfType(data, PromotionKeys.COIN_PACK, JSONObject.Type.OBJECT))
					{
						if (JSONObjectExtensions.hasFieldOfType(data, PromotionKeys.URL, JSONObject.Type.STRING))
						{
							JSONObject coinPackJSON = data.GetField(PromotionKeys.COIN_PACK);
							string coinPackString = string.Empty;
							// Unlike the no-more-coins poll, a bad field does not stop parsing:
							// each failed check clears success and parsing carries on with the
							// default values.
							if (JSONObjectExtensions.hasFieldOfType(coinPackJSON, PromotionKeys.COIN_PACK_TAG, JSONObject.Type.STRING))
							{
								coinPackString = coinPackJSON.GetField(PromotionKeys.COIN_PACK_TAG).str;
								if (!BillingManager.sharedManager().hasItem(coinPackString))
								{
									success = false;
								}
							}
							else
							{
								LogManager.instance.LogError("Coin Pack doesn't have a tag");
								success = false;
							}

							double cost = 0;
							if (JSONObjectExtensions.hasFieldOfType(coinPackJSON, PromotionKeys.DOLLAR_AMOUNT, JSONObject.Type.NUMBER))
							{
								cost = coinPackJSON.GetField(PromotionKeys.DOLLAR_AMOUNT).f;
							}
							else
							{
								LogManager.instance.LogError("Coin Pack doesn't have cost");
								success = false;
							}

							int amount = 0;
							if (JSONObjectExtensions.hasFieldOfType(coinPackJSON, PromotionKeys.COIN_AMOUNT, JSONObject.Type.NUMBER))
							{
								amount = (int)coinPackJSON.GetField(PromotionKeys.COIN_AMOUNT).n;
							}
							else
							{
								LogManager.instance.LogError("Coin Pack doesn't have an amount of coins");
								success = false;
							}

							int unitsPurchased = 0;
							if (JSONObjectExtensions.hasFieldOfType(coinPackJSON, PromotionKeys.UNITS_PURCHASED, JSONObject.Type.NUMBER))
							{
								unitsPurchased = (int)coinPackJSON.GetField(PromotionKeys.UNITS_PURCHASED).n;
							}
							else
							{
								LogManager.instance.LogError("Coin Pack doesn't have unitsPurchased");
								success = false;
							}

							// Built even when a check failed, replacing any earlier pack; the
							// success test below decides whether it is used.
							coinPack = new CoinPackData(coinPackString, cost, amount, unitsPurchased);
						}
					}

					// onSuccess fires only after the image loads, with this instance and the
					// caller's placement; onFailure fires only if that image load fails.
					if (coinPack != null && success)
					{
						JSONObject urlJSON = data.GetField(PromotionKeys.URL);
						singlePackUrl = urlJSON.str;
						success = true;

						CachingManager.instance.LoadImageFromCacheOrWeb(singlePackUrl, this, (texture, sender) =>
						{
							if (sender == this)
							{
								singlePackTexture = texture;
								if (onSuccess != null)
								{
									onSuccess(sender as IPromotionData, placement);
								}
							}
						},
						(sender) =>
						{
							if (sender == this)
							{
								LogManager.sharedManager.LogError("CoroutineWaiter -- Failed to load product image ");
								if (onFailure != null)
								{
									onFailure();
								}
							}
						}
						);
					}
				}
			}

			// Runs before the image load completes, so "loaded successfully" means only that
			// parsing passed.
			if (!success)
			{
				LogManager.instance.LogError("Invalid response from Single Pack Deal polling");
			}
			else
			{
				LogManager.instance.Log("Single Pack loaded successfully");
			}

		}
	}
}
