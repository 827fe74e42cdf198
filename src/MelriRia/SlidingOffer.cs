/*
 * A promotion panel that slides in from the right edge of the main camera's view to offer a coin
 * pack. Awake places the graphic at the screen edge and records that spot as the rest position.
 * Construct wires up the buttons and measures how far the panel slides. The slider button toggles
 * between sliding out and back in, and the offer button buys the pack through BillingManager only
 * while the panel is out.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public class SlidingOffer : MonoBehaviour,IPromotionScreen
	{
		public GameObject sliderButton;
		public GameObject OfferButton;
		public GameObject sliderGraphics;

		private float xPadding = 50;
		/// <summary>
		/// Added to the sprite width in Construct, so a sprite 300 units wide slides out 240 units.
		/// </summary>
		private float bgOffsetX = -60;

		private SpriteRenderer sliderSpriteRenderer;
		private float bgWidth;
		/// <summary>
		/// True while the panel is slid out; both slide methods check it so that repeated clicks do
		/// nothing.
		/// </summary>
		private bool isInPosition = false;

		private BoxCollider clickArea;

		public Action<CoinPackData,string> onPurchase;
		private CoinPackData promotionData;

		private Screen currentScreen;

		tk2dUIItem onScreenButton;

		Vector3 normalPosition;

		bool isButtonEnabled = true;

		void Awake()
		{
			// The x comes from the right edge of the viewport and y/z from this object, then the
			// panel is moved left by xPadding.
			Vector3 proposedPosition = Camera.main.ViewportToWorldPoint(new Vector3(1, 0.5f, 0));
			proposedPosition = new Vector3 (proposedPosition.x, transform.position.y, transform.position.z); 
			proposedPosition += new Vector3 (-xPadding, 0f, 0f);
			sliderGraphics.transform.position = proposedPosition;

			// Stored as a local position because the tweens in Slide move localPosition.
			normalPosition = sliderGraphics.transform.localPosition;

			clickArea = GetComponent<BoxCollider> ();
			onScreenButton = GetComponent<tk2dUIItem> ();
			// A click on this object's own item always slides the panel in, even when the buttons
			// are disabled.
			onScreenButton.OnClick += HandleOnScreenButtonClick;
		}

		void HandleOnScreenButtonClick ()
		{
			SlideIn ();
		}

		public void Construct(CoinPackData coinPack)
		{
			// one way

			promotionData = coinPack;

			if (sliderButton != null)
			{
				tk2dUIItem sliderButtonItem = sliderButton.GetComponent<tk2dUIItem>();
				sliderButtonItem.OnClick += HandleOnSliderClick;
			}

			if (OfferButton != null)
			{
				tk2dUIItem offerButtonItem = OfferButton.GetComponent<tk2dUIItem>();
				offerButtonItem.OnClick += HandleOnOfferClick;
			}

			if (sliderGraphics != null)
			{
				// bgWidth stays 0 until this runs, so sliding out before Construct leaves the
				// panel where it is.
				sliderSpriteRenderer = sliderGraphics.GetComponent<SpriteRenderer>();
				
				// adds negative padding to bgWidth, so don't need to subtract xPadding
				bgWidth = sliderSpriteRenderer.bounds.size.x + bgOffsetX;
			}
		}

		public void Construct(Texture2D backgroundImage, IPromotionData promotionData, Player player = null)
		{
			// other way

			SlidingOfferDealData slidingOfferDealData = promotionData as SlidingOfferDealData;

			SpriteRenderer mSpriteRenderer = sliderGraphics.GetComponent<SpriteRenderer> ();
			// Pivot on the left-middle edge, so the image extends rightwards from the panel's
			// position.
			mSpriteRenderer.sprite = Sprite.Create(backgroundImage, new Rect(0f, 0f, backgroundImage.width, backgroundImage.height), new Vector2(0f, 0.5f), 1f);

			Construct (slidingOfferDealData.coinPack);
		}

		public void Close()
		{
			GameObject.Destroy(gameObject);
		}

		public void Disable()
		{
			isButtonEnabled = false;
		}

		public void Enable()
		{
			isButtonEnabled = true;
		}
		
		private void HandleOnOfferClick()
		{
			if (!isButtonEnabled)
				return;

			if (!isInPosition)
				return;

			// Nothing happens if no purchase handler is set; the receipt is passed on only after
			// BillingManager completes the purchase.
			if (onPurchase != null)
			{
				BillingManager.sharedManager().Buy(promotionData.coinPackTag, delegate(PurchasableItem purchasedItem, string reciept)
				{
					onPurchase(promotionData, reciept);
				});
			}
		}

		private void HandleOnSliderClick()
		{
			if (!isButtonEnabled)
				return;
			
			if (isInPosition)
			{
				SlideIn();
			}
			else
			{
				SlideOut();
			}
		}

		private void Slide(Vector3 position, GoEaseType easeType)
		{
			// Running tweens are removed first so that a reversed slide does not compete with one
			// still in progress.
			Go.killAllTweensWithTarget(sliderGraphics);
			var tween = sliderGraphics.transform.localPositionTo(0.8f, position, false);
			tween.easeType = easeType;
			Go.addTween(tween);
		}

		private void SlideOut()
		{
			if (isInPosition) return;

			// The click area is active only while the panel is out, and SlideIn turns it off
			// again.
			clickArea.enabled = true;
			isInPosition = true;
			Vector3 moveTo = normalPosition + new Vector3(-bgWidth, 0f);
			Slide(moveTo, GoEaseType.SineOut);
		}

		private void SlideIn()
		{
			if(isInPosition == true)
			{
				clickArea.enabled = false;
				isInPosition = false;
				Slide(normalPosition, GoEaseType.SineIn);
			}
		}
	}
}
