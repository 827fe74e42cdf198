using UnityEngine;
using System.Collections.Generic;
using MelriRia;

    /// <summary>
    /// Turns ad lifecycle events from every network and from the in-house ads into analytics
    /// events. One lazily created instance is reached through sharedManager, and each report method
    /// builds a parameter dictionary and forwards it to AnalyticsManager. Every interstitial report
    /// sends a generic event with standard parameters, and CHARTBOOST and MELRIRIA also get their
    /// own network-specific event. Every method takes a player argument but none of them reads it.
    /// </summary>
    public class InterstitialManager 
	{	
		/// <summary>
		/// Created on the first sharedManager call, and nothing in this class resets it.
		/// </summary>
		public static InterstitialManager instance;
		
		/// <summary>
		/// Sent as the provider parameter through ToString, so each entry's name is the value
		/// analytics receive.
		/// </summary>
		public enum InterstitialSource{
			CHARTBOOST,
			MELRIRIA,
			APPLOVIN,
			UNITYADS,
			ADMOB,
			FBAUDIENCE
		}
		
		public static InterstitialManager sharedManager () {
			if (instance == null)
				instance = new InterstitialManager();
			return instance;
		}
	
		
		public void reportSlidingAdCalled(MelriRia.IPlayer player)
		{
			AnalyticsManager.sharedManager().reportEventWithStandardParameters(ConstString.EVENT_SLIDINGAD_REQUESTED);
		}
		
		public void reportSlidingAdShown(MelriRia.IPlayer player, int duration)
		{
			// The duration is sent as its decimal string; for example, 5 becomes "5".
			Dictionary<string, string> param = new Dictionary<string, string>{
				{ConstString.PARAM_TIMESHOW, duration.ToString()}
			};
			AnalyticsManager.sharedManager().reportEventWithStandardParameters(ConstString.EVENT_SLIDINGAD_SHOWN, param);
		}
		
		public void reportSlidingAdClicked(MelriRia.IPlayer player)
		{
			AnalyticsManager.sharedManager().reportEventWithStandardParameters(ConstString.EVENT_SLIDINGAD_CLICKED);
		}
		
		public void reportInterstitialCalled(IPlayer player, string placement, InterstitialManager.InterstitialSource source)
		{
			Dictionary<string, string> param = new Dictionary<string, string>{
				{AnalyticsManager.AnalyticsParam.INTERSTITIAL_PLACEMENT_PARAM, placement},
				{AnalyticsManager.AnalyticsParam.INTERSTITIAL_PROVIDER_PARAM, source.ToString()}

			};
			
			// Other sources, such as APPLOVIN or ADMOB, get only the generic event below.
			if(source == InterstitialSource.CHARTBOOST)
			{
				AnalyticsManager.sharedManager().reportEvent(ConstString.EVENT_CB_INTERSTITIALREQUESTED, param);
			}
			else if(source == InterstitialSource.MELRIRIA)
			{
				AnalyticsManager.sharedManager().reportEvent(ConstString.EVENT_SN_INTERSTITIALREQUESTED, param);
			}

			AnalyticsManager.sharedManager().reportEventWithStandardParameters(ConstString.EVENT_INTERSTITIAL_REQUESTED, param);
		}
		
		public void reportInterstitialShown(IPlayer player, string placement, InterstitialManager.InterstitialSource source)
		{
			Dictionary<string, string> param = new Dictionary<string, string>{
				{AnalyticsManager.AnalyticsParam.INTERSTITIAL_PLACEMENT_PARAM, placement},
				{AnalyticsManager.AnalyticsParam.INTERSTITIAL_PROVIDER_PARAM, source.ToString()}

			};

			if(source == InterstitialSource.CHARTBOOST)
			{
				AnalyticsManager.sharedManager().reportEvent(ConstString.EVENT_CB_INTERSTITIALSHOWN, param);
			}
			else if(source == InterstitialSource.MELRIRIA)
			{
				AnalyticsManager.sharedManager().reportEvent(ConstString.EVENT_SN_INTERSTITIALSHOWN, param);
			}

			AnalyticsManager.sharedManager().reportEventWithStandardParameters(ConstString.EVENT_INTERSTITIAL_SHOWN, param);
		}
		
		public void reportInterstitialClicked(IPlayer player, string placement, InterstitialManager.InterstitialSource source)
		{
			// With no known destination app, the click is tagged with CLICKED_TO_APP_UNKNOWN.
			reportInterstitialClicked(player, placement, source, ConstString.CLICKED_TO_APP_UNKNOWN);
		}
	
		public void reportInterstitialClicked(IPlayer player, string placement, InterstitialManager.InterstitialSource source, string to_app_id)
		{
			// Uses the same placement and provider keys as the other reports, plus the destination
			// app id.
			Dictionary<string, string> param = new Dictionary<string, string>{
				{AnalyticsManager.AnalyticsParam.INTERSTITIAL_PLACEMENT_PARAM, placement},
				{AnalyticsManager.AnalyticsParam.INTERSTITIAL_PROVIDER_PARAM, source.ToString ()},
				{AnalyticsManager.AnalyticsParam.TO_APP_PARAM, to_app_id}
			};

			if(source == InterstitialSource.CHARTBOOST)
			{
				AnalyticsManager.sharedManager().reportEvent(ConstString.EVENT_CB_INTERSTITIALCLICKED, param);
			}
			else if(source == InterstitialSource.MELRIRIA)
			{
				AnalyticsManager.sharedManager().reportEvent(ConstString.EVENT_SN_INTERSTITIALCLICKED, param);
			}
			// The same dictionary goes to both the network-specific event and the generic one.
			AnalyticsManager.sharedManager().reportEventWithStandardParameters(ConstString.EVENT_INTERSTITIAL_CLICKED, param);
		}
}
