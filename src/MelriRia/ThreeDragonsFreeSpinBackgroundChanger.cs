/*
 * Switches the sprites of two child renderers, BackgroundG and ReelBackground_G, to free-spin
 * versions. RestoreBackground puts back the sprites those renderers held at Awake. Only these two
 * renderers change.
 */
using UnityEngine;

namespace MelriRia
{
	public class ThreeDragonsFreeSpinBackgroundChanger : MonoBehaviour, IBackgroundChanger
	{
		public Sprite backgroundImageToPut;
		/// <summary>
		/// add background, reels background , two sprites
		/// </summary>
		private Sprite bg_original;
		private SpriteRenderer bg_original_Renderer;

		public Sprite reelsBackgroundToPut;
		private Sprite reelBg_original;
		private SpriteRenderer reelBg_original_Renderer;

		/// <summary>
		/// Both named children must exist, or the lookups here fail.
		/// </summary>
		void Awake()
		{
			bg_original_Renderer = transform.FindChild("BackgroundG").GetComponent<SpriteRenderer>();
			bg_original = bg_original_Renderer.sprite;

			reelBg_original_Renderer = transform.FindChild("ReelBackground_G").GetComponent<SpriteRenderer>();
			reelBg_original = reelBg_original_Renderer.sprite;
		}

		public void ChangeBackground()
		{
			bg_original_Renderer.sprite = backgroundImageToPut;
			reelBg_original_Renderer.sprite = reelsBackgroundToPut;
		}
		
		public void RestoreBackground()
		{
			bg_original_Renderer.sprite = bg_original;
			reelBg_original_Renderer.sprite = reelBg_original;
		}
	}
}
