/*
 * One lobby machine button. It forwards clicks with its machine name, and it tracks a lock state
 * that dims the sprite and shows a lock layer with the required text and level. It also drives a
 * download layer through the start, progress and finish calls, and plays scale pop animations. The
 * lock flag takes priority over external enable calls, while download start and completion set the
 * button's enabled state directly.
 */
using System;
using UnityEngine;
using PlayFab.Internal;

namespace MelriRia
{
	public class UnicornSlotsLobbyMachineButton : MonoBehaviour
	{
		private const string COMING_SOON_IDENTITIFIER = "comingsoon";
		private const float DURATION_BETWEEN_STAGES_ANIMATION = 0.15f;
		
		public tk2dUIItem button;
		public string machineName;
		/// <summary>
		/// Assigned by the lobby GUI for buttons with a non-empty name. A click raises it with
		/// `machineName`.
		/// </summary>
		public Action<string> onMachinePress;
		
		public UnicornSlotsLobbyStageDownload stageDownloadLayer;
		public UnicornSlotsLobbyLockLayer machineLockLayer;
		
		public GameObject stageDownloadLayerGameobject;
		public GameObject machineLockLayerGameObject;
		
		string _lockedString;
		int _level;
		private tk2dSprite _sprite;

		private bool _currentlyLocked;
		AssetBundleConfiguration _assetBundleConfiguration;

		bool _isDownloading = false;
		
		void Awake()
		{
			button.OnClick += onButtonPress;
			_sprite = GetComponentInChildren<tk2dSprite>();
			
			// A button named "comingsoon" starts disabled. Every button starts with a fully opaque
			// sprite.
			if(!machineName.Equals(COMING_SOON_IDENTITIFIER))
			{
				button.enabled = true;
			}
			else
			{
				button.enabled = false;
			}
			_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, 1.0f);
		}
		
		private void onButtonPress()
		{
			onMachinePress(machineName);
		}
		
		void Update ()
		{
			
		}
		
        void Start()
        {
        }

        public void init(string lockedString, int level)
		{
			_lockedString = lockedString;
			_level = level;
		}
		
		public void updateLockState(bool isLocked)
		{
			// When locked, the button is disabled, the sprite is dimmed to 0.7 alpha, and the lock
			// layer gets the text and level from `init`. The lock layer is active only while the
			// button is locked.
			_currentlyLocked = isLocked;
			if(isLocked)
			{
				button.enabled = false;
				if(_sprite != null)
				{
					_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, 0.7f);
				}
                machineLockLayer.SetText(_lockedString);
				machineLockLayer.SetLevel(_level);
			}
			else
			{
				button.enabled = true;
				if(_sprite != null)
				{
					_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, 1.0f);
				}
			}
			machineLockLayer.gameObject.SetActive(isLocked);
		}
		
		public void setButtonStatus(bool enabled)
		{
			// Ignored while locked, so a general enable cannot make a locked machine clickable.
			// Only `updateLockState(false)` lifts the lock.
			if(!_currentlyLocked)
			{
				button.enabled = enabled;
			}
		}
		
		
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
			// Re-enables the button and closes the download sequence whether or not the download
			// succeeded.
			button.enabled = true;
			stageDownloadLayer.FinishDownloadSequence();
			_isDownloading = false;
		}

        public void onStageDownloadStarted()
		{
			button.enabled = false;
			stageDownloadLayer.StartDownloadSequence();
			_isDownloading = true;
		}

		public void setStageDownloadStatus (bool isDownloading)
		{
			// Only starts the download sequence; passing false changes nothing.
			if (isDownloading)
            {
                onStageDownloadStarted();
            }
		}

		
		public void RunPopOutAnimation()
		{

            // Grows from zero scale through 1.05 and 0.95 to 1.0, in three 0.15 s steps (0.45 s in
            // total).
            gameObject.transform.localScale = Vector3.zero;

            GoTweenChain tweenChain = new GoTweenChain();
            
            GoTweenChain tween1 = tweenChain.append(gameObject.transform.scaleTo(DURATION_BETWEEN_STAGES_ANIMATION, new Vector3(1.05f, 1.05f, 1f)));
            tweenChain.append(gameObject.transform.scaleTo(DURATION_BETWEEN_STAGES_ANIMATION, new Vector3(0.95f, 0.95f, 1f)));
            tweenChain.append(gameObject.transform.scaleTo(DURATION_BETWEEN_STAGES_ANIMATION, new Vector3(1.0f, 1.0f, 1f)));
           
            tweenChain.play();

		}


        public void RunPopInAnimation()
        {

            GoTweenChain tweenChain = new GoTweenChain();

            // Swells to 1.05, then shrinks to zero, in two 0.15 s steps (0.3 s in total).
            GoTweenChain tween1 = tweenChain.append(gameObject.transform.scaleTo(DURATION_BETWEEN_STAGES_ANIMATION, new Vector3(1.05f, 1.05f, 1f)));
            tweenChain.append(gameObject.transform.scaleTo(DURATION_BETWEEN_STAGES_ANIMATION, Vector3.zero));

            tweenChain.play();
        }

		public bool canBeSkipped()
		{
			// True only between download start and download completion.
			return _isDownloading;
		}
		
		void OnDestroy()
		{
			button.OnClick -= onButtonPress;
		}

		public GameObject createBigThemePrefab()
		{
			return null;
		}
	}

}
