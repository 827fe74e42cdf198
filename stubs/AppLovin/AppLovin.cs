// Stand-in for AppLovin's Unity plugin: keeps its key and listener; no ad is ever filled, so each interstitial request answers "LOADINTERFAILED" to the listener object at once.
using UnityEngine;

public static class AppLovin
{
	static string sdkKey;
	static bool initialized;
	static string listenerName;

	public static void SetSdkKey(string key) { sdkKey = key; }
	public static void InitializeSdk() { initialized = true; }
	public static void SetUnityAdListener(string gameObjectName) { listenerName = gameObjectName; }

	public static void ShowInterstitial()
	{
		var listener = string.IsNullOrEmpty(listenerName) ? null : GameObject.Find(listenerName);
		if (listener != null) listener.SendMessage("onAppLovinEventReceived", "LOADINTERFAILED", SendMessageOptions.DontRequireReceiver);
	}
}
