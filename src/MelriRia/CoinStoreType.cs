/*
 * Names the three coin store layouts a coin store screen reports as its type.
 */
namespace MelriRia
{
	public enum CoinStoreType
	{
		COIN_STORE,
		HORIZONTAL_OFFERS_COIN_STORE,
		ONE_CLICK_COIN_STORE
	}
}
