/*
 * Event sink whose logEvent takes an event name and has an empty body.
 */
using UnityEngine;

namespace MelriRia
{
	public class GoogleAnalyticBridge {

		public GoogleAnalyticBridge()
		{
		}
	   public  void logEvent(string  eventID)
		{

		}
	}
}
