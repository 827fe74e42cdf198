/*
 * Screen prefab names for the coin store variants and the dynamic no-more-coins screen, nested
 * under Screens.
 */
namespace MelriRia
{
	public static class MelriRiaPath
	{
		public static class Screens
		{
			public const string COIN_STORE_SCREEN = "CoinStoreScreen";
			public const string ONE_CLICK_COIN_STORE_SCREEN = "OneClickCoinStoreScreen";
			public const string HORIZONTAL_OFFERS_COIN_STORE_SCREEN = "HorizontalOffersCoinStoreScreen";
			public const string DYNAMIC_NO_MORE_COINS_SCREEN = "DynamicNoMoreCoinsScreen";
		}
	}
}
