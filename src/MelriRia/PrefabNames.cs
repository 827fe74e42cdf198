/*
 * Prefab names for promotion screens: the single pack deal and the sliding offer.
 */
namespace MelriRia
{
	public static class PrefabNames
	{
		public static class PromotionPrefabName
		{
			public const string SINGLE_PACK_DEAL = "SinglePackScreen";
			public const string SLIDING_OFFER_DEAL = "SlidingOffer";
		}
	}
}
