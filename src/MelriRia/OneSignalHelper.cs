using UnityEngine;
using System.Collections.Generic;

namespace MelriRia {
public class OneSignalHelper : MonoBehaviour
{
	private string _device_id = string.Empty;
	private string _notification_state = string.Empty;
	
	// Use this for initialization
	void Start () {	
		string google_project_number = null;
		google_project_number = GameConfig.data.ONE_SIGNAL_GOOGLE_PROJECT_NUMBER;
		
		OneSignal.Init(GameConfig.data.ONE_SIGNAL_APP_ID, google_project_number, HandleNotification);
		// Tags are sent only here, once. setDeviceID and setNotificationState must run before
		// Start, or the empty defaults are sent and later values never reach OneSignal.
		OneSignal.SendTag("device_id", _device_id);
		OneSignal.SendTag("notification_state", _notification_state);
	}
	
	public void setDeviceID(string device_id) {
		_device_id = device_id;
	}
	
	public void setNotificationState(string notification_state) {
		_notification_state = notification_state;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	// Called when your app is in focus and a notification is recieved
	// The name of the method can be anything as long as the signature
	// matches.
	// Method must be static or this object should be marked as
	// DontDestroyOnLoad
	private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
	{
	}
}
}
