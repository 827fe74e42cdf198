/*
 * Drives a lobby collect button that shows either a ready-to-collect look or a countdown timer.
 * Display is called from outside with the current state and time string, and it swaps sprites,
 * text objects and the particle effect to match. A press shakes the button and plays a gong, and
 * the OnCollectPress callback runs only when the shake finishes.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class UnicornSlotsLobbyCollectButton : MonoBehaviour
	{
		public tk2dUIItem button;

		public TMPro.TextMeshPro timeText;

		public tk2dSprite buttonGraphic;

		public GameObject collectSprite;

		public GameObject collectedSpriteEnabled;

		public GameObject collectedSpriteDisabled;

		/// <summary>
		/// Runs at the end of the press shake, not at the moment of the press.
		/// </summary>
		public Action OnCollectPress;

		public ParticleSystem onCollectReadySystem;

		public GameObject collectTextObject;

		public GameObject timerObject;

		public AudioClip gongSound;

		public string CollectSprite;

		public string CollectedSprite;

		private tk2dSprite collectSpriteRenderer;

		private static readonly int ReadyToCollect = 1;

		private static readonly int Timing = 2;

		/// <summary>
		/// Has no initializer, so its value is 0, distinct from ReadyToCollect (1) and Timing (2).
		/// </summary>
		private static readonly int TimingFinished;

		private int CollectingState = TimingFinished;

		private void Awake()
		{
			button.OnDown += onCollect;
			// The cached sprite is later switched between the CollectSprite and CollectedSprite
			// names by onStateChange.
			collectSpriteRenderer = collectSprite.GetComponent<tk2dSprite>();
		}

		private void Start()
		{
		}

		private void onCollect()
		{
			if (onCollectReadySystem != null)
			{
				onCollectReadySystem.Stop();
			}
			// The tween shakes the position by up to 7.5 units in x and y for 0.75 seconds, and
			// its completion handler calls OnCollectPress.
			GoTween tween = new GoTween(base.gameObject.transform, 0.75f, new GoTweenConfig().addTweenProperty(new ShakeTweenProperty(new Vector3(7.5f, 7.5f, 0f), GoShakeType.Position, 1, true)), delegate
			{
				OnCollectPress();
			});
			SoundManager.sharedManager().playEffect(gongSound);
			Go.addTween(tween);
		}

		public void Display(bool canCollect, string newTimeString)
		{
			onStateChange(canCollect);
			if (canCollect)
			{
				// The isPlaying check keeps repeated Display calls from restarting the effect.
				if (onCollectReadySystem != null && !onCollectReadySystem.isPlaying)
				{
					onCollectReadySystem.Play();
				}
				timerObject.SetActive(false);
				collectTextObject.SetActive(true);
				CollectingState = ReadyToCollect;
				// Only the ready branch reactivates the object, and the timer branch leaves its
				// active state as it is.
				base.gameObject.SetActive(true);
				collectSprite.SetActive(true);
			}
			else
			{
				if (onCollectReadySystem != null)
				{
					onCollectReadySystem.Stop();
				}
				CollectingState = Timing;
				timerObject.SetActive(true);
				collectTextObject.SetActive(false);
				timeText.text = newTimeString;
			}
		}

		private void onStateChange(bool canCollect)
		{
			if (canCollect)
			{
				collectedSpriteEnabled.SetActive(true);
				collectSpriteRenderer.SetSprite(CollectSprite);
				collectedSpriteDisabled.SetActive(false);
				return;
			}
			collectedSpriteEnabled.SetActive(false);
			collectSpriteRenderer.SetSprite(CollectedSprite);
			collectedSpriteDisabled.SetActive(true);
		}

		public void setEnabled(bool isEnabled)
		{
			// This disables the tk2dUIItem component only, so the button stays visible.
			button.enabled = isEnabled;
		}

		private void Update()
		{
		}
	}
}
