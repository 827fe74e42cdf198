/*
 * Timed popup driven by an Animator. Show triggers "PopOut", waits 1.5 seconds, then triggers
 * "PopIn". It then waits until PopInAnimationCompletedEvent sets its flag before notifying
 * OnPopupClosed and destroying itself. The completion flags are set only through the two public
 * event methods.
 */
using UnityEngine;
using System.Collections;
using System;

public class TurboSlotsLobbyMachineLockedPopup : MonoBehaviour
{
#region gui data
	public tk2dTextMesh _textMesh;
#endregion
	
	public Action OnPopupClosed;

	private Animator _popupAnimator;
	private bool _popInAnimationCompleted = false;
	private bool _popOutAnimationCompleted = false;

	void Awake()
	{
		_popupAnimator = this.GetComponent<Animator>();
		
	}

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void Show()
	{
		StartCoroutine(ShowPopupCoroutine());
	}

	private IEnumerator ShowPopupCoroutine()
	{
		_popInAnimationCompleted = false;
		_popOutAnimationCompleted = false;
		this.PopOut();
		yield return new WaitForSeconds(1.5f);
		this.PopIn();

		// Polls once per frame. If PopInAnimationCompletedEvent is never called, the coroutine
		// waits indefinitely.
		while(!_popInAnimationCompleted)
		{
			yield return null;
		}
		
		
		// The popup destroys itself only when a close handler is attached. Without one, it stays
		// in the scene.
		if(OnPopupClosed != null)
		{
			this.OnPopupClosed();
			Destroy(this.gameObject);
		}
	}

	private void PopIn()
	{
		_popupAnimator.SetTrigger("PopIn");
	}

	private void PopOut()
	{
		_popupAnimator.SetTrigger("PopOut");
	}

	public void SetText(string text)
	{
		_textMesh.text = text;
	}

	public void PopInAnimationCompletedEvent()
	{
		_popInAnimationCompleted = true;
	}
	
	public void PopOutAnimationCompletedEvent()
	{
		_popOutAnimationCompleted = true;
	}
}
