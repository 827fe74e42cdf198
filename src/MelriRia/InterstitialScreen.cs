/*
 * Shows an in-house full-screen interstitial on its Screen component. loadInterstitial sets the
 * background image and stores the ad data and the player. Tapping the ad reports a click with the
 * target app id, opens the ad's URL and closes the screen, while the close button just closes it;
 * either way, OnClose runs after the screen closes.
 */
using System;
using Prime31;
using SmartLocalization;
using UnityEngine;
using MelriRia;

namespace MelriRia
{
	[RequireComponent (typeof (Screen))]
	public class InterstitialScreen : MonoBehaviour {

		public tk2dUIItem closeButton;
		public tk2dUIItem openAdButton;

		public System.Action OnClose;

		Screen parentScreen;
        InterstitialData currentIntData;
		IPlayer currentPlayer;
		public GameObject backgroundSprite;

        void Start () {
            // The buttons are wired in Start, so a click before Start has run has no handler.
            parentScreen = GetComponent<Screen>();

            openAdButton.OnClick += onAdPressed;
            closeButton.OnClick += onClose;

        }

        public void loadInterstitial(Texture2D texture, InterstitialData interstitialData, IPlayer player)
        {
            SpriteRenderer bk_render = backgroundSprite.GetComponent<SpriteRenderer>();
            bk_render.sprite = Sprite.Create(texture, new Rect(0,0,texture.width,texture.height), new Vector2(0.5f,0.5f), 1);
            currentIntData = interstitialData;
	        // Both values must be set before the ad button is pressed, because onAdPressed reads
	        // them.
	        currentPlayer = player;
        }

       

		void onAdPressed(){
			
			InterstitialManager.sharedManager().reportInterstitialClicked(currentPlayer, currentIntData.placement, InterstitialManager.InterstitialSource.MELRIRIA, currentIntData.to_app_id);
			Application.OpenURL(currentIntData.AdURL);
			
			onClose ();
		}

		void onClose(){
			
			parentScreen.Close();
			
			if(OnClose != null)
			{
				OnClose();
			}
		}
	}
}
