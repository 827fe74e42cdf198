/*
 * Promotion screen type names; SINGLE_PACK reuses PromotionTypes.SINGLE_PACK_DEAL, so the two stay
 * equal.
 */
namespace MelriRia
{
	public static class PromotionScreenTypes
	{
		public const string SINGLE_PACK = PromotionTypes.SINGLE_PACK_DEAL;
		public const string FREE_COINS = "fb_connection_promotion";
	}
}
