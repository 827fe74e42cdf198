/*
 * Adapts the AppLovin SDK to the shared AdNetwork interface. Awake configures the SDK with the key
 * from game config and registers this object's name as the SDK's listener. ShowInterstitial asks
 * the SDK to show an ad and reports the request, and the SDK's string events then update the
 * placement's status and fire the base-class callbacks. Each event is attributed to
 * lastInterstitialPlacement, so it belongs to the most recent ShowInterstitial call.
 */
using UnityEngine;
using MelriRia;

public class AppLovinAdNetwork : MelriRia.AdNetwork 
{
	// Use this for initialization
	void Awake () {
		adNetworkId = MelriRia.AdManager.AdNetworkId.AppLovin;

		AppLovin.SetSdkKey (GameConfig.data.APPLOVIN_SDK_KEY);
		AppLovin.InitializeSdk ();
		AppLovin.SetUnityAdListener (gameObject.name);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Init ()
	{

	}

	public override void ShowInterstitial (string placement)
	{
		// Runs first so the placement's entry exists and its flags are reset before any SDK event
		// arrives.
		base.ShowInterstitial (placement);
		AppLovin.ShowInterstitial ();
		InterstitialManager.sharedManager().reportInterstitialCalled(player, placement, InterstitialManager.InterstitialSource.APPLOVIN);
	}
		
	void onAppLovinEventReceived( string ev )
	{
		// Needs an earlier ShowInterstitial, because that call creates the entry under this key.
		AdNetwork.InterstitialDisplayStatus displayStatus = interstitialsStatusDictionary[lastInterstitialPlacement];
		
		if( ev.Equals( "LOADEDINTER" ) )
		{

		}
		else if( ev.Equals( "LOADINTERFAILED" ) )
		{
			displayStatus.interstitialLoadFailed = true;
			onInterstitialLoadFailed(adNetworkId, lastInterstitialPlacement);
		}
		else if( ev.Equals( "DISPLAYEDINTER" ) )
		{
			displayStatus.interstitialDisplayed = true;
			onInterstitialShow(adNetworkId, lastInterstitialPlacement);
			InterstitialManager.sharedManager().reportInterstitialShown(player, lastInterstitialPlacement, InterstitialManager.InterstitialSource.APPLOVIN);
		}
		else if( ev.Equals( "CLICKEDINTER" ) )
		{
			// Clicks are reported with an empty placement and the default target app id.
			InterstitialManager.sharedManager().reportInterstitialClicked(player, string.Empty, InterstitialManager.InterstitialSource.APPLOVIN);
		}
		else if( ev.Equals( "HIDDENINTER" ) )
		{
			onInterstitialClosed(adNetworkId, lastInterstitialPlacement);
		}
	}
}
