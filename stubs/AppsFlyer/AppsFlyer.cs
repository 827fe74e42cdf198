// Stand-in for the AppsFlyer tracking SDK: accepts the key, user id and events and drops them.
public static class AppsFlyer
{
	public static void setAppsFlyerKey(string key) { }
	public static void setCustomerUserID(string id) { }
	public static void setCurrencyCode(string currencyCode) { }
	public static void trackAppLaunch() { }
	public static void trackEvent(string eventName, string eventValue) { }
}
