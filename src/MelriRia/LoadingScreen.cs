/*
 * Shows a spinning loading indicator with a label for a set timeout. startRotating loops a
 * relative 360° rotation of 1.5 s enough times to span timeout. When the loops finish, the
 * onTimeout event fires and the screen closes. closeScreen stops the spinner's tweens before
 * closing the Screen component, and OnDestroy runs it as well.
 */
using BestHTTP;
using UnityEngine;

namespace MelriRia {
    [RequireComponent(typeof(MelriRia.Screen))]
    public class LoadingScreen : MonoBehaviour
    {
        private MelriRia.Screen screen;

        /// <summary>
        /// Seconds before the timeout event fires. Each instance copies it into timeout.
        /// </summary>
        public static readonly float DEFAULT_TIMEOUT = 60f;

        public static readonly string DEFAULT_LOADING_TEXT = "CHECKING NETWORK STATUS...";

        public delegate void onTimeoutDelegate();

        public event onTimeoutDelegate onTimeout;

        public float timeout = DEFAULT_TIMEOUT;

        private string loadingText = DEFAULT_LOADING_TEXT;

        public GameObject loadingBarSprite;

        public tk2dTextMesh loadingLabel;

        public string LoadingText
        {
            get
            {
                return loadingText;
            }
            // Setting the text also writes it to loadingLabel, so the label must be assigned
            // first.
            set
            {
                loadingText = value;
                this.loadingLabel.text = loadingText;
            }
        }

        // Use this for initialization
        void Start()
        {
            screen = GetComponent<MelriRia.Screen>();
            startRotating();
            // Reassigns the stored text so the label shows it, or any value set before Start.
            LoadingText = loadingText;
        }

        void startRotating()
        {
            float rotationDuration = 1.5f;
            // The count is truncated. The default 60 s gives 60/1.5 = 40 spins, so the timeout
            // fires after 60 s. A 2 s timeout gives 1 spin, firing at 1.5 s.
            int iterationAmount = (int)(this.timeout / rotationDuration);

            GoTweenConfig screenOpenConfig = new GoTweenConfig()
            {
                loopType = GoLoopType.RestartFromBeginning,
                iterations = iterationAmount
            }
            .addTweenProperty(new RotationTweenProperty(new Vector3(0, 0, 360), true, true));

            GoTween t = new GoTween(this.loadingBarSprite.transform, rotationDuration, screenOpenConfig,
                delegate (AbstractGoTween tween)
                {
                    // Runs only when every iteration has finished.
                    this.onTimeoutReached();
                });

            Go.addTween(t);
        }

        void onTimeoutReached()
        {
            if (this.onTimeout != null)
            {
                this.onTimeout();
            }
            closeScreen();
        }

        void closeScreen()
        {
            // Killing the tweens first means a close from OnDestroy or another path cannot fire
            // the timeout afterwards.
            Go.killAllTweensWithTarget(loadingBarSprite.transform);
            if (screen != null)
            {
                screen.Close();
            }
            else
            {
                LogManager.sharedManager.LogWarnning("Closing empty screen");
            }
        }

        void OnDestroy()
        {
            closeScreen();
            onTimeout = null;
            this.loadingBarSprite = null;
            this.loadingLabel = null;
            this.screen = null;
        }
    }
}
