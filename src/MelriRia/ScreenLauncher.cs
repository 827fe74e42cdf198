/*
 * Loads a screen prefab by name and request tag, instantiates it, finds its Screen component on
 * the root or on a child, and hands that Screen to the launch action. The caller's onClosed is
 * wired to the screen's onClose event, or called at once when no Screen can be made, so anything
 * waiting on it is not left stalled. A launcher works only once: later Launch calls return without
 * doing anything.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    // Opens a screen prefab when its turn comes (e.g. a spot display queued until the spin ends) and reports when that screen has closed.
    public class ScreenLauncher
    {
        private string prefabName;
        private string resourceRequestTag;
        private Action<Screen> launchAction;

        public bool wasLaunched { get; private set; }

        public ScreenLauncher(string prefabName, string resourceRequestTag, Action<Screen> launchAction)
        {
            this.prefabName = prefabName;
            this.resourceRequestTag = resourceRequestTag;
            this.launchAction = launchAction;
        }

        public void Launch(Action onClosed)
        {
            if (wasLaunched)
            {
                return;
            }
            // Set before loading, so even a failed launch counts; retrying needs a new launcher.
            wasLaunched = true;

            Screen screen = null;
            GameObject prefab = ResourceManager.sharedManager.LoadPrefab(prefabName, resourceRequestTag);
            if (prefab != null)
            {
                GameObject screenObject = GameObject.Instantiate(prefab);
                screen = screenObject.GetComponent<Screen>();
                if (screen == null)
                {
                    screen = screenObject.GetComponentInChildren<Screen>();
                }
                if (screen == null)
                {
                    // An instance with no Screen is destroyed rather than left in the scene.
                    GameObject.Destroy(screenObject);
                }
            }

            if (screen == null)
            {
                LogManager.sharedManager.LogError("ScreenLauncher: no screen prefab " + prefabName);
                if (onClosed != null)
                {
                    onClosed();
                }
                return;
            }

            // Subscribed before launchAction runs, so a screen that closes during its own launch
            // still reports.
            screen.onClose += (closedScreen) =>
            {
                if (onClosed != null)
                {
                    onClosed();
                }
            };
            if (launchAction != null)
            {
                launchAction(screen);
            }
        }
    }
}
