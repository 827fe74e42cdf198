/*
 * A clickable "more games" tile: initialize shows a texture as its sprite, and a press reports the
 * tile's app through AdManager and then opens the tile's GameURL.
 */
using UnityEngine;

namespace MelriRia
{
	public class MoreGamesTile : MonoBehaviour {
		public GameObject backgroundSprite;

		public MoreGamesTileData tileData;

		public tk2dUIItem onPressed;

		// Use this for initialization
		void Start () {
			// Subscribed in Start, so OnPressed can only fire after the tile's first frame.
			onPressed.OnClick += OnPressed;
		}

		public void initialize(Texture2D texture, MoreGamesTileData data)
		{
			var mSpriteRenderer = backgroundSprite.GetComponent<SpriteRenderer>();
			// Pivot at the centre and one pixel per world unit, so a 256-pixel-wide texture spans
			// 256 units.
			mSpriteRenderer.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1f);

			tileData = data;
		}

		/// <summary>
		/// Leaves tileData as it was, so presses use whatever data the tile already holds.
		/// </summary>
		public void initialize(Texture2D texture)
		{
			var mSpriteRenderer = backgroundSprite.GetComponent<SpriteRenderer>();
			mSpriteRenderer.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1f);
		}

		public void setPosition(Vector3 newPosition)
		{
			gameObject.transform.position = newPosition;
		}

		public void OnPressed()
		{
			AdManager.instance.reportMoreGamesPress(SoundConstants.SATIS_SOUND, tileData.app_id, tileData);
			Tools.openUrl(tileData.GameURL);
		}
	}
}
