/*
 * Promotion type names for the single pack deal and the sliding offer.
 */
namespace MelriRia
{
	public static class PromotionTypes
	{
		public const string SINGLE_PACK_DEAL = "Pack_Screen";
		public const string SLIDING_OFFER_DEAL = "Sliding_Offer";
	}
}
