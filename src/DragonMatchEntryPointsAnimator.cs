/*
 * Drives a Spine dragon character and pop-up banners that react to slot spin outcomes through the
 * IEntryPointsAnimator calls. Each reaction sets a one-shot trigger animation on track 0 and
 * queues the looping idle after it, so the dragon returns to idle after every reaction. Line wins
 * are summed across calls and divided by the bet to pick a win tier. Flags keep each tier from
 * repeating until resetEntryPointsData clears them. Scatter, bonus and jackpot wins all share one
 * fire-breath reaction.
 */
using UnityEngine;
using System;

public class DragonMatchEntryPointsAnimator : MonoBehaviour, IEntryPointsAnimator {

	/// <summary>
	/// Fetched from this GameObject in Awake. Every animation call goes through its state, so the
	/// component has to be on the same object.
	/// </summary>
	private SkeletonAnimation skeletonAnimation;

	public AudioClip wingFlapSound;
	public AudioClip fireBreathSound;
	public AudioClip soundRoarOne;
	public AudioClip soundRoarTwo;
	public AudioClip greatSound;
	public AudioClip awesomeSound;
	public AudioClip superbSound;
	public AudioClip bonanzaSound;


	public Sprite greatSprite;
	public Sprite awesomeSprite;
	public Sprite superbSprite;
	public Sprite bonanzaSprite;
	public GameObject winScreenEntry;
	public GameObject winScreenFinishPoint;
	public GameObject winScreenFirstStopPoint;
	public GameObject winScreenSecondStopPoint;
	

	private bool isAnimatingWinScreen = false;
	private Vector3 winScreenStartPosition;
	private Vector3 winScreenFinishPosition;

	/// <summary>
	/// Sum of line wins since the last resetEntryPointsData. It is divided by the current bet to
	/// choose the tier.
	/// </summary>
	private long accumulatedLineWin;
	/// <summary>
	/// Each flag marks a tier already shown, so a tier plays at most once between resets, even if
	/// the ratio stays in its range over several spins.
	/// </summary>
	private bool greatShown;
	private bool awesomeShown;
	private bool superbShown;
	private bool bonanzaShown;


	/// <summary>
	/// Cleared after the first scatter-spin intro, so later scatter spins stay quiet.
	/// resetEntryPointsData or the property setter turns it back on.
	/// </summary>
	public bool shouldAnimateOnScatterSpin = true;
	public bool ShouldAnimateOnScatterSpin { 
		get {
			return shouldAnimateOnScatterSpin;
		}
		set {
			shouldAnimateOnScatterSpin = value;
		}
	}
	
	void Awake(){
		// The finish position is read only once, here. The first and second stop points are read
		// on each banner run, so moving those markers later still takes effect.
		winScreenFinishPosition = winScreenFinishPoint.transform.position;	
		winScreenStartPosition = winScreenEntry.transform.position;

		skeletonAnimation = this.GetComponent<SkeletonAnimation>();
		// SetAnimation replaces track 0 at once. AddAnimation with delay 0 queues the idle loop to
		// follow when the intro ends.
		Spine.TrackEntry introTrack = skeletonAnimation.state.SetAnimation(0,"Dragon_Intro_Trigger", false);
		Spine.TrackEntry idleTrack = skeletonAnimation.state.AddAnimation(0,"Dragon_Idle_Base_Loop", true, 0);
		MelriRia.SoundManager.sharedManager().playEffect( wingFlapSound );
	}

    public void resetEntryPointsData()
    {
        shouldAnimateOnScatterSpin = true;
        this.accumulatedLineWin = 0;
        this.greatShown = false;
        this.superbShown = false;
        this.bonanzaShown = false;
        this.awesomeShown = false;
    }
	
	public void runScatterWinAnimation(){
		this.runSpecialSymbolWin();
	}

    public void runBonusWinAnimation(){
		this.runSpecialSymbolWin();
	}

    public void runJackpotWinAnimation()
	{
		this.runSpecialSymbolWin();
	}


	public void runScatterSpinAnimation(){
		if( shouldAnimateOnScatterSpin ){
			shouldAnimateOnScatterSpin = false;
			Spine.TrackEntry introTrack = skeletonAnimation.state.SetAnimation(0,"Dragon_Intro_Trigger", false);
			Spine.TrackEntry idleTrack = skeletonAnimation.state.AddAnimation(0,"Dragon_Idle_Base_Loop", true, 0 );
			MelriRia.SoundManager.sharedManager().playEffect( wingFlapSound );
		}
	}
	
	public void runWinLinesAnimation(ISpinResult spinResult){
		// Integer division truncates. With a bet of 10, an accumulated 499 gives 49 and nothing
		// plays, while 600 gives 60, the great tier. A bet of 0 throws DivideByZeroException.
		accumulatedLineWin += spinResult.lineWinAmount;
		long winToBetRatio = ( accumulatedLineWin / spinResult.bet );

		// The ranges are disjoint (50–99, 100–174, 175–249, 250 and up), so at most one tier fires
		// per call. A jump from 0 straight to a ratio of 300 shows only the bonanza banner and
		// skips the lower ones.
		if (winToBetRatio >= 50){
			if (winToBetRatio < 100 && !greatShown) {
				Spine.TrackEntry winTrack = skeletonAnimation.state.SetAnimation(0,"Dragon_Win_Details50_Trigger_Normal_Expression", false);
				Spine.TrackEntry idleTrack = skeletonAnimation.state.AddAnimation(0,"Dragon_Idle_Base_Loop", true, 0 );
				AudioSource roarSource = MelriRia.SoundManager.sharedManager().playEffectFromClip( soundRoarOne );
				greatShown = true;
				// The sprite is set on the template before runWinScreenAnimation clones it, so the
				// clone carries this tier's banner.
				winScreenEntry.GetComponent<SpriteRenderer>().sprite = greatSprite;
				runWinScreenAnimation(greatSound);
			}
			if (winToBetRatio >= 100 && winToBetRatio < 175 && !awesomeShown){
				Spine.TrackEntry winTrack = skeletonAnimation.state.SetAnimation(0,"Dragon_Win_Details50_Trigger_Normal_Expression", false);
				Spine.TrackEntry idleTrack = skeletonAnimation.state.AddAnimation(0,"Dragon_Idle_Base_Loop", true, 0 );
				AudioSource roarSource = MelriRia.SoundManager.sharedManager().playEffectFromClip( soundRoarTwo );
				awesomeShown = true;
				winScreenEntry.GetComponent<SpriteRenderer>().sprite = awesomeSprite;
				runWinScreenAnimation(awesomeSound);
			}
			if (winToBetRatio >= 175 && winToBetRatio < 250 && !superbShown){
				Spine.TrackEntry winTrack = skeletonAnimation.state.SetAnimation(0,"Dragon_Win_Details_175_Trigger_Normal_Expression", false);
				Spine.TrackEntry idleTrack = skeletonAnimation.state.AddAnimation(0,"Dragon_Idle_Base_Loop", true, 0 );
				AudioSource roarSource = MelriRia.SoundManager.sharedManager().playEffectFromClip( soundRoarOne ); 
				superbShown = true;
				winScreenEntry.GetComponent<SpriteRenderer>().sprite = superbSprite;
				runWinScreenAnimation(superbSound);
			}
			if (winToBetRatio >= 250 && !bonanzaShown){
				Spine.TrackEntry winTrack = skeletonAnimation.state.SetAnimation(0,"Dragon_WinDetails_Over250_Trigger", false);
				Spine.TrackEntry idleTrack = skeletonAnimation.state.AddAnimation(0,"Dragon_Idle_Base_Loop", true, 0 );
				MelriRia.SoundManager.sharedManager().playEffectFromClip( fireBreathSound );
				bonanzaShown = true;
				winScreenEntry.GetComponent<SpriteRenderer>().sprite = bonanzaSprite;
				runWinScreenAnimation(bonanzaSound);
			}
		}
	}
	

	/// <summary>
	/// Shared by scatter, bonus and jackpot wins. It leaves the tier flags and the accumulated win
	/// untouched.
	/// </summary>
	private void runSpecialSymbolWin(){
		Spine.TrackEntry winTrack = skeletonAnimation.state.SetAnimation(0,"Dragon_WinDetails_Over250_Trigger", false);
		Spine.TrackEntry idleTrack = skeletonAnimation.state.AddAnimation(0,"Dragon_Idle_Base_Loop", true, 0 );
		MelriRia.SoundManager.sharedManager().playEffect( fireBreathSound );
	}
	
	private void runWinScreenAnimation(AudioClip clipToPlay){
		// A fresh clone per banner means the template itself never moves and keeps its entry
		// position for the next tier.
		GameObject winScreen = UnityEngine.Object.Instantiate(winScreenEntry);
		
		// The legs run in order: 0.2 s with SineOut to the first stop, 0.5 s to the second, and
		// 0.2 s to the finish. That is 0.9 s in all, inside the 2 second lifetime set below.
		GoTweenChain chain = new GoTweenChain();
		GoTweenConfig firstStopConfig = new GoTweenConfig().setEaseType( GoEaseType.SineOut ).addTweenProperty( new PositionTweenProperty( winScreenFirstStopPoint.transform.position ) );
		GoTween firstStopTween = new GoTween( winScreen.transform, 0.2f, firstStopConfig , _ => 
		  {
			
		  } );
		GoTween secondStopTween = GoKitTweenExtensions.positionTo( winScreen.transform, 0.5f, winScreenSecondStopPoint.transform.position, false );
		GoTween finishTween = GoKitTweenExtensions.positionTo( winScreen.transform, 0.2f, winScreenFinishPosition, false );
		chain.append( firstStopTween );
		chain.append( secondStopTween );
		chain.append( finishTween );
		chain.play();
		MelriRia.SoundManager.sharedManager().playEffectFromClip( clipToPlay );
		// The 2 second delay lets the tween chain finish before the clone is removed.
		UnityEngine.Object.Destroy( winScreen, 2);
	}

    public void runBigWinAnimation(IWin win)
    {
    }
}
