/*
 * Drives one progressive jackpot display: its amount text, its qualified and unqualified
 * indicators, and a banner that slides, holds and slides again. The banner plays when the
 * qualified status changes, or on a click while no banner animation is running. The chain field
 * keeps the running tween sequence, so a new status change can end it early and start over.
 */
using UnityEngine;

namespace MelriRia 
{
	public class ProgressiveJackpItem : MonoBehaviour
	{
		public GameObject indecation;
		public GameObject unqualified;
		public GameObject amountGameObject;
		public eJackpotType m_JackpotType;
		public eJackpotType JackpotType
		{
			get {
				return m_JackpotType;
			}
		}

		public GameObject unqualifiedBanner;
		public GameObject qualifiedBanner;


		GoEaseType SecondMoveEaseType = GoEaseType.SineOut;
		private ITextComponent jackpotAmountTextComponent;
		private bool isQualified;
		private bool bannerAnimationInProgress = false;
		private tk2dUIItem itemUiItem;
		private GoTweenChain chain;
		/// <summary>
		/// Distance in local units that the banner moves on each slide.
		/// </summary>
		float bannerAnimationLength = 55f;

		void Awake()
		{
            unqualifiedBanner.SetActive(false);
            qualifiedBanner.SetActive(false);

            jackpotAmountTextComponent = (ITextComponent)amountGameObject.GetComponent(typeof(ITextComponent));

			itemUiItem = GetComponentInChildren<tk2dUIItem>();
			itemUiItem.OnClick += OnBannerClicked;
		}
		
		/// <summary>
		/// Only a real change of status replays the banner; the indicator objects are set on every
		/// call.
		/// </summary>
		public void SetJackpotQualifiedStatus(bool status)
		{
			if(isQualified != status)
			{
				isQualified = status;
				bannerAnimation();
			}

			indecation.SetActive(status);
			unqualified.SetActive(!status);
		}

		public void SetJackpotAmount(long amount)
		{
			jackpotAmountTextComponent.text = Tools.getNumericFormatString(amount);
		}

		private void OnBannerClicked()
		{
			if(!bannerAnimationInProgress)
				bannerAnimation();
		}

		/// <summary>
		/// Picks the banner that matches isQualified and returns without playing if it is null. A
		/// running animation is completed and both banners hidden first, so a status change
		/// mid-animation restarts with the new banner.
		/// </summary>
		void bannerAnimation()
		{
			if (bannerAnimationInProgress)
			{
				qualifiedBanner.SetActive(false);
				unqualifiedBanner.SetActive(false);
				chain.complete();
			}
			bannerAnimationInProgress = true;

			GameObject banner = null;
			if(isQualified)
			{
				if(qualifiedBanner!=null)
					banner = qualifiedBanner;
				else
					return;
			}
			else
			{
				if(unqualifiedBanner!=null)
					banner = unqualifiedBanner;
				else
					return;
			}

			banner.SetActive(true);

			// Resets y to 0 so each run starts at the same place. With length 55, the banner moves
			// to y = -55 in 0.5 s, waits 4 s, then moves to y = +55. target2 is computed from the
			// reset position before any tween has run.
			banner.transform.localPosition = new Vector3(0.0f, 0.0f, banner.transform.localPosition.z);

			chain = new GoTweenChain();
			var target = banner.transform.localPosition - new Vector3(0.0f, bannerAnimationLength, 0.0f);
			var tween = Go.to(banner.transform, 0.5f, new GoTweenConfig().localPosition(target));
			tween.easeType = SecondMoveEaseType;
			chain.append(tween);
			chain.appendDelay(4.0f);
			var target2 = banner.transform.localPosition + new Vector3(0.0f, bannerAnimationLength, 0.0f);
			var tween2 = Go.to(banner.transform, 0.5f, new GoTweenConfig().localPosition(target2));
			tween2.easeType = SecondMoveEaseType;
			chain.append(tween2);
			// Clearing the flag here lets a later click play the banner again.
			chain.setOnCompleteHandler( (tweenCompleted) => { bannerAnimationInProgress = false; banner.SetActive(false); } );
			chain.play();
		}

		/// <summary>
		/// Ends any chain still held before this object goes away.
		/// </summary>
		void OnDestroy()
		{
			if (chain != null)
				chain.complete();
		}
	}
}
