/*
 * Decides whether a stage can open at once or must first download its asset bundles, and relays
 * AssetBundleManager download events to callbacks supplied by the owner. The constructor
 * subscribes to the manager's completion and progress events. Unsubscribe detaches them, since
 * those subscriptions keep this object reachable. After a successful download, a machine stage
 * opens through the OpenStage callback if shouldOpenStage agrees, and a lobby stage replaces the
 * current scene.
 */
using System;
using UnityEngine;
using MelriRia;

namespace MelriRia
{
public class StageOpener
{
	#region Private Variables
	private Action<String,bool,string> OnStageDownloadCompleted;
	private Action<String> OnStageDownloadStarted;
	private Action<String,float> OnStageDownloadProgressChange;
	private Action<String> OpenStage;
	
	Func<AssetBundleManager.DownloadCompletionInfo, bool> shouldOpenStage;
	#endregion
	
	#region Constructor
	public StageOpener(Action<String,bool,string> OnStageDownloadCompleted,
	                   Action<String> OnStageDownloadStarted,
	                   Action<String,float> OnStageDownloadProgressChange,
	                   Action<String> OnOpenStage,Func<AssetBundleManager.DownloadCompletionInfo,bool> shouldOpenStage)
	{
		OpenStage += OnOpenStage;
		this.OnStageDownloadProgressChange += OnStageDownloadProgressChange;
		this.OnStageDownloadStarted += OnStageDownloadStarted;
		this.OnStageDownloadCompleted += OnStageDownloadCompleted;
		this.shouldOpenStage = shouldOpenStage;
		
		AssetBundleManager.instance.onDownloadCompleted += onStageDownload_completd;
		AssetBundleManager.instance.onDownloadProgressChange += onDownloadProgressChange;
	}
	#endregion
	
	#region Public Functions
	public void startOpenStageRequest(String stageName, Player player)
	{
		// requirements is null if no configured stage has this name.
		StageRequirements requirements = GameConfig.data.STAGES_REQUIREMENTS.Find(x=>x.stageName.Equals(stageName));
		
		// Already-loaded bundles open the stage at once. Otherwise a download is requested, and
		// the started callback fires only when the manager says one is needed.
		if(AssetBundleManager.instance.isStagesAssetBundleLoaded(requirements))
		{
			if(OpenStage != null)
				OpenStage(stageName);
		}
		else
		{
			if(AssetBundleManager.instance.needToDownloadStage(requirements))
			{
				if(OnStageDownloadStarted!=null)
				{
					OnStageDownloadStarted(stageName);
				}
			}
			
			// The download is requested whether or not needToDownloadStage was true; its result
			// arrives in onStageDownload_completd.
			AssetBundleManager.instance.DownloadAssetBundlesForStage(requirements);
		}
	}
	
	public void openStage(String stageName)
	{
		if(GameConfig.data.HAS_STAGE_LOADER)
		{
			// With a stage loader, loading goes through LoadingManager starting from FIRST_STAGE;
			// otherwise the environment swaps stages directly.
			LoadingManager.instance.LoadStage(GameConfig.data.FIRST_STAGE,stageName,StageOpenTriggerType.OpenedFromAnotherStage);
		}
		else
		{
			AppEnvironment.instance.ReplaceStage(stageName,StageOpenTriggerType.OpenedFromAnotherStage);
		}
		
	}
	
	/// <summary>
	/// A stage counts as unlocked only when the preference key (unlock prefix plus stage name)
	/// holds exactly "1". A missing key or any other value means locked. The player argument is not
	/// read.
	/// </summary>
	public static bool isStageLocked(StageRequirements requirements, Player player)
	{
		string val = "1";
		var preFixId = Lobby.STAGE_UNLOCKED_STRING;
		
		if(PlayerPreferencesWriter.HasKey(preFixId + requirements.stageName))
		{
			var str = PlayerPreferencesWriter.GetString(preFixId + requirements.stageName);
			if(str.Equals(val))
			{
				return false;
			}
		}
		return true;
	}
	#endregion

	#region Event Handlers
	private void onStageDownload_completd(string stageName,AssetBundleManager.DownloadCompletionInfo info)
	{
		// Any result other than DownloadSucceeded is a failure, reported with the error key
		// network_retry and an analytics event.
		bool successfuleResult =info.result == AssetBundleManager.DownloadCompletionResult.DownloadSucceeded;
		
		string error = string.Empty;
		
		if(!successfuleResult)
		{
			error = "network_retry";
			
			if(OnStageDownloadCompleted != null)
			{
				OnStageDownloadCompleted(stageName, successfuleResult, error);
			}
			
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("failure_csd_download_stage");
		}
		else
		{
			error = String.Empty;
			
			if(OnStageDownloadCompleted != null)
				OnStageDownloadCompleted(stageName,successfuleResult,error);
			
			AssetBundleConfiguration stageConfig = GameConfig.data.getStageConfiguration(stageName);
			
			// shouldOpenStage is called for every successful download, but its answer matters only
			// for machine bundles. A lobby bundle replaces the current scene whatever it returns,
			// and other types get only the completion callback.
			if(this.shouldOpenStage(info) && stageConfig.assetBundleType == AssetBundleType.Machine)
			{
				if(OpenStage != null)
					OpenStage(stageName);
			}
			else if(stageConfig.assetBundleType == AssetBundleType.Lobby)
			{
				AppEnvironment.instance.ReplaceCurrentStageWithStageScene(stageName,true);
			}
		}
	}
	
	private void onDownloadProgressChange(string stageName, float progressPercentage)
	{
		if(OnStageDownloadProgressChange != null)
		{
			OnStageDownloadProgressChange(stageName,progressPercentage);
		}
	}
	
	public void Unsubscribe()
	{
		// Subtracting each private delegate from itself clears it to null, so later relays call
		// nothing.
		OpenStage -= OpenStage;
		OnStageDownloadProgressChange -= OnStageDownloadProgressChange;
		OnStageDownloadStarted -= OnStageDownloadStarted;
		OnStageDownloadCompleted -= OnStageDownloadCompleted;
		
		// Detaching from the manager is skipped once wasDestroyed reports it is gone.
		if(AssetBundleManager.wasDestroyed == false)
		{
			AssetBundleManager.instance.onDownloadCompleted -= onStageDownload_completd;
			AssetBundleManager.instance.onDownloadProgressChange -= onDownloadProgressChange;
		}
	}
	
	~StageOpener()
	{
		
	}
	#endregion
}
}
