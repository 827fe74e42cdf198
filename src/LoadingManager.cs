/*
 * Shows and hides a single loading-screen prefab and spawns stage loaders through a lazily created
 * shared instance. startLoading creates the screen only when none is showing, and _loadingEnabled
 * guards every later text update and teardown. A timeout raised by the screen routes back to
 * stopLoading. The request tag set beforehand is the one used to fetch the loading prefab.
 */
using MelriRia;
using UnityEngine;

public class LoadingManager
{
    public static LoadingManager instance;
    bool _loadingEnabled = false;
    LoadingScreen _loading_screen_instance;
    GameObject _loading_screen_gameObj;
    IStageLoader m_stageLoader;
    /// <summary>
    /// Tag passed to ResourceManager when loading the loading-screen prefab; it stays empty until
    /// setResourceRequestTag is called.
    /// </summary>
    string m_resourceRequestTag = string.Empty;

    public LoadingManager()
    {
    }

    #region Static Getters

    public static LoadingManager sharedManager()
    {
        if (instance == null)
        {
            instance = new LoadingManager();
        }

        return instance;       
    }

    #endregion

    #region Public Methods

    public void setResourceRequestTag(string resourceRequestTag)
    {
        m_resourceRequestTag = resourceRequestTag;
    }

    public void startLoading(float timeout, string loadingText)
    {
        // A second call while a screen is already up is ignored, so its new timeout and text are
        // not applied.
        if (!_loadingEnabled)
        {
            GameObject loadingContainer = ResourceManager.sharedManager.LoadPrefab(A.j.wg(77110), m_resourceRequestTag);
            _loading_screen_gameObj = GameObject.Instantiate(loadingContainer);
            _loading_screen_instance = _loading_screen_gameObj.GetComponent<LoadingScreen>();
            _loading_screen_instance.timeout = timeout;
            _loading_screen_instance.LoadingText = loadingText;
            // Subscribing here lets the screen's timeout tear it down through BackToHome;
            // stopLoading removes this handler before destroying the object.
            _loading_screen_instance.onTimeout += BackToHome;
            _loadingEnabled = true;
        }
    }

    public void SetLoadingScreneText(string newString)
    {
        if (_loadingEnabled)
            _loading_screen_instance.LoadingText = newString;
    }

    private IStageLoader getStageLoader(string requestTag)
    {
        GameObject stage_loader_prefab = ResourceManager.sharedManager.LoadPrefab(A.j.wg(77137), requestTag);
        GameObject stage_loader = GameObject.Instantiate(stage_loader_prefab);
        IStageLoader loader = (IStageLoader)stage_loader.GetComponent (typeof(IStageLoader));
        return loader;
    }
    
    public void LoadStage(string requestTag, string stageName, MelriRia.StageOpenTriggerType triggerType)
    {
        IStageLoader loader = getStageLoader(requestTag);
        loader.LoadStage(stageName,triggerType);
        // Each call spawns a new loader object, and only the latest one is kept in m_stageLoader.
        m_stageLoader = loader;
    }

    public void stopLoading()
    {
        if (_loadingEnabled)
        {
            _loading_screen_instance.onTimeout -= BackToHome;
            GameObject.Destroy(_loading_screen_gameObj);
            _loadingEnabled = false;
        }
    }

    #endregion

    #region Private Methods/Coroutines
    private void BackToHome()
    {
        stopLoading();
    }

    #endregion
}
