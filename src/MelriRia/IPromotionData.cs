/*
 * Describes a promotion by names, type and readiness, and loads its texture with success and
 * failure callbacks.
 */
using UnityEngine;

namespace MelriRia
{
	public interface IPromotionData
	{
		bool isReadyToDisplay { get; }
		string promotionType { get; }
		string prefabName { get; }
		string promotionName { get; }
		void loadPromotionTexture(System.Action<Texture2D> onLoad, System.Action onLoadFailed);
	}
}
