// Stand-in for Flurry analytics' FlurryAgent: accepts sessions and events and drops them.
using System.Collections.Generic;

public class FlurryAgent
{
	public void onStartSession(string apiKey) { }
	public void onEndSession() { }
	public void logEvent(string eventId) { }
	public void logEvent(string eventId, Dictionary<string, string> parameters) { }
}
