/*
 * Builds and drives the on-screen slot machine: Create makes a GameObject, and Construct hangs a
 * ReelSystem, a LineAnimator, a spin animator and a spin director under it. Which animator and
 * director it builds depends on MachineSettings.MACHINE_TYPE. Callers start spins through show and
 * the pause, stop and query methods, which all forward to the director. The director's callbacks
 * come back here and are re-raised through this class's own events. When a spin animation ends,
 * the class asks onNextSpinRequest for a follow-up result, so one spin can chain into the next
 * before onSpinEnd is raised.
 */
using System;
using UnityEngine;

using MelriRia;

public class MachineView : MonoBehaviour
{		
	/// <summary>
	/// Spin lifecycle events re-raised from the spin director; onDisplayResult, onWin and
	/// onSpinStart are invoked without a null check, so a handler must be attached before the
	/// director fires them.
	/// </summary>
	public delegate void OnDisplayResult(ISpinResult spinResult);
	public event OnDisplayResult onDisplayResult;

	public delegate void winCallback(IWin win);
	public event winCallback onWin;

	public delegate void spinEndCallback();
	public event spinEndCallback onSpinEnd;

	public delegate void spinStartCallback(ISpinResult spinResult);
	public event spinStartCallback onSpinStart;

	public delegate void OnStopSpinAvailable();
	public event OnStopSpinAvailable onStopSpinAvailable;

	public delegate void OnSpinAnimationEnd();
	public event OnSpinAnimationEnd onSpinAnimationEnd;

	/// <summary>
	/// Plain delegate rather than an event so the owner can assign it; animationEnd calls it after
	/// every spin to fetch a chained result, and null from it ends the sequence.
	/// </summary>
	public delegate ISpinResult OnNextSpinRequest();
	public OnNextSpinRequest onNextSpinRequest;
	
	/// <summary>
	/// Invoked with no null check whenever the director enters a pause spot.
	/// </summary>
	public Action onPauseSpot;

	/// <summary>
	/// Per reel column, the world position of the top edge of the symbol at index 0 of the reel's
	/// symbol list; CurrentFirstVisibileSymbolOnReel uses it as the visibility boundary.
	/// </summary>
	private Vector3[] visibleSymbolsMaxYPosition;
	private ISpinAnimator spinAnimator;
	private LineAnimator lineAnimator;
	private SpinDirector spinDirector;
	private ReelSystem reelSystem;
	private float spinSpeed;
	private MachineTableDimensions machineTableDimensions;
	private MachineSettings machineSettings;
	/// <summary>
	/// Torch objects stay null until setScatterEffect first creates them, unless they are assigned
	/// beforehand.
	/// </summary>
	public GameObject ScatterTorchRight;
	public GameObject ScatterTorchLeft;

	/// <summary>
	/// Factory for the component; Construct must run before any other member is used, because every
	/// forwarding method reads fields that only it sets.
	/// </summary>
	public static MachineView Create(MachineSettings machineSettings, Transform parent)
	{
		var machineViewGO = new GameObject( "MachineView" );
		machineViewGO.transform.parent = parent;
		var machineView = machineViewGO.AddComponent<MachineView>();
		machineView.Construct(machineSettings);
		
		return machineView;
	}

	/// <summary>
	/// The order matters: the reel system is built first because the line animator, spin animator
	/// and director are all constructed from it, and the visibility boundary is computed last from
	/// the finished reels.
	/// </summary>
	private void Construct(MachineSettings machineSettings) 
	{
		this.machineSettings = machineSettings;

		var reelsViewGO = new GameObject( "ReelsView" );
		reelsViewGO.transform.parent = transform;
		reelSystem = reelsViewGO.AddComponent<ReelSystem>();
		reelSystem.Construct(machineSettings);

		lineAnimator = new LineAnimator(reelSystem, machineSettings);

		// DEFAULT and CLASSIC share the plain animator and director, while CASCADE gets the
		// cascading pair; both branches parent the director GameObject under this view.
		if(machineSettings.MACHINE_TYPE == MachineType.DEFAULT || machineSettings.MACHINE_TYPE == MachineType.CLASSIC)
		{
			spinAnimator = new SpinAnimator(reelSystem, machineSettings);
			var spinDirectorGO = new GameObject( "SpinDirector" );
			spinDirector = spinDirectorGO.AddComponent<SpinDirector>();
			spinDirector.Construct(spinAnimator, lineAnimator, reelSystem, machineSettings);
			spinDirector.transform.parent = transform;
		}
		else if(machineSettings.MACHINE_TYPE == MachineType.CASCADE)
		{
			spinAnimator = new CascadingSpinAnimator(reelSystem, machineSettings);
			var spinDirectorGO = new GameObject( "CascadingSpinDirector" );
			spinDirector = spinDirectorGO.AddComponent<CascadingSpinDirector>();
			spinDirector.Construct(spinAnimator, lineAnimator, reelSystem, machineSettings);
			spinDirector.transform.parent = transform;
		}

		// Both onSpinEnd and spinAnimationEnd subscribe a method named animationEnd; C# binds each
		// to the overload whose signature matches that event's delegate type.
		spinDirector.onSpinEnd += animationEnd;
		spinDirector.onSpinStart += animationStart;

		spinDirector.displaySpinResultCallBack += onDisplaySpinResult;
		spinDirector.onWinCallBack += OnWin;
		spinDirector.onStopSpinCanBePerformedEvent += OnStopSpinAvailableToPerform;
		
		spinDirector.spinAnimationEnd += animationEnd;
		
		spinDirector.onPauseSpotEnter += onPauseSpotEnter;
		
		machineTableDimensions = machineSettings.GetMachineTableDimensions ();
		// One slot per column, filled by setSymbolVisibilityStartingPoint right after.
		visibleSymbolsMaxYPosition = new Vector3[machineTableDimensions.numOfColumns];
		setSymbolVisibilityStartingPoint ();
	}

	public void handleInitialData(ResultSet resultSet) {
		spinAnimator.handleInitialresultSetData(resultSet);
	}

	/// <summary>
	/// Turns the particle emission of the two scatter torches on or off, creating the torches the
	/// first time it runs; it does nothing when SpecialEffects.scatterTorches is off.
	/// </summary>
	public void setScatterEffect(bool onOff)
	{
		if(!machineSettings.SpecialEffects.scatterTorches){
			return;
		}

		var machineTableDimensions = machineSettings.GetMachineTableDimensions ();

		// Left torch sits at the lower-left corner of the symbol at index numOfRows - 1 on reel 0:
		// the centre shifted left and down by the sprite's untrimmed half-extents.
		if (ScatterTorchLeft == null) {
			ScatterTorchLeft = Instantiate (Resources.Load ("Prefabs/Themes/PandaSlots/Assets/Torch")) as GameObject;
			Symbol s1 = getReelSystem ().reelsList [0].symbolList [machineTableDimensions.numOfRows - 1];
			ScatterTorchLeft.gameObject.transform.position = new Vector3 (s1.gameObject.transform.position.x - s1.sprite.GetUntrimmedBounds ().extents.x, 
			                                                              s1.gameObject.transform.position.y - s1.sprite.GetUntrimmedBounds ().extents.y, s1.gameObject.transform.position.z);
	
			ScatterTorchLeft.transform.parent = transform;
		}

		// Right torch mirrors the left one on the last column, shifted right by the half-width
		// instead of left.
		if (ScatterTorchRight == null) {
	
			ScatterTorchRight = Instantiate (Resources.Load ("Prefabs/Themes/PandaSlots/Assets/Torch")) as GameObject;
			Symbol s2 = getReelSystem ().reelsList [machineTableDimensions.numOfColumns - 1].symbolList [machineTableDimensions.numOfRows - 1];
			ScatterTorchRight.gameObject.transform.position = new Vector3 (s2.gameObject.transform.position.x + s2.sprite.GetUntrimmedBounds ().extents.x, 
			                                                               s2.gameObject.transform.position.y - s2.sprite.GetUntrimmedBounds ().extents.y, s2.gameObject.transform.position.z);

			ScatterTorchRight.transform.parent = transform;
		}

		// Every ParticleSystem in each torch's hierarchy is switched, so nested emitters follow
		// the flag too.
		if (onOff == true) 
		{
			foreach (ParticleSystem p in ScatterTorchLeft.GetComponentsInChildren<ParticleSystem>()) {
				p.enableEmission = true;
			}
			foreach (ParticleSystem p in ScatterTorchRight.GetComponentsInChildren<ParticleSystem>()) {
				p.enableEmission = true;
			}
		}
		else
		{
			foreach (ParticleSystem p in ScatterTorchLeft.GetComponentsInChildren<ParticleSystem>()) {
				p.enableEmission = false;
			}
			foreach (ParticleSystem p in ScatterTorchRight.GetComponentsInChildren<ParticleSystem>()) {
				p.enableEmission = false;
			}
		}
	}

	/// <summary>
	/// For each column, the top edge is the symbol's centre y plus its renderer's half-height; for
	/// example, a centre y of 2 with extents.y of 0.5 gives 2.5.
	/// </summary>
	private void setSymbolVisibilityStartingPoint() 
	{
		var machineTableDimensions = machineSettings.GetMachineTableDimensions ();
		for ( int i = 0; i < machineTableDimensions.numOfColumns; i++ ) {
			var symbol = reelSystem.reelsList[i].symbolList[0];
			var bounds = symbol.sprite.GetComponent<Renderer>().bounds;
			visibleSymbolsMaxYPosition[i] = new Vector3(symbol.transform.position.x, symbol.transform.position.y+bounds.extents.y, symbol.transform.position.z);
			
		}
	}
	
	private void onPauseSpotEnter()
	{
		onPauseSpot();
	}
	
	private void OnWin(IWin win) 
	{
		onWin(win);
	}

	private void onDisplaySpinResult(ISpinResult spinResult) 
	{
		onDisplayResult(spinResult);
	}

	public void setIsAutoSpinOn(bool isAutoSpinOn) 
	{
		spinDirector.setIsAutoSpinOn(isAutoSpinOn);
	}

	public ReelSystem getReelSystem() {
		return reelSystem;
	}

	/// <summary>
	/// Runs when the director reports a finished spin: a non-null result from onNextSpinRequest
	/// starts another spin with WAIT_FOR_LINE_DISPLAY at the same speed, and only a null result
	/// raises onSpinEnd.
	/// </summary>
	private void animationEnd(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed) 
	{
		var nextSpinResult = onNextSpinRequest();
		if(nextSpinResult!=null) {
			show(nextSpinResult, DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY, speed);
		}
		else {
			onSpinEnd();
		}
	}
	
	private void animationStart(ISpinResult spinResult) 
	{
		onSpinStart(spinResult);
	}

	/// <summary>
	/// Overload for the director's spinAnimationEnd; unlike the forwarders above, it checks for
	/// subscribers.
	/// </summary>
	private void animationEnd() 
	{
		if (onSpinAnimationEnd != null)
			onSpinAnimationEnd();
	}

	public bool isPaused() 
	{
		return spinDirector.isPaused();
	}
	
	private void OnStopSpinAvailableToPerform()
	{
		if (onStopSpinAvailable != null)
			onStopSpinAvailable();
	}
	
	public void Pause( string PauseKey )
	{
		spinDirector.Pause( PauseKey );
	}
	/// <summary>
	/// The parameterless Pause and Continue use the key "DEFAULT", so they match each other but not
	/// calls made with another key.
	/// </summary>
	public void Pause() {Pause("DEFAULT");}
	
	public void Continue( string PauseKey )
	{
		spinDirector.Continue( PauseKey );
	}
	public void Continue() {Continue("DEFAULT");}

	public void showSymbols(SymbolsArray symbolsToShow) 
	{
		reelSystem.showSymbols(symbolsToShow);
	}
	
	public void show(ISpinResult spinResult, DirectorDisplayBehaviour displayBehaviour, SPIN_SPEED_SETTINGS speed) 
	{
		spinDirector.startSpin(spinResult, displayBehaviour, speed);
	}
	
	public void changeSpinResult(ISpinResult spinResult)
	{
		spinDirector.changeSpinResult(spinResult);
	}

	public void StopWinCoroutine(){
		spinDirector.StopWinCoroutine ();
	}

	public void ShowAllActiveLines(int heighestActiveLine)
	{
		spinDirector.ShowAllActiveLines (heighestActiveLine);
	}

	/// <summary>
	/// Only a reel that the director reports as moving is stopped, and it is told which strip index
	/// is currently first visible.
	/// </summary>
	public void StopReelMovement(int reelIndex)
	{
		if (spinDirector.IsCurrentReelMoving (reelIndex)) {
			spinDirector.StopReelMovement(reelIndex, CurrentFirstVisibileSymbolOnReel(reelIndex));
		}
	}

	public bool IsSpinAnimationInProgress()
	{
		return spinDirector.canStopAnimationInProgress();
	}

	public bool IsDisplayingLineResults()
	{
		return spinDirector.IsDisplayingLines ();
	}
	
	public bool IsDisplayingWinResults()
	{
		return spinDirector.IsDisplayingWins ();
	}

	#region Legacy Methods

	/// <summary>
	/// Same as the three-argument show with DirectorDisplayBehaviour.NORMAL.
	/// </summary>
	public void show(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed) 
	{
		show(spinResult, DirectorDisplayBehaviour.NORMAL, speed);
	}

	#endregion

	#region Unity Methods

	void Update() {
	}

	#endregion

	/// <summary>
	/// Scans the reel's strip list from the start and returns the first index whose symbol's bottom
	/// edge lies below the column's visibility boundary, or -1 if none does.
	/// </summary>
	public int CurrentFirstVisibileSymbolOnReel(int reelIndex)
	{
		Reel currentReel = reelSystem.reelsList [reelIndex];
		for(int i=0; i<currentReel.stripList.Count;i++){
			var symbol = currentReel.stripList[i];
			// Bottom edge is centre y minus half-height; with a boundary of 2.5, a symbol centred
			// at 3.2 with extents 0.5 has a bottom of 2.7 and is skipped, while one centred at 2.2
			// has a bottom of 1.7 and its index is returned.
			float currentSymbolMinY = symbol.sprite.transform.position.y - symbol.sprite.GetComponent<Renderer> ().bounds.extents.y;
			float maxVisibleSymbolYPos = visibleSymbolsMaxYPosition [reelIndex].y;

			if(currentSymbolMinY < maxVisibleSymbolYPos) {
				return i;
			}
		}
		return -1;		
	}
}
