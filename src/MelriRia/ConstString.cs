/*
 * Holds string constants for interstitial advertising: a pause caller id, an ad mediation object
 * name, AdMob interstitial log messages, and the analytics event and parameter names for
 * interstitial and sliding ads.
 */
namespace MelriRia
{
	public static class ConstString
	{
		// pause caller ids
		public const string CHARTBOOST = "Chartboost";

		// object names
		public const string ADMOB_MEDIATIONEVENTMANAGER_ADD = "AdMobMediationEventManager";

		// AdMob interstitial log lines
		public const string ADMOB_INTERSTITIAL_LOADED = "AdMob interstitial loaded";
		public const string ADMOB_INTERSTITIAL_FAILED = "AdMob interstitial failed to load";
		public const string ADMOB_INTERSTITIAL_OPENED = "AdMob interstitial opened";
		public const string ADMOB_INTERSTITIAL_CLOSING = "AdMob interstitial closing";
		public const string ADMOB_INTERSTITIAL_CLOSED = "AdMob interstitial closed";
		public const string ADMOB_INTERSTITIAL_LEFT = "AdMob interstitial left the application";

		// analytics events
		public const string EVENT_INTERSTITIAL_REQUESTED = "interstitial_requested";
		public const string EVENT_INTERSTITIAL_SHOWN = "interstitial_shown";
		public const string EVENT_INTERSTITIAL_CLICKED = "interstitial_clicked";
		/// <summary>
		/// Each of the three prefixed sets below repeats the requested, shown and clicked trio of
		/// the generic events; only one prefixed set adds a dismissal event.
		/// </summary>
		public const string EVENT_CB_INTERSTITIALREQUESTED = "CB_InterstitialRequested";
		public const string EVENT_CB_INTERSTITIALSHOWN = "CB_InterstitialShown";
		public const string EVENT_CB_INTERSTITIALCLICKED = "CB_InterstitialClicked";
		public const string EVENT_CHARTBOOST_INTERSTITIALDISMISSED = "Chartboost_InterstitialDismissed";
		public const string EVENT_SN_INTERSTITIALREQUESTED = "SN_InterstitialRequested";
		public const string EVENT_SN_INTERSTITIALSHOWN = "SN_InterstitialShown";
		public const string EVENT_SN_INTERSTITIALCLICKED = "SN_InterstitialClicked";
		/// <summary>
		/// Sliding ads use lower-case snake_case names like the generic interstitial events, unlike
		/// the prefixed sets above.
		/// </summary>
		public const string EVENT_SLIDINGAD_REQUESTED = "sliding_ad_requested";
		public const string EVENT_SLIDINGAD_SHOWN = "sliding_ad_shown";
		public const string EVENT_SLIDINGAD_CLICKED = "sliding_ad_clicked";

		// analytics parameters
		public const string PARAM_TIMESHOW = "time_show";
		public const string CLICKED_TO_APP_UNKNOWN = "unknown";
	}
}
