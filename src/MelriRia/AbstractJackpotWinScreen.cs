/*
 * Base of jackpot win screens. Create loads the named prefab for a resource tag, instantiates it,
 * and stores the tag, amount and close callback on its component. It then parents the instance
 * under the given object, and subclasses call OnScreenClose to run the callback.
 */
using System;
using UnityEngine;

namespace MelriRia {
    public abstract class AbstractJackpotWinScreen : MonoBehaviour
    {
        public const string JACKPOT_WIN_SCREEN_NAME = "JackpotWinScreen";

        protected long winAmount;
        protected string resourceRequestTag;
        private Action onClose;

        public static AbstractJackpotWinScreen Create(string resourceRequestTag, GameObject parent, long winAmount, Action onClose)
        {
            GameObject prefab = ResourceManager.sharedManager.LoadPrefab(JACKPOT_WIN_SCREEN_NAME, resourceRequestTag);
            GameObject instance = GameObject.Instantiate(prefab);
            AbstractJackpotWinScreen screen = instance.GetComponent<AbstractJackpotWinScreen>();
            // The prefab's root must carry a subclass of this type.
            screen.Construct(resourceRequestTag, winAmount, onClose);
            instance.transform.parent = parent.transform;
            return screen;
        }

        public void Construct(string resourceRequestTag, long winAmount, Action onClose)
        {
            this.resourceRequestTag = resourceRequestTag;
            this.winAmount = winAmount;
            this.onClose = onClose;
        }

        protected void OnScreenClose()
        {
            // The callback is optional; with none set, closing does nothing here.
            if (onClose != null)
            {
                onClose();
            }
        }
    }
}
