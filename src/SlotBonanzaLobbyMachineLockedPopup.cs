/*
 * Runs a timed popup through an Animator. Show triggers pop-out, waits 1.5 seconds, triggers
 * pop-in, then waits for an animation event before calling OnPopupClosed and destroying the popup.
 */
using UnityEngine;
using System.Collections;
using System;

public class SlotBonanzaLobbyMachineLockedPopup : MonoBehaviour
{
	public tk2dTextMesh _textMesh;

	public Action OnPopupClosed;

	private Animator _animator;
	private bool _isPopInComplete;
	private bool _isPopOutComplete;

	#region MonoBehaviour
	private void Awake()
	{
		_animator	= GetComponent<Animator>();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
	#endregion

	public void Show()
	{
		StartCoroutine(ShowPopupCoroutine());
	}
	
	IEnumerator ShowPopupCoroutine()
	{
		_isPopInComplete	= false;
		_isPopOutComplete	= false;

		PopOut();
		yield return new WaitForSeconds(1.5f);
		PopIn();

		// Polls once per frame. Only the PopInAnimationCompletedEvent animation event sets this
		// flag, so the clip must call it.
		while(!_isPopInComplete){
			yield return null;
		}
		// The destroy happens only when a close handler is set.
		if(OnPopupClosed != null)
		{
			OnPopupClosed();

			// Destroy param must be GameObject.
			Destroy(gameObject);
		}
		
		yield return null;
	}

	private void PopIn()
	{
		_animator.SetTrigger("popIn");		
	}

	private void PopOut()
	{
		_animator.SetTrigger("popOut");
	}

	public void SetText(string text)
	{
		_textMesh.text = text;
	}

	#region Animation Events
	// Animation events callback
	public void PopInAnimationCompletedEvent()
	{
		_isPopInComplete = true;
	}

	public void PopOutAnimationCompletedEvent()
	{
		_isPopOutComplete = true;
	}
	#endregion
}
