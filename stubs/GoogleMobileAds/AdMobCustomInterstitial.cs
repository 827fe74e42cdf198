// Stand-in for the AdMob custom-event interstitial bridge: keeps the game's handler; AdMob mediation never runs here, so it is never asked for an ad.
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
	public static IAdMobCustomInterstitial Handler { get; private set; }
	public static void connectCallBack(IAdMobCustomInterstitial handler) { Handler = handler; }
}
