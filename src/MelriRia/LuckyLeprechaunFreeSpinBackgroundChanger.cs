/*
 * Swaps the sprites of the main background, the reels backdrop and a left and right line indicator
 * pair between assigned replacement sprites and the sprites they showed at startup. Awake caches
 * the renderers and their starting sprites, so ChangeBackground and RestoreBackground can then be
 * called in any order and any number of times.
 */
using UnityEngine;

namespace MelriRia
{
    public class LuckyLeprechaunFreeSpinBackgroundChanger : MonoBehaviour, IBackgroundChanger
    {
        public Sprite backgroundImageToPut;
        private Sprite backgroundImageToKeep;
        private SpriteRenderer backgroundRenderer;

        public Sprite reelsBackgroundToPut;
        private Sprite reelsBackgroundToKeep;
        private SpriteRenderer reelsRenderer;

        public Sprite lineIndicatorToPut;
        private Sprite lineIndicatorToKeep;
        private SpriteRenderer lineRendererLeft;
        private SpriteRenderer lineRendererRight;

        /// <summary>
        /// Must run before either swap method, since both use the renderers found here by child
        /// name.
        /// </summary>
        void Awake()
        {
            backgroundRenderer = transform.FindChild(A.j.wg(52113)).GetComponent<SpriteRenderer>();
            backgroundImageToKeep = backgroundRenderer.sprite;
            reelsRenderer = transform.FindChild(A.j.wg(52130)).GetComponent<SpriteRenderer>();
            reelsBackgroundToKeep = reelsRenderer.sprite;
            lineRendererLeft = transform.FindChild(A.j.wg(52147)).GetComponent<SpriteRenderer>();
            lineRendererRight = transform.FindChild(A.j.wg(52182)).GetComponent<SpriteRenderer>();
            // Only the left indicator's starting sprite is kept, so restoring gives both
            // indicators that sprite.
            lineIndicatorToKeep = lineRendererLeft.sprite;
        }

        public void ChangeBackground()
        {
            // A replacement sprite left unassigned in the inspector is null and clears that
            // renderer's image.
            backgroundRenderer.sprite = backgroundImageToPut;
            reelsRenderer.sprite = reelsBackgroundToPut;
            lineRendererLeft.sprite = lineIndicatorToPut;
            lineRendererRight.sprite = lineIndicatorToPut;
        }

        public void RestoreBackground()
        {
            backgroundRenderer.sprite = backgroundImageToKeep;
            reelsRenderer.sprite = reelsBackgroundToKeep;
            lineRendererLeft.sprite = lineIndicatorToKeep;
            lineRendererRight.sprite = lineIndicatorToKeep;
        }
    }
}
