using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// Start and Update are empty, so this behaviour does nothing yet.
/// </summary>
public class WinItem : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
