/*
 * Holds one special gift offered by the server: coin and level counts, a message, and two image
 * URLs whose textures are filled in later. loadPromotionTexture fetches both images in one
 * CachingManager batch and stores each by matching its URL. SpecialGiftScreen can then build
 * sprites from singlePackTexture and coinGraphicsTexture.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class SpecialGift
	{
        private int m_nCoins;
        private int m_nLevels;
        private string m_pszMessage;
        private string m_pszGraphicsURL;
        private string m_pszCoinGraphicsURL;

        public Texture2D singlePackTexture;
        public Texture2D coinGraphicsTexture;

        public SpecialGift(int coins, int levels, string message, string graphics_url, string coingraphics_url)
        {
            m_pszCoinGraphicsURL = coingraphics_url;
            m_pszGraphicsURL = graphics_url;
            m_nCoins = coins;
            m_nLevels = levels;
            m_pszMessage = message;
        }

        public bool isReadyToDisplay 
        {
            get {
                // Only the main graphics URL is checked here; the coin texture plays no part in
                // readiness.
                bool _canDisplay = m_pszGraphicsURL != null && (CachingManager.instance.hasImageInCache(m_pszGraphicsURL) || singlePackTexture != null);
                return _canDisplay;
            }
        }

        public int Coins {
            get {
                return m_nCoins;
            }
        }

        public int Levels {
            get {
                return m_nLevels;
            }
        }

        public string Message {
            get {
               return m_pszMessage;
            }
            set {
                m_pszMessage = value;
            }
        }

        public void loadPromotionTexture(Action onLoad, Action onLoadFailed)
        {
            // When both textures are already loaded, no request is made and onLoad runs at once.
            if (singlePackTexture != null && coinGraphicsTexture != null) {
                onLoad();
                return;
            }

            // A null or empty main URL fails straight away without asking the cache; the coin URL
            // is not checked here.
            if (String.IsNullOrEmpty(m_pszGraphicsURL)) {
                onLoadFailed();
            }
            else {
                CachingManager.instance.LoadImagesFromCacheOrWeb(new string[]{m_pszGraphicsURL, m_pszCoinGraphicsURL},
                                                           this, (CachingManager.TextureRequest[] textureRequests, object sender) => {
                    foreach (var tex in textureRequests) {
                        // Results are matched by URL rather than by position, so the order of the
                        // batch does not matter.
                        if (tex.url == m_pszGraphicsURL) {
                            singlePackTexture = tex.texture;
                        }
                        if (tex.url == m_pszCoinGraphicsURL) {
                            coinGraphicsTexture = tex.texture;
                        }
                    }
                    onLoad();
                }, (sender) => {
                    onLoadFailed();
                });
            }
        }
		
	}
}
