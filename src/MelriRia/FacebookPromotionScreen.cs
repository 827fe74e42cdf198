/*
 * Shows a promotion image that offers coins for connecting to Facebook. Construct sizes the image
 * and positions the close and connect buttons from its pixel dimensions. Tapping the connect area
 * starts a Facebook login with the "email" permission. A successful login syncs player prefs,
 * passes the coin amount to onFacebookConnectDone, and closes the screen. A failed login leaves
 * the screen open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class FacebookPromotionScreen : MonoBehaviour, IPromotionScreen
    {
        const string REQUIRED_FB_LOGIN_EMAIL = "email";
        Screen screen;
        public GameObject backgroundObject;
        public tk2dUIItem button;
        public GameObject closeButtonObject;
        IFacebookData player;
        long coins;

        public Action<long> onFacebookConnectDone;

        // Use this for initialization
        void Start()
        {
            screen = GetComponent<Screen>();
            button.OnClick += onConnect;
        }

        public void Construct(Texture2D backgroundImage, IPromotionData promotionData, Player player)
        {
            FacebookPromotionData facebookPromotionData = promotionData as FacebookPromotionData;
            coins = facebookPromotionData.coins;
            this.player = player;

            SpriteRenderer backgroundSpriteRenderer = backgroundObject.GetComponent<SpriteRenderer>();
            // With 1 pixel per unit and a centred pivot, one image pixel equals one local unit, so
            // the sizes below are in pixels.
            backgroundSpriteRenderer.sprite = Sprite.Create(backgroundImage, new Rect(0, 0, backgroundImage.width, backgroundImage.height), new Vector2(0.5f, 0.5f), 1.0f);

            // Integer halves of the image give its top-right corner. For an 800x600 image at the
            // origin that corner is (400, 300), so the close button sits at (360, 260, -5).
            Vector3 backgroundSize = backgroundSpriteRenderer.transform.localPosition + new Vector3(backgroundImage.width / 2, backgroundImage.height / 2);
            closeButtonObject.transform.localPosition = new Vector3(backgroundSize.x - 40, backgroundSize.y - 40, -5);

            tk2dUIItem closeButtonTk = closeButtonObject.GetComponent<tk2dUIItem>();
            closeButtonTk.OnClick += () => {
                onClose();
            };

            // The bottom edge of the image; the button is centred in the bottom sixth. For a
            // 600-pixel-high image, 600 / 6 = 100 and half of that is 50. The button sits 50 units
            // above the edge, with a collider 800 wide and 100 high.
            Vector3 adjust = backgroundSpriteRenderer.transform.position - new Vector3(0, backgroundImage.height * 0.5f);

            Vector3 newLocation = adjust + new Vector3(0, backgroundImage.height / 6 * 0.5f);
            button.gameObject.transform.position = newLocation;
            button.gameObject.GetComponent<BoxCollider>().size = new Vector3(backgroundImage.width, backgroundImage.height / 6, 0.01f);
        }

        public void Close()
        {
            screen.Close();
        }

        void onConnect()
        {
            List<string> permissionsArray = new List<string>()
            {
                REQUIRED_FB_LOGIN_EMAIL
            };
            // No failure callback is given, so the screen stays open if the login does not
            // succeed.
            FacebookManager.instance.login(player, permissionsArray, onFacebookLoginSuccess, null);
        }

        void onFacebookLoginSuccess()
        {
            // Prefs are synced and the coins reported only when a listener is set. The screen
            // closes either way.
            if (onFacebookConnectDone != null)
            {
                AppEnvironment.instance.syncPlayerPrefs();

                onFacebookConnectDone(coins);
            }
            Close();
        }

        void onClose()
        {
            Close();
        }
    }
}
