// Stand-in for the OneSignal push SDK: accepts the set-up and the tags and drops them; no notification ever arrives, so the handler never fires.
using System.Collections.Generic;

public static class OneSignal
{
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

	public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate) { }
	public static void SendTag(string tagName, string tagValue) { }
}
