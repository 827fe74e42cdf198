/*
 * A lobby machine button that reports clicks as its machine name, dims and blocks itself while
 * locked, disables clicks during a stage download, plays scale pop animations, and shows a
 * progressive jackpot amount. Awake subscribes to the click event and caches the sprite and
 * jackpot text, and OnDestroy unsubscribes. init must supply the locked text before
 * updateLockState(true), because that text goes to the lock layer. The stored lock flag makes
 * setButtonStatus ignore requests while locked.
 */
using UnityEngine;
using MelriRia;

namespace MelriRia
{
    public class PandaSlotsLobbyMachineButton : MonoBehaviour, ISwipeableAnimationObject
    {
        public tk2dUIItem button;
        public string machineName;
        public System.Action<string> onMachinePress;
        public PandaSlotsLobbyStageDownloadLayer stageDownloadLayer;
        public PandaSlotsLobbyMachineLockLayer machineLockLayer;
        public GameObject stageDownloadLayerGameobject;
        public GameObject machineLockLayerGameObject;
        public GameObject ProgressiveJackpotGameObject;
        public ITextComponent m_ProgressiveJackpotText;
        public bool hasProgressiveJackpots = false;

        private bool mIsLocked = false;
        private tk2dSprite _sprite;
        private string _lockedString = null;
        private AssetBundleConfiguration _machineConfig = null;
        private bool _isDownloading = false;

        // Use this for initialization
        void Awake()
        {
            // Subscribe to button press event
            button.OnClick += onButtonPress;

            // The sprite is cached once here, so updateLockState can change its alpha later.
            _sprite = GetComponentInChildren<tk2dSprite>();
            button.enabled = true;
            // Keeps RGB and forces alpha to 1.0, so every button starts with the unlocked look.
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, 1.0f);
            if (ProgressiveJackpotGameObject != null)
            {
                // The panel shows only when both this button's flag and the game config allow
                // jackpots; the text is looked up only when the button flag is set, so
                // onGoldenJackpotChanged writes nothing otherwise.
                ProgressiveJackpotGameObject.SetActive(hasProgressiveJackpots && GameConfig.data.PROGRESSIVE_JACKPOT_CONFIGURATION.hasProgressiveJackpot);
                if (hasProgressiveJackpots)
                {
                    m_ProgressiveJackpotText = (ITextComponent)ProgressiveJackpotGameObject.GetComponentInChildren(typeof(ITextComponent));
                }
            }
        }

        void onButtonPress()
        {
            // Passing the name lets one handler serve every machine button.
            onMachinePress(machineName);
        }

        // Update is called once per frame
        void Update()
        {
        }

        // Use this for initialization
        void Start()
        {
        }

        public void init(string lockedString)
        {
            _lockedString = lockedString;
        }

        public void updateLockState(bool isLocked)
        {
            // Stored so setButtonStatus cannot re-enable a locked button.
            mIsLocked = isLocked;
            if (isLocked)
            {
                button.enabled = false;
                if (_sprite != null)
                {
                    // Dims the locked machine by alpha only; for example, white (1,1,1,1) becomes
                    // (1,1,1,0.7).
                    _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, 0.7f);
                }
                machineLockLayer.SetText(_lockedString);
            }
            else
            {
                button.enabled = true;
                if (_sprite != null)
                {
                    _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, 1.0f);
                }
            }
            // The lock layer is visible exactly while locked, and its text was set just above.
            machineLockLayer.gameObject.SetActive(isLocked);
        }

        public void setButtonStatus(bool enabled)
        {
            // Disable button press if locked
            if (!mIsLocked)
            {
                // While locked, the requested state is ignored and the button stays disabled.
                button.enabled = enabled;
            }
        }

        // ------------------------------------------------------------------------------
        // Private methods
        // ------------------------------------------------------------------------------
        private void ShowMachineLockedPopup()
        {
        }

        private void OnMachineLockedPopupClose()
        {
            button.enabled = true;
        }

        public void setStageDownloadProgress(float progress)
        {
            stageDownloadLayer.SetProgress(progress);
        }

        public void onStageDownloadCompleted(bool downloadSucceeded, string resultString)
        {
            button.enabled = true;
            stageDownloadLayer.FinishDownloadSequence();
            // Clearing the flag makes canBeSkipped return false again.
            _isDownloading = false;
        }

        public void onStageDownloadStarted()
        {
            button.enabled = false;
            stageDownloadLayer.StartDownloadSequence();
            _isDownloading = true;
        }

        public void setStageDownloadStatus(bool isDownloading)
        {
            // Only true starts the download view; false changes nothing, so the end of a download
            // must come through onStageDownloadCompleted.
            if (isDownloading)
            {
                onStageDownloadStarted();
            }
        }

        public void RunPopOutAnimation()
        {
            // Grows from zero to 1.05, dips to 0.95 and settles at 1.0, in three 0.15-second steps
            // (0.45 s in all).
            gameObject.transform.localScale = Vector3.zero;
            var tweenChain = new GoTweenChain();
            tweenChain.append(gameObject.transform.scaleTo(0.15f, new Vector3(1.05f, 1.05f, 1.0f)));
            tweenChain.append(gameObject.transform.scaleTo(0.15f, new Vector3(0.95f, 0.95f, 1.0f)));
            tweenChain.append(gameObject.transform.scaleTo(0.15f, new Vector3(1.0f, 1.0f, 1.0f)));
            tweenChain.play();
        }

        public void RunPopInAnimation()
        {
            var tweenChain = new GoTweenChain();
            // Swells to 1.05, then shrinks to zero over 0.3 s in all; the object stays active at
            // zero scale.
            tweenChain.append(gameObject.transform.scaleTo(0.15f, new Vector3(1.05f, 1.05f, 1.0f)));
            tweenChain.append(gameObject.transform.scaleTo(0.15f, Vector3.zero));
            tweenChain.play();
        }

        public void onGoldenJackpotChanged(long amount)
        {

            if (hasProgressiveJackpots && m_ProgressiveJackpotText != null)
            {
                m_ProgressiveJackpotText.text = Tools.getNumericFormatString(amount);

            }
        }

        public bool canBeSkipped()
        {
            // True only between onStageDownloadStarted and onStageDownloadCompleted.
            return _isDownloading;
        }

        void OnDestroy()
        {
            // Un-subscribe from button press event
            button.OnClick -= onButtonPress;
        }
    }
}
