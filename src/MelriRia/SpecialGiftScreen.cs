/*
 * Displays a loaded SpecialGift as a popup and reports when it closes. Awake caches the sprite
 * renderers, the text components and the required Screen component, and hooks the close button.
 * Show builds sprites from the gift's textures and sets the message and the formatted coin amount.
 * A click asks Screen to close and then calls the stored onClose.
 */
using System;
using UnityEngine;


namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class SpecialGiftScreen : MonoBehaviour
	{
		public GameObject background;
		private SpriteRenderer backgroundSpriteRenderer;
		
		public GameObject coinGraphicsObject;
		private SpriteRenderer coinGraphicsSprite;
		
		public GameObject closeButton;
		private Action _onClose;
		private Screen _screen;

		public GameObject messageTextObject;
		private ITextComponent messageTextMesh;
		public GameObject giftAmountTextObject;
		private ITextComponent giftAmountTextMesh;
		
		void Awake()
		{
			tk2dUIItem closeBtn = closeButton.GetComponent<tk2dUIItem>();	
			closeBtn.OnClick += HandleOnClick;
			
			backgroundSpriteRenderer = background.GetComponent<SpriteRenderer>();
			coinGraphicsSprite = coinGraphicsObject.GetComponent<SpriteRenderer>();
			_screen = GetComponent<Screen>();
			messageTextMesh = (ITextComponent)messageTextObject.GetComponent(typeof(ITextComponent));
			giftAmountTextMesh = (ITextComponent)giftAmountTextObject.GetComponent(typeof(ITextComponent));
		}
		
		void HandleOnClick()
		{
			_screen.Close(OnDidClose);
		}

		public void Show(SpecialGift specialGift, Action onClose)
		{
			// Both textures are read for their width and height, so they must be loaded, for
			// example through SpecialGift.loadPromotionTexture, before Show is called.
			_onClose = onClose;

			Texture2D bgTexture = specialGift.singlePackTexture;
			// Sprites use the whole texture, a centre pivot and 1 pixel per unit.
			backgroundSpriteRenderer.sprite = Sprite.Create(bgTexture,
			                                 new Rect(0, 0, bgTexture.width, bgTexture.height),
			                                 new Vector2(0.5f, 0.5f), 1);
			Texture2D coinTexture = specialGift.coinGraphicsTexture;
			coinGraphicsSprite.sprite = Sprite.Create(coinTexture,
			                                          new Rect(0, 0, coinTexture.width, coinTexture.height),
			                                          new Vector2(0.5f, 0.5f), 1);

			messageTextMesh.text = specialGift.Message;
			giftAmountTextMesh.text = Tools.getNumericFormatString(specialGift.Coins);
		}

		void OnDidClose()
		{
			if (_onClose != null) { _onClose(); }
		}
	}
}
