/*
 * Swaps the machine's sprites for the free-spins look and puts them back afterwards. Awake records
 * the current sprite of each renderer, two of which are found as children named BackgroundG and
 * ReelBackground_G. ChangeBackground sets the configured replacements and RestoreBackground puts
 * those recorded sprites back. The upper and bottom dashboards are optional; the two ways signs
 * and both child renderers must exist.
 */
using UnityEngine;

namespace MelriRia
{
	public class RhinoFreeSpinBackgroundChanger : MonoBehaviour, IBackgroundChanger
	{
		public Sprite backgroundImageToPut;
		/// <summary>
		/// add background, reels background , two sprites
		/// </summary>
		private Sprite bg_original;
		private SpriteRenderer bg_original_Renderer;

		public SpriteRenderer leftWaysSign;
		public SpriteRenderer rightWaysSign;
		public Sprite leftWaysSprite;
		public Sprite rightWaysSprite;

		private Sprite left_original;
		private Sprite right_original;

		public SpriteRenderer upperDashboard;
		public Sprite upperDashBoardSprite;
		private Sprite upper_original;

		public SpriteRenderer bottomDashboard;
		public Sprite bottomDashboardSprite;
		private Sprite bottomDashboard_original;
		
		public Sprite reelsBackgroundToPut;
		private Sprite reelBg_original;
		private SpriteRenderer reelBg_original_Renderer;

		void Awake()
		{
			// Originals are captured only once, here, so RestoreBackground returns to the sprites
			// present at wake-up even after repeated changes.
			bg_original_Renderer = transform.FindChild("BackgroundG").GetComponent<SpriteRenderer>();
			bg_original = bg_original_Renderer.sprite;

			reelBg_original_Renderer = transform.FindChild("ReelBackground_G").GetComponent<SpriteRenderer>();
			reelBg_original = reelBg_original_Renderer.sprite;

			// A missing dashboard is skipped here and in both swap methods.
			if (bottomDashboard != null)
				bottomDashboard_original = bottomDashboard.sprite;
			if (upperDashboard != null)
				upper_original = upperDashboard.sprite;

			left_original = leftWaysSign.sprite;
			right_original = rightWaysSign.sprite;
		}

		/// <summary>
		/// Repeated calls do not touch the stored originals; a null replacement sprite leaves its
		/// renderer showing nothing.
		/// </summary>
		public void ChangeBackground()
		{
			bg_original_Renderer.sprite = backgroundImageToPut;
			reelBg_original_Renderer.sprite = reelsBackgroundToPut;
			if (upperDashboard != null)
				upperDashboard.sprite = upperDashBoardSprite;
			if(bottomDashboard!=null)
				bottomDashboard.sprite = bottomDashboardSprite;

			leftWaysSign.sprite = leftWaysSprite;
			rightWaysSign.sprite = rightWaysSprite;
		}
		
		public void RestoreBackground()
		{
			bg_original_Renderer.sprite = bg_original;
			reelBg_original_Renderer.sprite = reelBg_original;
			if (upperDashboard != null)
				upperDashboard.sprite = upper_original;
			if(bottomDashboard!=null)
				bottomDashboard.sprite = bottomDashboard_original;

			leftWaysSign.sprite = left_original;
			rightWaysSign.sprite = right_original;
		}
	}
}
