/*
 * A coin store screen exposing purchase and close callbacks, its layout type and the purchased
 * item's position.
 */
namespace MelriRia
{
	using UnityEngine;

	public interface ICoinStoreScreen
	{
		CoinStoreManager.OnStorePurchase onStorePurchase { get; set; }
		CoinStoreManager.OnCoinStoreClosed onCoinStoreClosed { get; set; }
		Vector3 PurchasedItemPosition { get; }
		CoinStoreType type { get; }
	}
}
