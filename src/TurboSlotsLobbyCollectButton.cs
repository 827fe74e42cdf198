/*
 * Collect button that forwards a press to OnCollectPress. It shows either the collect sprite or a
 * wait-time string. Display switches the content, and setEnabled toggles clicking and sets the
 * collect sprite to half alpha when disabled.
 */
using UnityEngine;
using System;

public class TurboSlotsLobbyCollectButton : MonoBehaviour 
{
	public tk2dUIItem button;
	public tk2dTextMesh textMesh;
	public tk2dSprite buttonGraphic;

	public GameObject collectSprite;
	
	public Action OnCollectPress;

	private bool _currentState=false;

	void Start () {
		// Subscribes to OnDown, so the action fires when the press starts rather than on release.
		button.OnDown += onCollect;
	}
	
	void onCollect()
	{
		this.OnCollectPress();	
	}

	public void Display(bool canCollect, string newTimeString)
	{
		if (canCollect) 
		{
			_currentState=true;
			buttonGraphic.color=new Color(1.0f,1.0f,1.0f,1.0f);
			textMesh.color=new Color(1.0f,1.0f,1.0f,1.0f);
			// The collect state reactivates the whole GameObject. The time-string branch leaves
			// the object's active state unchanged.
			this.gameObject.SetActive(true);
			collectSprite.SetActive(true);
			textMesh.text = "";		
		}
		else
		{
			collectSprite.SetActive(false);
			textMesh.text = newTimeString;		
		}	
	}
	
	public void setEnabled(bool isEnabled)
	{
		button.enabled = isEnabled;
		if(isEnabled)
		{
			collectSprite.GetComponent<Renderer>().material.color = new Color (1.0f,1.0f,1.0f,1.0f);			
		}
		else
		{
			collectSprite.GetComponent<Renderer>().material.color = new Color (1.0f,1.0f,1.0f,0.5f);			
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
