/*
 * Sends a purchase receipt with the player's standard report and the pack's tag, coin total and
 * cost to the server. It then calls onValidPurchase or onInvalidPurchase depending on the boolean
 * success field in the reply.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class PurchaseValidator
	{
		public static void validatePurchase(Player player, CoinPackData pack, string reciept, System.Action onValidPurchase, System.Action onInvalidPurchase)
		{
			Dictionary<string, string> fields = Reporter.makeStandardReport(player);

			Dictionary<string, string> newFields = new Dictionary<string, string>()
			{
				{ Reporter.Fields.COIN_PACK_TAG, pack.coinPackTag },
				{ Reporter.Fields.TOTAL_COINS, pack.totalCoins.ToString() },
				{ Reporter.Fields.COST, pack.dollars.ToString() },
				{ Reporter.Fields.RECEIPT, reciept }
			};

			ServerRequest req = ServerRequest.createRequest();
			req.addFields(fields);
			req.addFields(newFields);
			req.sendRequest(PurchaseServerRoutes.VALIDATE_PURCHASE_IN_APP, www =>
				{
					Debug.Log("purchaseverificationResult" + www.text);
					JSONObject json = new JSONObject(www.text);

					// If the reply does not parse, or lacks the success field, neither callback
					// runs and the caller is not notified.
					if (json)
					{
						JSONObject successValue = json.GetField(PurchaseServerRoutes.SUCCESS_KEY);
						if (successValue)
						{
							if (successValue.b)
							{
								if (onValidPurchase != null)
								{
									onValidPurchase();
								}
							}
							else
							{
								if (onInvalidPurchase != null)
								{
									onInvalidPurchase();
								}
							}
						}
					}
				});
		}
	}
}
