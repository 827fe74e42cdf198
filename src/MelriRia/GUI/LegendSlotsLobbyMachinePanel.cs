/*
 * Drives one lobby machine slot. Presses from its machine button are forwarded through
 * OnMachineButtonPress, or, when MachineLocked is set, answered with a locked popup cloned from
 * the prefab given to Init and filled with the text given to init. Download callbacks toggle the
 * button and the LegendSlotsLobbyStageDownloadProgress on the same object. The launch sequence
 * plays the button and door animations before handing control back. The button is disabled during
 * each of these and re-enabled when the popup closes or the download completes.
 */
using UnityEngine;
using System.Collections;
using System;

namespace MelriRia.GUI
{
	public class LegendSlotsLobbyMachinePanel : MonoBehaviour
	{
    public GameObject       _backPanel;
	  public LobbyMachineButton _machineButton;
    public tk2dSprite         _machineTitleText;
    public float              _scrollAreaFocusPosition;

    public Action< string > OnMachineButtonPress;
    
    private string			_requirementNotMetText;
    private GameObject 	_machineLockedPopup;

    private AssetBundleConfiguration          _assetBundle;
    private LegendSlotsLobbyStageDownloadProgress _stageDownloadSequence;
    private State                             _state;


    public string MachineName
    {
      get { return _machineButton.machineName; }
    }

    public bool   MachineLocked       { get; set; }
    public int    RequiredLevel       { get; private set;}


    //=======================================
    //===  PreDefindes
    //=======================================
    void Awake()
  	{
      // Every press from the button goes through OnMachinePress, which chooses between the locked
      // popup and the public event.
      _machineButton.onMachinePress += ( name ) => this.OnMachinePress( name );
      _stageDownloadSequence  = GetComponent< LegendSlotsLobbyStageDownloadProgress >();
    }
		
		// Use this for initialization
		void Start()
  	{
			
		}
		
		// Update is called once per frame
		void Update()
  	{
			
		}


    //=======================================
    //===  Setters
    //=======================================
    public void Init( GameObject machineLockedPopupPrefab )
    {
      // The prefab stored here is cloned on each locked press, so it must be set before a locked
      // machine can be pressed.
      _machineLockedPopup = machineLockedPopupPrefab;
    }

    public void init( string lockedString, StageRequirements requirements )
    {
			RequiredLevel     = requirements.requiredLevel;
			_requirementNotMetText  = lockedString;
    }

    public void SetLevelMarkerRange( int minLevel, int maxLevel )
    {
      LegendSlotsLobbyLevelMarker markers = GetComponent< LegendSlotsLobbyLevelMarker >();

      if( markers != null )
        markers.SetRange( minLevel, maxLevel );
    }

    public void UpdateLevelMarker( int level )
    {
      LegendSlotsLobbyLevelMarker markers = GetComponent< LegendSlotsLobbyLevelMarker >();

      if( markers != null )
        markers.SetLevel( level );

      // Below the required level the button is tinted grey at half opacity and the title grey; at
      // or above it, the colours are left as they are.
      if( level < RequiredLevel )
      {
      	var sr    = _machineButton.GetComponent< SpriteRenderer >();
        var color = new Color( 0.67f, 0.67f, 0.67f, 0.5f );
        sr.color  = color;

        var srTitle = new Color( 0.67f, 0.67f, 0.67f, 1.0f );
        _machineTitleText.color = srTitle;
			}
    }


    //=======================================
    //===  Event Stuff
    //=======================================
    private void OnMachinePress( string machineName )
    {
			// Locked
			if( MachineLocked ) 
      {
        ShowMachineLockedPopup();
				return;
			}

      // Unlocked
      if( OnMachineButtonPress != null )
        OnMachineButtonPress( machineName );
    }


    //=======================================
    //===  Animation
    //=======================================
    IEnumerator WaitForAnimatorState( Animator animator, int layerIndex, string stateName )
    {
      // Polls the animator once per frame until the given layer reports the named state, and
      // returns at once if it is already there.
      while( animator.GetCurrentAnimatorStateInfo( layerIndex ).IsName( stateName ) == false )
        yield return null;
    }

    IEnumerator LaunchStageCoroutine( string machineName, Action onComplete )
    {
	    // -----------------------------------
	    // Button Animation
	    // -----------------------------------
	    Animator buttonAnimator = _machineButton.GetComponent< Animator >();
	    buttonAnimator.SetTrigger( "StartGame" );
	    
	    // Waiting for FlashUp and then FlashDown ties the next step to the flash having played
	    // through both states, not just to the trigger being set.
	    yield return StartCoroutine( WaitForAnimatorState( buttonAnimator, 0, "Base.FlashUp" ));
	    yield return StartCoroutine( WaitForAnimatorState( buttonAnimator, 0, "Base.FlashDown" ));
	    
	    
	    // -----------------------------------
	    // Wait For Other Animations
	    // -----------------------------------
	    _machineButton.gameObject.SetActive( false );
	    
	    Animator backPanelAnimator = _backPanel.GetComponent< Animator >();
	    backPanelAnimator.SetTrigger( "DoorAction" );
	    
	    // The door states are checked on layer 1, so onComplete runs only once the back panel has
	    // reached Closed.
	    yield return StartCoroutine( WaitForAnimatorState( backPanelAnimator, 1, "Base.CloseTransition" ));
	    yield return StartCoroutine( WaitForAnimatorState( backPanelAnimator, 1, "Base.Closed" ));
        
      // -----------------------------------
      // Launch Machine
      // -----------------------------------
			if( onComplete != null )
				onComplete();
    }


    //=======================================
    //===  GUI
    //=======================================
    private void ShowMachineLockedPopup()
    {
			// Disabling the button first stops repeat presses from spawning more popups while one
			// is open.
			SetButtonState( false );

			var popupObject = GameObject.Instantiate( _machineLockedPopup );
			popupObject.transform.parent = this.transform;

			var machinePosition 					= this.transform.position;
			// The popup is placed at the panel's position, offset 5 units along z from it.
			machinePosition.z -= 5;
			popupObject.transform.position = machinePosition;          

      LegendSlotsLobbyMachineLockedPopup lockedPopup = popupObject.GetComponent< LegendSlotsLobbyMachineLockedPopup >();
      lockedPopup.SetText( _requirementNotMetText );
      // When the popup finishes, its clone is destroyed and the button becomes pressable again.
      lockedPopup.Show( () =>
        {
          GameObject.Destroy( popupObject );
          _state = State.Idle;

          SetButtonState( true );
        });
    }

    public void SetButtonState( bool enabled )
    {
    	_machineButton.button.enabled = enabled;
		}

    public void setStageDownloadProgress( float progress )
    {
      _stageDownloadSequence.SetProgress( progress );
    }

    public void onStageDownloadCompleted( bool downloadSucceeded, string resultString )
    {
      // The button and progress display are reset the same way whether or not the download
      // succeeded; neither argument is read.
      _state = State.Idle;
      SetButtonState( true );

      _stageDownloadSequence.FinishDownloadSequence();
    }

    public void onStageDownloadStarted()
    {
       _state = State.DownloadInProgress;
      SetButtonState( false );

      _stageDownloadSequence.StartDownloadSequence();
    }


    //=======================================
    //===  Public API
    //=======================================
    public void runStageLaunchAnimationSequence( Action onComplete )
    {
      _state = State.LaunchStageAnimation;
      SetButtonState( false );

      StartCoroutine( LaunchStageCoroutine( MachineName, onComplete ));
    }

    public void runStageLockedAnimationSequence( Action onComplete )
    {
    }

    public void setStageDownloadStatus( bool isDownloading )
    {
      // Only a true value has an effect; passing false leaves the current state and display
      // unchanged.
      if( isDownloading == true )
        onStageDownloadStarted();
    }


    //=======================================
    //===  State
    //=======================================
    private enum State
    {
      Idle,
      StageLockedPopupVisible,
      DownloadInProgress,
      LaunchStageAnimation
    }
  }
}
