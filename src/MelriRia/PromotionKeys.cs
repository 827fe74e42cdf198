/*
 * Keys of the fields in promotion data: requested flag, URL, coin pack and its tag, dollar amount,
 * total coins and units purchased.
 */
namespace MelriRia
{
	public static class PromotionKeys
	{
		public const string REQUESTED = "requested";
		public const string URL = "url";
		public const string COIN_PACK = "coin_pack";
		public const string COIN_PACK_TAG = "tag";
		public const string DOLLAR_AMOUNT = "dollars";
		public const string COIN_AMOUNT = "totalCoins";
		public const string UNITS_PURCHASED = "unitsPurchased";
	}
}
