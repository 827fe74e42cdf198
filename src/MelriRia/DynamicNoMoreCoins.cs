/*
 * Fetches a "no more coins" offer from the server, made of a list of coin packs and an image URL,
 * and keeps it for later display. pollServer parses the response and swaps in the new packs and
 * URL only if every listed pack is accepted. It then starts loading the image into
 * noMoreCoinsTexture. isReadyToDisplay, getCoinPacks and loadDynamicNoMoreCoinsTexture serve the
 * display side, so a poll must succeed before they have anything to return.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class DynamicNoMoreCoins
	{
		/// <summary>
		/// Set only by the image-load callback in pollServer; while it is null,
		/// loadDynamicNoMoreCoinsTexture falls back to the cache by URL.
		/// </summary>
		private Texture2D noMoreCoinsTexture;
		
		private string noMoreCoinsTextureUrl = string.Empty;
		
		/// <summary>
		/// Replaced as a whole on a successful poll, never edited in place; getCoinPacks hands out
		/// this same list object.
		/// </summary>
		private List<CoinPackData> coinPacks = new List<CoinPackData>();

		public bool isReadyToDisplay
		{
			get
			{
				// Ready needs the image either cached or already in memory, plus at least one
				// accepted pack.
				return (CachingManager.instance.hasImageInCache(noMoreCoinsTextureUrl) || noMoreCoinsTexture != null) && coinPacks.Count > 0;
			}
		}

		public void loadDynamicNoMoreCoinsTexture(System.Action<Texture2D> onLoad, System.Action onLoadFailed)
		{
			// When not ready, neither onLoad nor onLoadFailed is invoked; only an error is logged.
			if (isReadyToDisplay)
			{
				if (noMoreCoinsTexture != null)
				{
					onLoad(noMoreCoinsTexture);
				}
				else
				{
					CachingManager.instance.LoadImageFromCacheOrWeb(noMoreCoinsTextureUrl, this, (texture, sender) =>
					{
						onLoad(texture);
					}, (sender) =>
						{
							onLoadFailed();
						}
					);
				}
			}
			else
			{
				LogManager.sharedManager.LogError("Can't load NMC Texture because i don't have a stored texture");
			}
		}

		public List<CoinPackData> getCoinPacks()
		{
			return coinPacks;
		}

		public void pollServer(IPlayer player)
		{
			ServerRequest request = Reporter.getStandardServerRequest(player);

			request.sendRequest("dynamicNMC", (response) =>
				{
					LogManager.instance.Log(response.text);

					JSONObject JSON = new JSONObject(response.text);
					bool success = false;
					// Parsing continues only if the parsed response converts to true; otherwise
					// success stays false and the failure message is logged.
					if ((bool)JSON)
					{
						bool pooling = false;
						// A missing or non-boolean "poll" field counts as false, which leaves the
						// stored packs and URL unchanged.
						if (JSONObjectExtensions.hasFieldOfType(JSON, "poll", JSONObject.Type.BOOL))
						{
							pooling = JSON.GetField("poll").b;
						}

						if (pooling)
						{
							if (JSONObjectExtensions.hasFieldOfType(JSON, "coins", JSONObject.Type.ARRAY))
							{
								if (JSONObjectExtensions.hasFieldOfType(JSON, "url", JSONObject.Type.STRING))
								{

									JSONObject coinsJSON = JSON.GetField("coins");
									bool areCoinPacksValid = false;
									List<CoinPackData> tempCoinPacks = new List<CoinPackData>();
									// A pack is kept only if it has a string tag known to
									// BillingManager and numeric dollars, totalCoins and
									// unitsPurchased; any other pack is skipped with continue.
									for (int i = 0; i < coinsJSON.Count; i++)
									{
										JSONObject coinPack = coinsJSON[i];

										string coinPackString = string.Empty;
										if (JSONObjectExtensions.hasFieldOfType(coinPack, "tag", JSONObject.Type.STRING))
										{
											coinPackString = coinPack.GetField("tag").str;
											if (!BillingManager.sharedManager().hasItem(coinPackString))
											{
												continue;
											}
										}
										else
										{
											LogManager.instance.LogError("Coin Pack doesn't have a tag");
											continue;
										}

										double cost = 0;
										if (JSONObjectExtensions.hasFieldOfType(coinPack, "dollars", JSONObject.Type.NUMBER))
										{
											cost = coinPack.GetField("dollars").f;
										}
										else
										{
											LogManager.instance.LogError("Coin Pack doesn't have cost");
											continue;
										}

										int amount = 0;
										if (JSONObjectExtensions.hasFieldOfType(coinPack, "totalCoins", JSONObject.Type.NUMBER))
										{
											amount = (int)coinPack.GetField("totalCoins").n;
										}
										else
										{
											LogManager.instance.LogError("Coin Pack doesn't have an amount of coins");
											continue;
										}

										int unitsPurchased = 0;
										if (JSONObjectExtensions.hasFieldOfType(coinPack, "unitsPurchased", JSONObject.Type.NUMBER))
										{
											unitsPurchased = (int)coinPack.GetField("unitsPurchased").n;
										}
										else
										{
											LogManager.instance.LogError("Coin Pack doesn't have unitsPurchased");
											continue;
										}

										CoinPackData newCoinPack = new CoinPackData(coinPackString, cost, amount, unitsPurchased);
										tempCoinPacks.Add(newCoinPack);
									}

									// All-or-nothing: if the JSON lists 3 packs and one has an
									// unknown tag, the counts are 2 and 3, so the whole response
									// is rejected and the previous packs stay.
									if (tempCoinPacks.Count == coinsJSON.Count)
									{
										areCoinPacksValid = true;
									}

									if (areCoinPacksValid)
									{
										// The packs and URL are replaced before the image arrives,
										// so until the load finishes, readiness depends on the
										// cache.
										coinPacks = tempCoinPacks;
										JSONObject urlJSON = JSON.GetField("url");
										noMoreCoinsTextureUrl = urlJSON.str;
										success = true;

										// Preloads the image; the result is stored only when the
										// callback reports this instance as sender.
										CachingManager.instance.LoadImageFromCacheOrWeb(noMoreCoinsTextureUrl, this, (texture, sender) =>
										{
											if (sender == this)
											{
												noMoreCoinsTexture = texture;
											}
										},
										(sender) =>
										{
											if (sender == this)
											{
												LogManager.sharedManager.LogError("DynamicNoMoreCoins::CoroutineWaiter -- Failed to load product image ");
											}
										}
										);
									}
								}
							}
						}
					}

					// success reflects only the parsing of packs and URL, not whether the image
					// load later succeeds.
					if (!success)
					{
						LogManager.instance.LogError("Invalid response from dynamic no more coins polling");
					}
					else
					{
						LogManager.instance.Log("Dynamic no more coins successfully polled. Updating coins and such");
					}
				}
				, DynamicNoMoreCoins.onNMCPollFailure);
		}

		/// <summary>
		/// Only logs a warning; no stored state is changed.
		/// </summary>
		private static void onNMCPollFailure(ServerResponse response)
		{
			LogManager.instance.LogWarnning("UHOH! POLLING FAILURE");
		}
	}
}
