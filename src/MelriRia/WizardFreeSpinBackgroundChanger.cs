/*
 * Swaps the background and reel-background sprites for free spins, adding a 3-second position
 * shake of this object and a lightning effect object. RestoreBackground hides the lightning object
 * and brings back the sprites recorded at Awake.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
	public class WizardFreeSpinBackgroundChanger : MonoBehaviour, IBackgroundChanger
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

		public GameObject menuToHideOnTransition;
		public GameObject lightningEffectObject;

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

			float duration = 3f;
			// Shakes up to 10 units on x and y for 3 s. The tween is only created here and starts
			// with play below, after the lightning object is shown.
			var shakeTween = base.transform.shake(duration, new Vector3(10f, 10f, 0f), GoShakeType.Position);
			lightningEffectObject.SetActive(true);
			shakeTween.play();

			StartCoroutine(getMenuBackAfterTransition());
		}
		
		public void RestoreBackground()
		{
			lightningEffectObject.SetActive(false);
			bg_original_Renderer.sprite = bg_original;
			reelBg_original_Renderer.sprite = reelBg_original;
		}

		/// <summary>
		/// Waits 3 seconds, the same length as the shake.
		/// </summary>
		IEnumerator getMenuBackAfterTransition()
		{
			yield return new WaitForSeconds(3f);
		}
	}
}
