// Stand-in for the AdMob custom-event interstitial bridge: keeps the game's handler (for one run of the app), which the
// InterstitialAd stand-in asks for each load, as AdMob's mediation asks a connected custom event.
public interface IAdMobCustomInterstitial
{
	void requestInterstitialAd(AdMobCustomInterstitialRequest request);
	void showInterstitial();
	void onDestroy();
	void onPause();
	void onResume();
}

public class AdMobCustomInterstitialRequest
{
	public bool Loaded { get; private set; }
	public void onAdLoaded() { Loaded = true; }
}

public class AdMobCustomInterstitial
{
	static AdMobCustomInterstitial() { UnityEngine.EngineLoop.Resetting += () => Handler = null; }

	public static IAdMobCustomInterstitial Handler { get; private set; }
	public static void connectCallBack(IAdMobCustomInterstitial handler) { Handler = handler; }
}
