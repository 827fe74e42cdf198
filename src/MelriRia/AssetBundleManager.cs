/*
 * Loads asset bundles on demand, either from the Unity cache or by asking the game server for a
 * URL and downloading them, and keeps loaded bundles in memory under holder keys. A request goes
 * through the private DownloadAssetBundle. That method joins a download already in flight,
 * completes at once for a loaded bundle, or registers a new AssetBundleDownloadProcess and starts
 * the loadAssetBundle coroutine. Stage downloads chain these requests one required bundle at a
 * time and fold each bundle's progress into a stage-wide value. Shortly after Start, bundles
 * flagged for preloading are fetched into the cache one after another and released again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Asset bundle manager.
	/// This manager reads the Configuration from a configuration file in the root of the thin project and tries to lazy load those files 
	/// according with the configuration. 
	/// 
	/// The manager also provides a download and caching facility. On expressed demand it will download the asset bundles from the specified url if they are not already cached
	/// and cache them in the standard "Asset Bundle cache". 
	/// </summary>
	public class AssetBundleManager : MonoBehaviour 
	{
		/// <summary>
		/// Set once the singleton component is destroyed, after which the instance getter returns
		/// null instead of building a new object. Nothing in this class resets it.
		/// </summary>
		public static bool wasDestroyed = false;
		
		private static AssetBundleManager _instance = null;
		private IPlayer _player;

		/// <summary>
		/// Holder key used for stage downloads; it matches the default key of UnloadAssetBundle, so
		/// stage bundles can be released without passing a key.
		/// </summary>
		private readonly string DEFAULT_ASSETBUNDLEKEY = "DEFAULT";

		/// <summary>
		/// One entry per bundle currently being fetched or loaded, keyed by bundle name; having an
		/// entry is what marks a bundle as loading. Entries are removed on success and on each
		/// failure path, so a later request starts afresh.
		/// </summary>
		private Dictionary<string, AssetBundleDownloadProcess> _assetBundleDownloadProcesses = new Dictionary<string,AssetBundleDownloadProcess>();
		/// <summary>
		/// Queue of preload configurations; the head is the bundle currently preloading, and
		/// OnComplete pops it.
		/// </summary>
		private List<AssetBundleConfiguration> _configurations;
		
		/// <summary>
		/// Bundles held in memory, keyed by bundle name. Bundles with version 0 never get an entry
		/// here but still count as loaded.
		/// </summary>
		public Dictionary<string, AssetBundleHolder> loadedAssetBundles = new Dictionary<string, AssetBundleHolder>();

		/// <summary>
		/// Stage-level progress from 0 to 1, raised with the stage name.
		/// </summary>
		public event Action<string , float> onDownloadProgressChange;
		/// <summary>
		/// Raised once per stage download, either on the first failed bundle or after the last
		/// bundle succeeds.
		/// </summary>
		public event Action<string, DownloadCompletionInfo> onDownloadCompleted;

		private static Action<string , float> onStaticDownloadProgressChange;

		public enum DownloadCompletionResult { DownloadSucceeded, DownloadFailed };

		/// <summary>
		/// Passed to completion callbacks. stageName is filled only in stage-level reports, and
		/// localDownload is true when the bundle came from memory or a local load rather than a
		/// remote download.
		/// </summary>
		public struct DownloadCompletionInfo
		{
			public string bundleName;
			public string stageName;
			public bool localDownload;
			public DownloadCompletionResult result;
		}

		/// <summary>
		/// Counts the remote bundles a stage must fetch so that stage progress can be scaled.
		/// numberOfLoadedRemotes is the number of distinct names added minus those not yet removed.
		/// </summary>
		public class MultipleDownloadsData
		{
			List<string> bundlesRemainingToLoad = new List<string>();
			public MultipleDownloadsData() {}

			public void removeBundle(string name)
			{
				bundlesRemainingToLoad.Remove(name);
			}

			public void addBundle(string name)
			{
				if (!bundlesRemainingToLoad.Contains(name))
				{
					bundlesRemainingToLoad.Add(name);
					// The counter grows only for a new name, so adding the same bundle twice
					// leaves the total unchanged.
					numberOfRemoteDownloads ++;
				}
			}

			public int numberOfRemoteDownloads { get; private set; }
			public int numberOfLoadedRemotes{ get { return numberOfRemoteDownloads - bundlesRemainingToLoad.Count; } }
		}
		
		//
		// Singleton Instance Management
		//

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>
		/// The instance.
		/// </value>
		public static AssetBundleManager instance
		{
			get
			{
				// Creates the manager lazily on first access, but not once it has been destroyed,
				// so callers after destruction get null.
				if (_instance == null && !wasDestroyed)
				{
					_instance = Create();
				}
				
				return _instance;
			}
		}
		
		/// <summary>
		/// Create this instance.
		/// </summary>
		private static AssetBundleManager Create()
		{
			// The component lives on its own new GameObject, and Unity's Start on it begins the
			// preload sequence.
			GameObject gameObject = new GameObject("AssetBundleManager");
			AssetBundleManager instance = gameObject.AddComponent<AssetBundleManager>();

			return instance;
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		private void OnDestroy()
		{
			wasDestroyed = true;
		}

		public void SetPlayer(IPlayer player)
		{
			_player = player;
		}

		public bool isStagesAssetBundleLoaded(StageRequirements requirements)
		{
			return isAssetBundlesLoaded(requirements.getRequiredAssetBundles());
		}

		/// <summary>
		/// An empty list counts as loaded; otherwise every name must pass isAssetBundleLoaded.
		/// </summary>
		bool isAssetBundlesLoaded (List<string> assetBundles)
		{
			foreach(string bundleName in assetBundles)
			{
				if (!isAssetBundleLoaded(bundleName))
				{
					return false;
				}
			}
			return true;
		}

		// 
		// Pre-loading
		//

		void Start ()
		{
			StartCoroutine(StartPreload());
		}
		
		/// <summary>
		/// Starts the preload.
		/// Gets the bundles from the configuration that are set to preload on startup and start the preload process.
		/// </summary>
		/// <returns>The preload.</returns>
		IEnumerator StartPreload ()
		{
			// prevents multiple downloads from colliding
			yield return new WaitForSeconds(1);
			
			// Only configurations flagged for preload are queued. They are handled one at a time,
			// and each starts only when the previous one completes.
			_configurations = GameConfig.data.ASSET_BUNDLE_CONFIGURATIONS.FindAll(a => a.preload);
			
			if (0 < _configurations.Count)
			{
				AssetBundleConfiguration configuration = _configurations[0];
				PreloadBundle(configuration.name);
			}
		}
		
		/// <summary>
		/// Preloads the bundle.
		/// Downloads the bundle to cache but not to memory for futur use
		/// </summary>
		/// <param name="perloadBundleName">Perload bundle name.</param>
		void PreloadBundle (string perloadBundleName)
		{
			// A separate holder key keeps a preload from releasing a bundle that another caller
			// holds. For example, if the bundle is already held under DEFAULT, adding and then
			// removing PRELOAD leaves it loaded.
			string PRELOAD_KEY = "PRELOAD";
			
			if (needToDownloadAssetBundle(perloadBundleName))
			{
				DownloadAssetBundle(perloadBundleName, PRELOAD_KEY, delegate (string bunldeName, float progress) {
				}, delegate (string bundleName, DownloadCompletionInfo info) {
					// The bundle is released right after it arrives, so it stays only in the
					// cache. This also runs on failure, where nothing was loaded and the unload
					// returns early, and the queue still advances.
					UnloadAssetBundle(bundleName, PRELOAD_KEY);
					OnComplete();
				});
				
			} else {
				OnComplete();
			}
		}
		
		void OnComplete ()
		{
			// Drops the finished head and then starts the next entry; an empty queue ends the
			// sequence.
			if (0 < _configurations.Count)
			{
				_configurations.RemoveAt(0);
			}
			
			// Preload next bundle
			if (0 < _configurations.Count)
			{
				AssetBundleConfiguration configuration = _configurations[0];
				PreloadBundle(configuration.name);
			}
		}

		/// <summary>
		/// Determines whether the asset bundle is loaded the specified bundleName.
		/// </summary>
		/// <returns><c>true</c> if this instance is asset bundle loaded the specified bundleName; otherwise, <c>false</c>.</returns>
		/// <param name="bundleName">Bundle name.</param>
		public bool isAssetBundleLoaded (string bundleName)
		{
			AssetBundleConfiguration config = getAssetBundleConfigurations(bundleName);
			
			// A version of 0 counts as loaded without any entry, while any other version needs an
			// entry in loadedAssetBundles.
			if ( 0 < config.getVersion())//not local
			{
				if (!loadedAssetBundles.ContainsKey(bundleName)) 
				{ 

					return false; 
				}
			}
			return true;
		}

		/// <summary>
		/// Gets the asset bundle configurations.
		/// </summary>
		/// <returns>The asset bundle configurations.</returns>
		/// <param name="bundleName">Bundle name.</param>
		public AssetBundleConfiguration getAssetBundleConfigurations(string bundleName)
		{
			// Linear search by exact name over the game configuration that returns the first
			// match, or null when no name matches.
			foreach(AssetBundleConfiguration config in GameConfig.data.ASSET_BUNDLE_CONFIGURATIONS)
			{
				if (config.name == bundleName)
				{
					return config;
				}
			}
			
			return null;
		}
		
		// 
		// Asset Bundle Downloading
		//

		public bool needToDownloadStage(StageRequirements requirement)
		{
			foreach(string bundleName in requirement.getRequiredAssetBundles())
			{
				if (needToDownloadAssetBundle(bundleName))
				{
					return true;
				}
			}
			
			return false;
		}
		
		public bool needToDownloadAssetBundle (string assetBundleName)
		{
			AssetBundleConfiguration config = getAssetBundleConfigurations(assetBundleName);
			
			// Bundles with version 0 are never downloaded.
			if (config.getVersion() == 0)
			{
				return false;
			}
			
			int version = 0;
			
			// The version recorded after the last remote download, or 0 when none has been
			// recorded.
			if (PlayerPreferencesWriter.HasKey(assetBundleName + "_version"))
			{
				version = PlayerPreferencesWriter.GetInt(assetBundleName + "_version");
			}

			bool cachedVersionIsTheGivenVersion = UnityEngine.Caching.IsVersionCached(assetBundleName + ".unity3d", config.getVersion());

			// A download is needed when the cache lacks the configured version or the recorded
			// version differs. For example, configured 5, cached 5 and recorded 4 gives true.
			return !cachedVersionIsTheGivenVersion || (version != config.getVersion());
		}

		public void DownloadAssetBundlesForStage(StageRequirements requirements)
		{
			// The stage counts as local only if no bundle needs downloading at the start, and each
			// bundle's result can still clear this flag.
			startDownloadForBundleInStage(requirements, 0, !needToDownloadStage(requirements), null);
		}

		public void DownloadAssetBundlesForStage(StageRequirements requirements, Action<string, DownloadCompletionInfo> OnComplete)
		{
			startDownloadForBundleInStage (requirements, 0, !needToDownloadStage(requirements), OnComplete);
		}

		private void startDownloadForBundleInStage (StageRequirements requirements, int bundleIndex, bool isLocalDownload, Action<string, DownloadCompletionInfo> OnComplete)
		{
			// Collects the bundles that need a remote fetch up front so that progress is divided
			// by their count.
			MultipleDownloadsData downloadData = new MultipleDownloadsData();

			foreach (string bundle in requirements.getRequiredAssetBundles())
			{
				if (needToDownloadAssetBundle(bundle))
				{
					downloadData.addBundle(bundle);
				}
			}

			startDownloadForBundleInStage(requirements, downloadData, bundleIndex, isLocalDownload, OnComplete);
		}

		private void startDownloadForBundleInStage (StageRequirements requirements, MultipleDownloadsData downloadData, int bundleIndex, bool isLocalDownload, Action<string, DownloadCompletionInfo> OnComplete)
		{
			// Bundles are handled strictly in order: the completion callback of one starts the
			// next, so only one stage bundle is requested at a time. Past the last index the stage
			// is reported as succeeded.
			if (bundleIndex < requirements.getRequiredAssetBundles().Count)
			{
				string bundleName = requirements.getRequiredAssetBundles()[bundleIndex];

				DownloadAssetBundle(bundleName, DEFAULT_ASSETBUNDLEKEY, delegate (string downloadBundleName, float progress) {
					int bundleIndexModifier = 1;

					if (1 < downloadData.numberOfRemoteDownloads)
					{
						bundleIndexModifier = downloadData.numberOfRemoteDownloads;
					}

					// Finished remote bundles plus the current bundle's fraction, each weighted
					// equally. With 3 remote bundles, 1 done and the current one at 0.5, this
					// gives 1/3 + 0.5/3 = 0.5. With 0 or 1 remote bundles the divisor stays 1.
					float stageProgress = downloadData.numberOfLoadedRemotes / (float) bundleIndexModifier + progress / bundleIndexModifier;
					
					if (onDownloadProgressChange != null)
					{
						onDownloadProgressChange(requirements.stageName, stageProgress);
					}
				}, delegate (string finishedDownloadBundleName, DownloadCompletionInfo info) {
					// The first failed bundle ends the stage: the failure is reported with the
					// stage name filled in, and no further bundle is started.
					if (info.result == DownloadCompletionResult.DownloadFailed)
					{
						info.stageName = requirements.stageName;

						if (onDownloadCompleted != null)
						{
							onDownloadCompleted(requirements.stageName, info);
						}

						if (OnComplete != null)
						{
							OnComplete(requirements.stageName, info);
						}

						return;
					}

					// The next index comes from the finished bundle's position in the list. The
					// stage stays local only while every bundle reports a local load.
					int nextBundleIndex = requirements.getRequiredAssetBundles().IndexOf(finishedDownloadBundleName) + 1;
					downloadData.removeBundle(finishedDownloadBundleName);

					startDownloadForBundleInStage(requirements, downloadData, nextBundleIndex, isLocalDownload && info.localDownload, OnComplete);
				});

				return;
			}

			// Reached after the last bundle, or at once for a stage with no required bundles.
			DownloadCompletionInfo info = new DownloadCompletionInfo();
			info.stageName = requirements.stageName;
			info.result = DownloadCompletionResult.DownloadSucceeded;
			info.localDownload = isLocalDownload;

			if (onDownloadCompleted != null)
			{
				onDownloadCompleted(requirements.stageName, info);
			}

			if (OnComplete != null)
			{
				OnComplete(requirements.stageName, info);
			}
		}

		public void DownloadAssetBundle(string bundleName, Action<float> onProgress, Action onDownloadComplete, Action onDownloadFailed)
		{
			DownloadAssetBundle (bundleName, DEFAULT_ASSETBUNDLEKEY, onProgress, onDownloadComplete, onDownloadFailed);
		}

		public void DownloadAssetBundle(string bundleName, string HolderKey, Action<float> onProgress, Action onDownloadComplete, Action onDownloadFailed)
		{
			DownloadAssetBundle(bundleName, HolderKey, delegate (string downloadedBundleName, float progress) {
				if (onProgress != null)
				{
					onProgress(progress);
				}
			}, delegate (string downloadedBundleName, DownloadCompletionInfo completionInfo) {
				// Completion is forwarded only when it concerns the bundle requested here.
				if (downloadedBundleName == bundleName)
				{
					if (completionInfo.result == DownloadCompletionResult.DownloadSucceeded)
					{
						onDownloadComplete();
					}
					else
					{
						onDownloadFailed();
					}
				}
			});
		}

		private void DownloadAssetBundle(string bundleName, string HolderKey, Action<string, float> reportProgress, Action<string, DownloadCompletionInfo> OnComplete)
		{
			// A bundle that is already being fetched is not requested twice; the caller joins the
			// existing process instead.
			if (isAssetBundleCurrentlyLoading(bundleName))
			{
				LogManager.sharedManager.Log("ASSET BUNDLE CURRENTLY LOADING");
				AssetBundleDownloadProcess currentDownloadProcess = _assetBundleDownloadProcesses[bundleName];

				currentDownloadProcess.AddHolderKey(HolderKey);
				Action<string, DownloadCompletionInfo> addHolderKey = delegate (string loadedBundleName, DownloadCompletionInfo loadedInfo) {
					if (loadedInfo.result == DownloadCompletionResult.DownloadSucceeded && loadedAssetBundles.ContainsKey(loadedBundleName))
					{
						loadedAssetBundles[loadedBundleName].AddHolderKey(HolderKey);
					}
				};
				// The holder-key callback is put in front so it runs before every earlier
				// callback. loadAssetBundle stores the bundle in loadedAssetBundles before
				// invoking completion, so the key lands on an existing holder. The new caller's
				// callback is appended last.
				currentDownloadProcess.OnDownloadComplete = addHolderKey + currentDownloadProcess.OnDownloadComplete;
				currentDownloadProcess.reportProgress += reportProgress;
				currentDownloadProcess.OnDownloadComplete += OnComplete;

				return;
			}

			// An already loaded bundle completes synchronously: the key is added, progress reports
			// 1, and completion reports a local success. Version 0 bundles always take this path
			// and have no entry to add the key to.
			if (isAssetBundleLoaded(bundleName))
			{
				LogManager.sharedManager.Log("ASSET BUNDLE ALREADY LOADED");
				if (loadedAssetBundles.ContainsKey(bundleName))
				{
					loadedAssetBundles[bundleName].AddHolderKey(HolderKey);
				}
				reportProgress(bundleName, 1);
				DownloadCompletionInfo completionInfo = new DownloadCompletionInfo();

				completionInfo.result = DownloadCompletionResult.DownloadSucceeded;
				completionInfo.bundleName = bundleName;
				completionInfo.localDownload = true;

				OnComplete(bundleName, completionInfo);

				return;
			}
			
			AssetBundleConfiguration assetBundleConfiguration = getAssetBundleConfigurations(bundleName);
			
			// If the asset bundle was already loaded we won't have to download it but just load it into memory, which we do in the loadAssetBundle IEnum
			bool needToDownload = needToDownloadAssetBundle(bundleName);
			
			AssetBundleDownloadProcess process = new AssetBundleDownloadProcess (bundleName);
			process.reportProgress += reportProgress;
			process.OnDownloadComplete += OnComplete;
			// Registered before any asynchronous work, so requests made while the server call is
			// pending join this process.
			_assetBundleDownloadProcesses.Add(bundleName, process);
			
			// At this point the bundle is neither loading nor loaded, so its configured version is
			// nonzero.
			if (needToDownload)
			{
				if (assetBundleConfiguration.name == bundleName && 0 != assetBundleConfiguration.getVersion())
				{
					Dictionary<string, string> parameters = new Dictionary<string, string> 
					{ 
						{ "bundle" , bundleName }
					};
					
					ServerRequest request = Reporter.getStandardServerRequestWithParameters(_player, parameters);
					request.addField("version", assetBundleConfiguration.getVersion());
					
					// The server replies with the download URL in its data field. Cached versions
					// below the configured one are cleared before the versioned download starts.
					request.sendRequest("asset_bundle_url", delegate (ServerResponse www) 
					{ 
						JSONObject JSONAssetBudleURLResponse = new JSONObject(www.text, false);

						if (JSONAssetBudleURLResponse)
						{
							string url = JSONAssetBudleURLResponse.GetField("data").str;
							LogManager.sharedManager.Log("DOWNLOADING ASSET BUNDLE FROM SERVER : " + url);

							RemovePreviousAsstBundleVersions(bundleName + ".unity3d", assetBundleConfiguration.getVersion());
							IEnumerator IEnumAssetBundleDownload = loadAssetBundle (url, bundleName, HolderKey, assetBundleConfiguration.getVersion(), false);
							StartCoroutine(IEnumAssetBundleDownload);
						}
						else
						{
							// A response that does not parse, like a failed request, reports a
							// non-local failure and forgets the process, so the next request
							// starts over.
							_assetBundleDownloadProcesses[bundleName].reportFailure(false);
							_assetBundleDownloadProcesses.Remove(bundleName); // Restart dowload
						}
					}, 
					delegate (ServerResponse www) 
					{ 
						_assetBundleDownloadProcesses[bundleName].reportFailure(false);
						_assetBundleDownloadProcesses.Remove(bundleName); // Restart dowload
					});
				}
			}
			else
			{
				// No download is needed because the configured version is cached and recorded, so
				// the bundle is loaded locally by its file name.
				IEnumerator IEnumLoadAssetBundle = loadAssetBundle(bundleName + ".unity3d", bundleName, HolderKey, assetBundleConfiguration.getVersion(), true);
				StartCoroutine(IEnumLoadAssetBundle);
			}
		}

		/// <summary>
		/// Bundles shared with the new stage are kept; the others lose the DEFAULT key and are
		/// unloaded if no other key still holds them.
		/// </summary>
		public void unloadOldStageAndKeepNewStage (StageRequirements oldStageRequirements, StageRequirements newStageRequirement)
		{
			foreach(string bundleName in oldStageRequirements.getRequiredAssetBundles())
			{
				bool removeBundle = !newStageRequirement.getRequiredAssetBundles().Contains(bundleName);

				if (removeBundle)
				{
					UnloadAssetBundle(bundleName, DEFAULT_ASSETBUNDLEKEY);
				}
			}
		}

		/// <summary>
		/// Releases one holder key and unloads the bundle with Unload(true), including its loaded
		/// assets, only when no key is left. An unknown bundle name returns at once.
		/// </summary>
		public void UnloadAssetBundle(string bundleName, string HolderKey = "DEFAULT")
		{
			
			if (!loadedAssetBundles.ContainsKey(bundleName))
			{	
				return;	
			}

			loadedAssetBundles[bundleName].RemoveHolderKey(HolderKey);
			
			if (loadedAssetBundles[bundleName].HolderCount == 0)
			{
				loadedAssetBundles[bundleName].bundle.Unload(true);
				
				// This type of class behaves as a reference type, so no longers has references
				loadedAssetBundles.Remove(bundleName);
			}
		}

		/// <summary>
		/// Reference count by distinct string keys: a key added twice is held once and is released
		/// by a single RemoveHolderKey.
		/// </summary>
		public class AssetBundleHolder
		{
			private AssetBundle _bundle;
			public AssetBundle bundle
			{
				get { return _bundle; }
				
				private set { _bundle = value; }
			}

			List<string> _holderKeys = new List<string>();
			public int HolderCount { get { return _holderKeys.Count; } }

			public AssetBundleHolder(AssetBundle assetBundle, string holderKey)
			{
				AddHolderKey(holderKey);
				bundle = assetBundle;
			}

			public void AddHolderKey(string holderKey)
			{
				if (!_holderKeys.Contains(holderKey))
				{
					_holderKeys.Add(holderKey);
				}
			}

			public void RemoveHolderKey(string holderKey)
			{
				_holderKeys.Remove(holderKey);
			}
		}

		/// <summary>
		/// Takes a file name when localDownload is true and a URL otherwise. Each path removes the
		/// bundle's process entry, and success adds the bundle to loadedAssetBundles before the
		/// completion callbacks run.
		/// </summary>
		IEnumerator loadAssetBundle(string url, string bundleName, string holderKey, int version, bool localDownload)
		{
			WWW www = null;

			if (localDownload)
			{
				// The local load is synchronous, so this branch finishes in the frame it starts.
				AssetBundle bundle = StressXMLDataStream.loadContentAssetBundle(url);

				if (bundle != null)
				{
					loadedAssetBundles.Add(bundleName, new AssetBundleHolder(bundle, holderKey));

					DownloadCompletionInfo info = new DownloadCompletionInfo();
					info.localDownload = localDownload;
					info.result = DownloadCompletionResult.DownloadSucceeded;
					info.bundleName = bundleName;

					// Notify that the file has been downloaded
					if (_assetBundleDownloadProcesses.ContainsKey(bundleName))
					{
						AssetBundleDownloadProcess process = _assetBundleDownloadProcesses[bundleName];

						if (process.OnDownloadComplete != null)
						{
							process.OnDownloadComplete(bundleName, info);
							// Callbacks are cleared after one call so that completion is delivered
							// only once.
							process.OnDownloadComplete = null;
						}
						
						_assetBundleDownloadProcesses.Remove(bundleName);
					}
				}
				else
				{
					// ERROR DOWLOAD FROM LOCAL
					AssetBundleDownloadProcess process = _assetBundleDownloadProcesses[bundleName];
					process.reportFailure(localDownload);
					
					_assetBundleDownloadProcesses.Remove(bundleName);
				}
				
				yield break;
			}
			else
			{
				// Resume file download
				www = WWW.LoadFromCacheOrDownload(url, version);
			}
						
			// Polls once per frame and passes the progress to the bundle's process while it is
			// still registered.
			while (!www.isDone)
			{
				// Progress report from the process
				if (_assetBundleDownloadProcesses.ContainsKey(bundleName))
				{
					AssetBundleDownloadProcess process = _assetBundleDownloadProcesses[bundleName];
					process.setProgress(www.progress);
					
					www.threadPriority = ThreadPriority.Normal;
				}
				
				yield return null;
			}
			
			if (www.error != null)
			{
				LogManager.sharedManager.Log(bundleName + "  " + www.url + "  " + www.error + "  " + version);
				LogManager.sharedManager.Log("ERROR DOWNLOAD FROM Remote");
				
				// ERROR DOWNLOAD FROM REMOTE
				AssetBundleDownloadProcess process = _assetBundleDownloadProcesses[bundleName];
				process.reportFailure(localDownload);
				
				// If the asset bundle was not found on the server, we remove it from the cache
				if (www.error == "404 Not Found")
				{
					// Caching.CleanCache empties the whole Unity cache, not only this bundle's
					// entries.
					UnityEngine.Caching.CleanCache ();
				}
				
				_assetBundleDownloadProcesses.Remove(bundleName);
				www.Dispose();
				
				yield break;
			}

			// Waits for the end of the frame before reading the bundle from the finished request.
			yield return new WaitForEndOfFrame();
			
			AssetBundle assetBundle = www.assetBundle;
			// Keep loaded asset bundle for future use
			loadedAssetBundles.Add(bundleName, new AssetBundleHolder(assetBundle, holderKey));
			
			if (!localDownload)
			{
				// Recording the version lets needToDownloadAssetBundle skip the download next
				// time; local loads leave the record unchanged.
				PlayerPreferencesWriter.SetInt(bundleName + "_version", version);
			}
			
			DownloadCompletionInfo completionInfo = new DownloadCompletionInfo();
			completionInfo.localDownload = localDownload;
			completionInfo.result = DownloadCompletionResult.DownloadSucceeded;
			completionInfo.bundleName = bundleName;

			// Notify that the file has been downloaded
			if (_assetBundleDownloadProcesses.ContainsKey(bundleName))
			{
				AssetBundleDownloadProcess process = _assetBundleDownloadProcesses[bundleName];
				
				if (process.OnDownloadComplete != null)
				{
					process.OnDownloadComplete(bundleName, completionInfo);
					process.OnDownloadComplete = null;
				}
				
				_assetBundleDownloadProcesses.Remove(bundleName);
			}

			www.Dispose();
		}
		
		// Removes previous versions of this specific AssetBundle from the unity cache
		private void RemovePreviousAsstBundleVersions(string url, int version)
		{
			// Checks every lower version; for version 5 this covers 0 to 4.
			for(int i=0; i<version; i++)
			{
				RemoveAssetBundleFromCache(url, i);
			}
		}

		private void RemoveAssetBundleFromCache(string url, int version)
		{
			uint dummyCrcValue = 305402420u;
			
			// Only versions present in the cache are touched.
			if (UnityEngine.Caching.IsVersionCached(url, version))
			{
				WWW www = WWW.LoadFromCacheOrDownload(url, version, dummyCrcValue); // Crc should be 0 but... bug in Unity
			}	
		}

		/// <summary>
		/// True as soon as any required bundle has a process in flight.
		/// </summary>
		public bool isStageCurrentlyLoading (StageRequirements requirements)
		{
			List<string> bundles = requirements.getRequiredAssetBundles();

			foreach(string bundle in bundles)
			{
				if (isAssetBundleCurrentlyLoading(bundle))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// A bundle counts as loading exactly while it has a process entry.
		/// </summary>
		private bool isAssetBundleCurrentlyLoading (string bundleName)
		{
			return _assetBundleDownloadProcesses.ContainsKey(bundleName);
		}
	}
}
