/*
 * Shows a sale promotion whose background image is supplied at runtime, with a buy button and a
 * close button. Start places the close button near the top-right of the screen. loadImage builds a
 * sprite from the texture and, for two app IDs, scales it to cover the screen. Buying and closing
 * are reported through the public delegates. The texture is destroyed once the screen has finished
 * closing.
 */
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class SalePromoScreen : MonoBehaviour
    {
        public void onClose()
        {
            // Both buttons are disabled so no further close or buy can start during the close. The
            // texture is destroyed in the close callback, but onSalePromoClosed is raised at once,
            // without waiting for it.
            closeButton.enabled = false;
            buyButton.enabled = false;

			m_Screen.Close(delegate{ Destroy(m_Texture);});
			onSalePromoClosed();
        }

		private Screen m_Screen;

        private System.Action m_OnClose;

        public GameObject backgroundSprite;

        public tk2dUIItem closeButton;
        public tk2dUIItem buyButton;

        private Texture2D m_Texture;

        public delegate void OnSalePromoBuy(SalePromoScreen salePromoScreen);

        public delegate void OnSalePromoClosed();

        public OnSalePromoBuy onSalePromoBuy;

        public OnSalePromoClosed onSalePromoClosed;

        void Start()
        {
            m_Screen = GetComponent<Screen>();
            buyButton.OnClickUIItem += onBuy;
            closeButton.OnClick += onClose;

            Vector3 spriteScreenPos = Camera.main.WorldToScreenPoint(closeButton.transform.position);
            // Moves the close button to fixed screen fractions. x becomes width/1.05 (1920 px →
            // about 1828.6). Then, reading the new position back, y becomes height/1.09 (1080 px →
            // about 990.8). Depth is kept.
            Vector3 newSpriteScreenPos = new Vector3(UnityEngine.Screen.width / 1.05f, spriteScreenPos.y, spriteScreenPos.z);
            closeButton.transform.position = Camera.main.ScreenToWorldPoint(newSpriteScreenPos);

            spriteScreenPos = Camera.main.WorldToScreenPoint(closeButton.transform.position);
            newSpriteScreenPos = new Vector3(spriteScreenPos.x, UnityEngine.Screen.height / 1.09f, spriteScreenPos.z);
            closeButton.transform.position = Camera.main.ScreenToWorldPoint(newSpriteScreenPos);
        }

        void OnDestroy()
        {
            onSalePromoClosed = null;

            onSalePromoBuy = null;

            backgroundSprite = null;

            closeButton = null;

            buyButton = null;
        }

        private void onBuy(tk2dUIItem sender)
        {
            // Buttons are locked only when the store can be shown; otherwise they stay active, and
            // the buy callback is raised in both cases.
            if(CoinStoreManager.instance.canStoreBeDsiplayed)
            {
                closeButton.enabled = false;
                buyButton.enabled = false;
            }

            onSalePromoBuy(this);
        }

        public void loadImage(Texture2D texture)
        {
            // Kept so the close callback in onClose can destroy it.
            m_Texture = texture;

            SpriteRenderer spriteRenderer = backgroundSprite.GetComponent<SpriteRenderer>();
            // The sprite covers the whole texture, pivoted at its centre, at one pixel per world
            // unit.
            spriteRenderer.sprite = Sprite.Create(texture,   new Rect(0, 0, texture.width, texture.height),  new Vector2(0.5f, 0.5f), 1f);

			if (GameConfig.data.APP_ID == A.j.wg(27650) ||GameConfig.data.APP_ID == A.j.wg(68894))
			{
				ResizeSpriteToFillScreen(backgroundSprite, Camera.main, 1, 1);
			}
        }


        /// <summary>
        /// Fits each axis separately, then applies the larger of the two scales to both axes. The
        /// sprite therefore covers the screen and overflows on the other axis; for example, x 1.2
        /// and y 1.5 both become 1.5.
        /// </summary>
        void ResizeSpriteToFillScreen(GameObject theSprite, Camera theCamera, int fitToScreenWidth, int fitToScreenHeight) {
            ResizeSpriteToFitScreen(theSprite, theCamera, fitToScreenWidth, fitToScreenHeight);
            float spriteScale = Mathf.Max(theSprite.transform.localScale.x, theSprite.transform.localScale.y);
            theSprite.transform.localScale = new Vector2(spriteScale, spriteScale);
        }

        void ResizeSpriteToFitScreen(GameObject theSprite, Camera theCamera, int fitToScreenWidth, int fitToScreenHeight) {
            SpriteRenderer spriteRenderer = theSprite.GetComponent <SpriteRenderer>();
            // Reset so that an axis which is not fitted keeps scale 1.
            theSprite.transform.localScale = new Vector3(1f, 1f, 1f);
            
            float spriteWidth = spriteRenderer.sprite.bounds.size.x;
            float spriteHeight = spriteRenderer.sprite.bounds.size.y;
            
            tk2dCamera tkCam = GameObject.FindGameObjectWithTag(A.j.wg(68915)).GetComponent<tk2dCamera>();
            
            float devicePixelRatio = 1.204f;
            
            // The world height of the screen is orthographicSize doubled, divided by the fixed
            // 1.204 and by the tk2d camera's pixels per meter. Width then follows the screen's
            // aspect ratio; for example, height 1000 at 1920×1080 gives about 1777.8.
            float worldScreenHeight = (float)(theCamera.orthographicSize* 2.0f / devicePixelRatio) / tkCam.CameraSettings.orthographicPixelsPerMeter;
            float worldScreenWidth = worldScreenHeight / UnityEngine.Screen.height * UnityEngine.Screen.width;
            
            // A fit value of 1 stretches that axis to the full screen dimension, 2 to half of it,
            // and 0 leaves the axis unchanged.
            if (fitToScreenWidth != 0) {
                Vector2 v2=new Vector2(worldScreenWidth / spriteWidth / fitToScreenWidth, theSprite.transform.localScale.y);
                theSprite.transform.localScale = v2;
            }
            
            if (fitToScreenHeight != 0) {
                Vector2 v2=new Vector2(theSprite.transform.localScale.x, worldScreenHeight / spriteHeight / fitToScreenHeight);
                theSprite.transform.localScale = v2;
            }
        }
    }
}
