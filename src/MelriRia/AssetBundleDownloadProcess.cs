/*
 * Tracks a single asset bundle download and relays its progress and outcome to whoever subscribed.
 * It keeps the bundle name and a list of holder keys with duplicates skipped. Progress reaches the
 * reportProgress event through setProgress. reportSuccess and reportFailure each build a
 * DownloadCompletionInfo and pass it through setCompletionStatus to the OnDownloadComplete
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

namespace MelriRia
{
public class AssetBundleDownloadProcess
{
	public string assetBundleName;
	/// <summary>
	/// Holder keys registered for this download, kept in insertion order with no duplicates.
	/// </summary>
	List<string> holderKeys = new List<string>();

	public AssetBundleDownloadProcess( string bundleName )
	{
		assetBundleName = bundleName;
	}

  public event Action<string, float> reportProgress;

  /// <summary>
  /// This is a plain delegate field rather than an event, so assigning to it replaces every earlier
  /// handler.
  /// </summary>
  public Action<string, AssetBundleManager.DownloadCompletionInfo> OnDownloadComplete;

  public void AddHolderKey( string HolderKey )
  {
    // Contains is a linear scan, so adding a key that is already present does nothing.
    if (!holderKeys.Contains(HolderKey))
    {
      holderKeys.Add(HolderKey);
    }
  }

  /// <summary>
  /// The live list itself is returned, so a caller that changes it changes this process's holder
  /// keys.
  /// </summary>
  public List<string> getHolderKeys()
  {
    return holderKeys;
  }

  public void setProgress( float progress )
  {
    // With no subscribers the progress value is dropped.
    if(null != reportProgress)
      reportProgress(assetBundleName, progress);
  }

  public void reportFailure( bool isLocalDownload )
  {
    AssetBundleManager.DownloadCompletionInfo info = new AssetBundleManager.DownloadCompletionInfo();
    info.bundleName = this.assetBundleName;
    info.localDownload = isLocalDownload;
    info.result = AssetBundleManager.DownloadCompletionResult.DownloadFailed;
    this.setCompletionStatus(info);
  }

  public void reportSuccess( bool isLocalDownload )
  {
    AssetBundleManager.DownloadCompletionInfo info = new AssetBundleManager.DownloadCompletionInfo();
    info.bundleName = this.assetBundleName;
    info.localDownload = isLocalDownload;
    info.result = AssetBundleManager.DownloadCompletionResult.DownloadSucceeded;
    this.setCompletionStatus(info);
  }

  /// <summary>
  /// Both report methods end here, and a result is lost if no completion handler is set.
  /// </summary>
  public void setCompletionStatus( AssetBundleManager.DownloadCompletionInfo info )
  {
    if(null != OnDownloadComplete)
      OnDownloadComplete(assetBundleName, info);
  }
}
}
