/*
 * Plays a locked-machine popup: Show fires the animator's PopOut trigger, waits 1.5 seconds, then
 * fires PopIn. The coroutine then polls each frame until the PopIn animation event sets its flag,
 * and only then calls the close callback. The flags are reset at the start of each Show, and the
 * text is set separately through SetText.
 */
using System;
using UnityEngine;
using System.Collections;

public class LegendSlotsLobbyMachineLockedPopup : MonoBehaviour
{
	public tk2dTextMesh _textMesh;

	private Animator 	_animator;
  private bool      _popInFinished;
  private bool      _popOutFinished;

  //=======================================
  //===  PreDefindes
  //=======================================
  private void Awake()
  {
  	_animator = GetComponent< Animator >();
  }

	// Use this for initialization
	void Start()
  {
  	
	}
	
	// Update is called once per frame
	void Update()
  {

	}


  public void Show( Action onPopupClose )
  {
    StartCoroutine( ShowPopupCoroutine( onPopupClose ));
  }

  private IEnumerator ShowPopupCoroutine( Action onPopupClose )
  {
  	_popInFinished  = false;
    _popOutFinished = false;

    PopOut();
    yield return new WaitForSeconds( 1.5f );
    PopIn();

    // Only PopInAnimationCompletedEvent ends this wait, so the PopIn clip must raise that
    // animation event or the callback never runs.
    while( !_popInFinished )
      yield return null;


    if( onPopupClose != null )
    	onPopupClose();
  }
  
  private void PopIn()
  {
    _animator.SetTrigger( "PopIn" );
  }

  private void PopOut()
  {
        _animator.SetTrigger( "PopOut" );
  }


  //=======================================
  //===  Setters
  //=======================================
  public void SetText( string text )
  {
    _textMesh.text =  text;
  }


  //=======================================
  //===  Callbacks
  //=======================================
  public void PopInAnimationCompletedEvent()
  {
    _popInFinished    = true;
  }

  public void PopOutAnimationCompletedEvent()
  {
    _popOutFinished    = true;
  }
}
