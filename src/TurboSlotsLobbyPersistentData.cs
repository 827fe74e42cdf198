using UnityEngine;
using MelriRia;

public class TurboSlotsLobbyPersistentData : MonoBehaviour 
{
	public float _lastScrollAreaPosition;	
	// Use this for initialization
	void Start () 
	{
		// Any value set before Start runs is overwritten with 0 here.
		_lastScrollAreaPosition = 0.0f;
	}
	
	
	// Update is called once per frame
	void Update () {
		
	}
}
