/*
 * Keeps the game's language in step with the device and finds prefabs, sounds and text assets.
 * Update polls the device language every frame and switches LocalizationManager when the mapped
 * code differs, then raises onLanguageChange. The prefab and sound loaders search in a fixed
 * order: the request tag's loaded asset bundle, Resources under "tag/name", each other bundle the
 * stage requires, then Resources by bare name. The instance registers itself in Awake and is
 * reached through sharedManager.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Prime31;
using MelriRia;
using SmartLocalization;

public class ResourceManager : MonoBehaviour {
	
	public string debugLocal;
    /// <summary>
    /// English language names listed here map to en-US even when languageDictionary knows them; as
    /// a public field it can be set in the Unity Inspector.
    /// </summary>
    public List<string> unsupportedLanguages = new List<string>();
    
    /// <summary>
    /// Raised from Update with EventArgs.Empty right after LocalizationManager switches language.
    /// </summary>
    public EventHandler onLanguageChange;

	/// <summary>
	/// Keys are English language names as returned by GetSystemLanguageEnglishName; a name not
	/// listed maps to en-US.
	/// </summary>
	private Dictionary<string, string> languageDictionary = new Dictionary<string, string>()
	{
		{ "English", "en-US" },
		{ "Arabic", "ar-SA" },
		{ "Czech", "cs-CZ" },
		{ "Danish", "da-DK" },
		{ "Dutch", "nl-NL" },
		{ "Finnish", "fi-FI" },
		{ "French", "fr-FR" },
		{ "Norwegian", "nb" },
		{ "Norwegian Nynorsk", "nb-NO" },
		{ "Portuguese", "pt-PT" },
	};

	private static ResourceManager instance;
	public static ResourceManager sharedManager {
		get { return instance; }
	}

	void Awake() {
		// The most recent Awake wins; sharedManager is null until some instance has woken.
		instance = this;
	}
	
	void Update()
	{
		// Checked every frame, so a device language change is picked up while the game runs.
		string languageCode = getLanguageCode(LocalizationManager.sharedManager.GetSystemLanguageEnglishName());
		if (LocalizationManager.sharedManager.IsLanguageSupported(languageCode))
		{
			// Comparing with the loaded language keeps ChangeLanguage and the event to once per
			// change instead of once per frame.
			if (LocalizationManager.sharedManager.LoadedLanguage != languageCode)
			{
				LocalizationManager.sharedManager.ChangeLanguage(languageCode);
				Debug.Log("The detected language is: " + languageCode);
                if (onLanguageChange != null)
                {
                    onLanguageChange(this, System.EventArgs.Empty);
                }
			}
		}
	}

	/// <summary>
	/// Example: "French" gives "fr-FR"; "French" listed in unsupportedLanguages gives "en-US"; a
	/// name missing from the dictionary also gives "en-US".
	/// </summary>
	string getLanguageCode(string languageName)
	{
		string englishCode = "en-US";
		if (languageDictionary.ContainsKey(languageName))
		{
            if (!unsupportedLanguages.Contains(languageName))
            {
                englishCode = languageDictionary[languageName];
            }
		}

		return englishCode;
	}
	
	public string getDeviceLanguageCode()
	{
		return getLanguageCode(LocalizationManager.sharedManager.GetSystemLanguageEnglishName());
	}

	public GameObject LoadPrefab(string name)
	{
		// Delegates with an empty request tag, so the same search order runs with that tag.
		return LoadPrefab(name, string.Empty);
	}

	public void LoadPrefabAsync(string name, string requestTag, System.Action<GameObject> onPrefabLoad)
	{
		// The callback runs on a later frame, after this method has returned.
		StartCoroutine(AsyncPrefabLoadRoutine(requestTag, name, onPrefabLoad));
	}

	/// <summary>
	/// Same search order as LoadPrefab, with each load awaited; onPrefabLoad is called exactly
	/// once, with null if every step fails.
	/// </summary>
	IEnumerator AsyncPrefabLoadRoutine(string requestTag, string name, System.Action<GameObject> onPrefabLoad)
	{
		if (MelriRia.AssetBundleManager.instance.loadedAssetBundles.ContainsKey(requestTag))
		{
			AssetBundle bundle = MelriRia.AssetBundleManager.instance.loadedAssetBundles[requestTag].bundle;
			AssetBundleRequest resourceRequest = bundle.LoadAssetAsync(name, typeof(GameObject));
			yield return resourceRequest;
			if (resourceRequest.asset != null)
			{
				onPrefabLoad(resourceRequest.asset as GameObject);
				yield break;
			}
		}

		// Resources path is the tag folder plus the name: tag "levelA" with name "Door" looks up
		// "levelA/Door".
		string tagWithName = requestTag + "/" + name;
		ResourceRequest resourceRequest2 = Resources.LoadAsync(tagWithName, typeof(GameObject));
		yield return resourceRequest2;
		if (resourceRequest2.asset != null)
		{
			onPrefabLoad(resourceRequest2.asset as GameObject);
			yield break;
		}

		// Next tries the other bundles the stage requires, each as a loaded bundle and then as a
		// Resources folder.
		MelriRia.StageRequirements stageRequirements = MelriRia.GameConfig.data.getStageRequirements(requestTag);
		if (stageRequirements != null)
		{
			foreach (string tag in stageRequirements.getRequiredAssetBundles())
			{
				// The request tag was already tried above, so it is skipped here.
				if (tag == requestTag)
				{
					continue;
				}

				if (MelriRia.AssetBundleManager.instance.loadedAssetBundles.ContainsKey(tag))
				{
					AssetBundle bundle = MelriRia.AssetBundleManager.instance.loadedAssetBundles[tag].bundle;
					AssetBundleRequest request2 = bundle.LoadAssetAsync(name, typeof(GameObject));
					yield return request2;
					if (request2.asset != null)
					{
						onPrefabLoad(request2.asset as GameObject);
						yield break;
					}
				}

				ResourceRequest request = Resources.LoadAsync(tag + "/" + name, typeof(GameObject));
				yield return request;
				if (request.asset != null)
				{
					onPrefabLoad(request.asset as GameObject);
					yield break;
				}
			}
		}

		// Last resort: the bare name at the Resources root.
		ResourceRequest lastRequest = Resources.LoadAsync(name, typeof(GameObject));
		yield return lastRequest;
		if (lastRequest.asset != null)
		{
			onPrefabLoad(lastRequest.asset as GameObject);
		}
		else
		{
			MelriRia.LogManager.sharedManager.LogError("ResourceManager -- Can't load asset from Location: " + name);
			onPrefabLoad(null);
		}
	}

	/// <summary>
	/// Synchronous version of the same search; the first non-null match is returned.
	/// </summary>
	public GameObject LoadPrefab(string name, string requestTag) {
		if (MelriRia.AssetBundleManager.instance.loadedAssetBundles.ContainsKey(requestTag))
		{
			AssetBundle bundle = MelriRia.AssetBundleManager.instance.loadedAssetBundles[requestTag].bundle;
			GameObject foundObj = bundle.LoadAsset(name, typeof(GameObject)) as GameObject;
			if (foundObj != null)
			{
				return foundObj;
			}
		}
		
		string tagWithName = requestTag + "/" + name;
		GameObject resource = Resources.Load<GameObject>(tagWithName);
		if(resource != null)
		{
			return resource;
		}
        
        // Required bundles are tried in the order the stage lists them, so an earlier bundle's
        // asset shadows a later one with the same name.
        MelriRia.StageRequirements stageRequirements = MelriRia.GameConfig.data.getStageRequirements(requestTag);
        if (stageRequirements != null)
        {
            foreach (string tag in stageRequirements.getRequiredAssetBundles())
            {
                if (tag == requestTag)
                {
                    continue;
                }

                if (MelriRia.AssetBundleManager.instance.loadedAssetBundles.ContainsKey(tag))
                {
                    AssetBundle bundle = MelriRia.AssetBundleManager.instance.loadedAssetBundles[tag].bundle;
                    GameObject foundObj = bundle.LoadAsset(name, typeof(GameObject)) as GameObject;
                    if (foundObj != null)
                    {
                        return foundObj;
                    }
                }
                
                resource = Resources.Load<GameObject>(tag + "/" + name);
                if (resource != null)
                {
                    return resource;
                }
            }
        }
		
		// Returns null after logging an error when nothing is found; callers must check the
		// result.
		resource = Resources.Load<GameObject>(name);
		if(resource == null) {
			MelriRia.LogManager.sharedManager.LogError("ResourceManager -- Can't load asset from Location: " + name);
		}
		return resource;
	}

	/// <summary>
	/// Loads a sound from a specific asset bundle
	/// </summary>
	/// <returns>The sound.</returns>
	/// <param name="name">Name.</param>
	/// <param name="requestTag">Request tag.</param>
	public AudioClip LoadSound(string name, string requestTag)
	{
		// Same four-step search as LoadPrefab, looking for an AudioClip.
		if (MelriRia.AssetBundleManager.instance.loadedAssetBundles.ContainsKey(requestTag))
		{
			AssetBundle bundle = MelriRia.AssetBundleManager.instance.loadedAssetBundles[requestTag].bundle;
			AudioClip foundObj = bundle.LoadAsset(name, typeof(AudioClip)) as AudioClip;
			if (foundObj != null)
			{
				return foundObj;
			}
		}

		string tagWithName = requestTag + "/" + name;
		AudioClip resource = Resources.Load<AudioClip>(tagWithName);
		if (resource != null)
		{
			return resource;
		}

        MelriRia.StageRequirements stageRequirements = MelriRia.GameConfig.data.getStageRequirements(requestTag);
        if (stageRequirements != null)
        {
            foreach (string tag in stageRequirements.requiredAssetBundles)
            {
                if (tag == requestTag)
                {
                    continue;
                }

                if (MelriRia.AssetBundleManager.instance.loadedAssetBundles.ContainsKey(tag))
                {
                    AssetBundle bundle = MelriRia.AssetBundleManager.instance.loadedAssetBundles[tag].bundle;
                    AudioClip foundObj = bundle.LoadAsset(name, typeof(AudioClip)) as AudioClip;
                    if (foundObj != null)
                    {
                        return foundObj;
                    }
                }

                resource = Resources.Load<AudioClip>(tag + "/" + name);
                if (resource != null)
                {
                    return resource;
                }
            }
        }

		// The bare-name fallback; null is returned after the error is logged.
		resource = Resources.Load<AudioClip>(name);
		if (resource == null)
		{
			MelriRia.LogManager.sharedManager.LogError("ResourceManager -- Can't load audio from Location: " + name);
		}
		return resource;
	}

    /// <summary>
    /// Only looks in Resources under "requestTag/name", with no asset bundle search and no
    /// fallback; null is returned after logging.
    /// </summary>
    public TextAsset LoadTextAsset(string name, string requestTag)
    {
        string tagWithName = requestTag + "/" + name;
        TextAsset resource = Resources.Load<TextAsset>(tagWithName);
        if (resource == null)
        {
            MelriRia.LogManager.sharedManager.LogError("ResourceManager -- Can't load Text Asset from Location: " + tagWithName);
        }
        return resource;
    }
}
