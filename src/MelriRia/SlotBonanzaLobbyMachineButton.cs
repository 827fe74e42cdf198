/*
 * Runs one lobby machine button. SetMachineData fixes its name and block size, picks a placeholder
 * banner and starts a spinning loader. Once the banner handler allows it, the real banner is
 * fetched through the caching manager. init stores the stage requirements, and updateLockState
 * compares them with the player's level and balance to switch between enabled and disabled
 * visuals. A press reports the machine name, or while locked asks the lobby for a locked popup.
 * Download calls are passed to the sibling progress component.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public class SlotBonanzaLobbyMachineButton : MonoBehaviour
	{
		/// <summary>
		/// Disabled presses on a slot with this name do nothing.
		/// </summary>
		private const string BLANK_SPOT_COMING_SOON = "comming";

		public tk2dUIItem button;
		public string machineName;
		public SlotBonanzaMachineBlockSize blockSize;
		public Action<string> onMachinePress;
		public Action<StageRequirements> onMachineLockedNotify;

		public GameObject lockedIcon;
		public GameObject enabledState;
		public GameObject disabledState;
		public GameObject m_VipBadge;
		public GameObject m_VipIdication;

		public GameObject buttonCenterPlaceholder;
		public GameObject bannerPlaceHolder;
		public GameObject bannerLoading;

		private SlotBonanzaLobbyStageDownloadProgress stageDownloadProgress;
		private bool _isEnabled;
		private bool _isBannerLoaded;
		private bool _bannerLocked;
		private bool canUseVip =false;
		StageRequirements stageRequirement;

		SlotBonanzaMachineData m_Data;

		private void Awake()
		{
			// The banner event is static, so it is unsubscribed in OnDestroy; otherwise destroyed
			// buttons from earlier pages would keep receiving it.
			LobbyBannersHandler.onComplete += onBannerPathFound;
			button.OnClick += onButtonPress;
			// Every button starts disabled until updateLockState runs with requirements.
			_isEnabled = false;

			enabledState.SetActive(_isEnabled);
			disabledState.SetActive(!_isEnabled);
			stageDownloadProgress = GetComponent<SlotBonanzaLobbyStageDownloadProgress>();
		}

		private void onButtonPress()
		{	
			// Nothing changes _isEnabled in between, so a press runs at most one of the two
			// branches.
			if (!_isEnabled)
			{
				if (machineName.Equals(BLANK_SPOT_COMING_SOON)){
					return;
				}

				ShowMachineLockedPopup();
			}

			if (_isEnabled)
			{
				if ( onMachinePress != null)
				{
					onMachinePress(machineName);
				}
			}
		}

		public void init(StageRequirements stageConfiguration)
		{
			stageRequirement = stageConfiguration;

			// VIP badge won't display if required balance is 0.
			m_VipBadge.SetActive(stageConfiguration.requiredBalance > 0);
		}

		public void updateLockState(int UserLevel, long UserBalance)
		{
			if(stageRequirement != null)
			{
				// Both requirements must hold. With required level 5 and balance 1000, a level 6
				// player holding 500 is disabled and sees the VIP indication but no lock icon.
				_isEnabled = (stageRequirement.requiredLevel <= UserLevel) && (stageRequirement.requiredBalance <= UserBalance);
				m_VipIdication.SetActive(stageRequirement.requiredBalance > UserBalance);
				enabledState.SetActive(_isEnabled);
				disabledState.SetActive(!_isEnabled);

				// The lock icon appears only when the level alone blocks the machine.
				if(!_isEnabled && !m_VipIdication.activeSelf)
				{
					lockedIcon.SetActive(true);
				}
			}
		}
		
		private void ShowMachineLockedPopup()
		{
			if(onMachineLockedNotify != null)
			{
				// Requirements are fetched again from GameConfig by name rather than taken from
				// the stored field.
				StageRequirements stageReq = GameConfig.data.getStageRequirements(machineName);
				onMachineLockedNotify(stageReq);
			}
		}
		
		private void OnMachineLockedPopupClose()
		{
			button.enabled = true;
		}

		#region Stage Download
		public void setStageDownloadProgress(float progress)
		{
			stageDownloadProgress.SetProgress(progress);
		}
		
		public void onStageDownloadCompleted(bool downloadSucceeded, string resultString)
		{
			button.enabled = true;
			stageDownloadProgress.FinishDownloadSequence(downloadSucceeded);
		}

		public void onStageDownloadStarted()
		{
			// The button ignores clicks until onStageDownloadCompleted re-enables it.
			button.enabled = false;
			stageDownloadProgress.StartDownloadSequence();
		}

		public void setStageDownloadStatus(bool isDownloading)
		{
			if (isDownloading) {
				onStageDownloadStarted ();
			}
		}
		#endregion

		public void SetMachineData(SlotBonanzaMachineData data)
		{
			m_Data      = data;
			blockSize   = m_Data.GetBlockSize();
			machineName = m_Data.GetMachineTag();
			// The badge is placed using the placeholder sprite bounds before setLoadingBar swaps
			// the sprite.
			placeVipBadge();
			setLoadingBar();
			RefreshSprite();
		}
		
		public void RefreshSprite()
		{
			// Nothing is fetched until the handler reports that banners can be placed.
			// onBannerPathFound retries when it fires.
			if(!_isBannerLoaded)
			{
				if (LobbyBannersHandler.canBannersBePlaced)
				{
					string bannerFilePath			                 = LobbyBannersHandler.getBannerPathForMachine(machineName);

					CachingManager.instance.LoadImageFromCacheOrWeb(bannerFilePath,this,(texture, sender) =>{
						// The callback may be shared by several buttons; only the response whose
						// sender is this instance is used.
						if(!ReferenceEquals(this, sender))
							return;
						// Pivot at the centre and 1 pixel per unit.
						var sprite   = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f,0.5f), 1.0f);

						if(disabledState != null)
						{
							if (disabledState.GetComponent<SpriteRenderer> () != null) {
								Go.killAllTweensWithTarget(bannerLoading.transform);
								bannerLoading.SetActive(false);
								bannerPlaceHolder.SetActive(false);
								disabledState.GetComponent<SpriteRenderer> ().sprite = sprite;
								enabledState.GetComponent<SpriteRenderer> ().sprite = sprite;
							}
						}
						
						// The flag is set even when no renderer was updated, so no later retry
						// happens.
						_isBannerLoaded = true;
					},null);
				}
			}
		}

		private void setLoadingBar()
		{
			string placeHolderName = string.Empty;
			
			if (blockSize.Equals(SlotBonanzaMachineBlockSize.BlockSizeOne)){
				// The placeholder sprite name joins a block-size prefix with the machine type.
				placeHolderName = "defaultBackground1x3_" + SlotBonanzaLobbyConstants.getMachineTypeFromName(machineName).ToString();
			}
			else{
				placeHolderName = "defaultBackground1x6_" + SlotBonanzaLobbyConstants.getMachineTypeFromName(machineName).ToString();
			}

			bannerPlaceHolder.GetComponent<tk2dSprite>().SetSprite(placeHolderName);

			if (machineName.Equals (BLANK_SPOT_COMING_SOON)) {
				// The blank slot's placeholder is tinted grey at 150 of 255 per channel.
				bannerPlaceHolder.GetComponent<tk2dSprite>().color = new Color(150/255f,150/255f,150/255f);
			}
			
			runLoadingBarAnimation();
		}

		private void runLoadingBarAnimation()
		{
			var config = new GoTweenConfig();
			// Each loop rotates the loader a relative 360 degrees on z in 1.5 s, and
			// setIterations(-1) repeats it indefinitely.
			var rotationProperty = new RotationTweenProperty(new Vector3(0, 0, 360), true, true);

			config.loopType = GoLoopType.RestartFromBeginning;
			config.setIterations(-1);

			config.addTweenProperty(rotationProperty);

			var loadingBarGoTween = new GoTween(bannerLoading.transform, 1.5f, config, (t) => {});

			Go.addTween(loadingBarGoTween);
		}

		private void placeVipBadge()
		{
			// One-block badges sit at the placeholder's half-height and two-block badges at its
			// full height.
			if (blockSize == SlotBonanzaMachineBlockSize.BlockSizeOne)
				m_VipBadge.transform.position = new Vector3(m_VipBadge.transform.position.x, bannerPlaceHolder.GetComponent<tk2dSprite>().GetBounds().extents.y, m_VipBadge.transform.position.z); 
			else
				m_VipBadge.transform.position = new Vector3(m_VipBadge.transform.position.x, bannerPlaceHolder.GetComponent<tk2dSprite>().GetBounds().extents.y*2, m_VipBadge.transform.position.z);
		}

		private void onBannerPathFound()
		{
			if (!_isBannerLoaded)
			{
				RefreshSprite();
			}
		}

		private void OnDestroy()
		{
			LobbyBannersHandler.onComplete -= onBannerPathFound;
		}
	}
}
