/*
 * Reads a promotion from a JSON object and fetches its image from a URL through CachingManager.
 * loadData reads an active flag, an optional nested coin amount and the URL, then stores the
 * downloaded texture and reports success or failure through callbacks. loadPromotionTexture hands
 * that texture, or the cached image, to a caller, and works only once loadData has set the URL.
 */
using UnityEngine;

namespace MelriRia
{
	public class FacebookPromotionData : IPromotionData
	{
		string _url;
		string _promotion_type = A.j.wg(70875);
		public string m_prefabName = A.j.wg(76962);
		public string m_promotionName = A.j.wg(77017);
		public Texture2D faebookConnectionTexture;
		public long coins;

		public FacebookPromotionData()
		{
		}

		public bool isReadyToDisplay {
			get {
				// Ready needs a URL plus either an image already in the cache or a texture stored
				// by loadData.
				bool _canDisplay = _url != null && (CachingManager.instance.hasImageInCache(_url) || faebookConnectionTexture != null);
				return _canDisplay;
			}
		}

		public string promotionType {
			get {
				return _promotion_type;
			}
		} 

		public string prefabName {
			get {
				return m_prefabName;
			} 
		}

		public string promotionName {
			get {
				return m_promotionName;
			} 
		}

		public void loadPromotionTexture (System.Action<Texture2D> onLoad, System.Action onLoadFailed)
		{
			if (isReadyToDisplay) {
				// A stored texture is used directly, without a cache or web lookup.
				if (faebookConnectionTexture != null) {
					onLoad (faebookConnectionTexture);
				} else {
					CachingManager.instance.LoadImageFromCacheOrWeb (_url, this, (Texture2D texture, object sender) => {
						onLoad (texture);
					}, (sender) => {
						onLoadFailed ();
					});
				}
			} else {
				// When not ready, only an error is logged and neither callback is called.
				LogManager.sharedManager.LogError (A.j.wg(76644));
			}
		}

		public void loadData(JSONObject data, string placement, System.Action<IPromotionData, string> onSuccess, System.Action onFailure)
		{
			bool _should_show = true;
			if (data)
			{
				bool _is_active = false;
				if (data.hasFieldOfType(A.j.wg(76733), JSONObject.Type.BOOL))
				{
					JSONObject _active_object = data.GetField(A.j.wg(76733));
					_is_active = _active_object.b;
				}

				// When the flag is false or missing, no image is requested and neither callback
				// runs.
				if (_is_active && data.hasFieldOfType(A.j.wg(76757), JSONObject.Type.STRING))
				{
					if (data.hasFieldOfType(A.j.wg(76748), JSONObject.Type.OBJECT) && data.hasFieldOfType(A.j.wg(76757), JSONObject.Type.STRING))
					{
						JSONObject _data_in = data.GetField(A.j.wg(76748));
						if (_data_in.hasFieldOfType(A.j.wg(75310), JSONObject.Type.NUMBER))
						{
							// The cast truncates the number, so 12.7 becomes 12.
							coins = (int)_data_in.GetField(A.j.wg(75310)).n;
						}
						else
						{
							LogManager.instance.LogError(A.j.wg(76768));
							_should_show = false;
						}
					}

					JSONObject _url_object = data.GetField(A.j.wg(76757));
					_url = _url_object.str;
					_should_show = true;
					CachingManager.instance.LoadImageFromCacheOrWeb(_url, this, (Texture2D texture, object sender) =>
					{
						// Only results for loads this instance asked for are acted on.
						if (sender == this)
						{
							faebookConnectionTexture = texture;
							if (onSuccess != null) { onSuccess((FacebookPromotionData)sender, placement); }
						}
					}, (sender) =>
					{
						if (sender == this)
						{
							LogManager.sharedManager.LogError(A.j.wg(92265));
							if (onFailure != null) { onFailure(); }
						}
					});
				}
			}

			if (_should_show)
			{
				LogManager.instance.Log(A.j.wg(76871));
			}
		}
	}
}
