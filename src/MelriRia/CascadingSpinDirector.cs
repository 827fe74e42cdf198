/*
 * Adapts the base SpinDirector to cascading results, where one spin is shown as a sequence of
 * results. Only the last step in the sequence gets normal display in the wait modes; earlier steps
 * use auto-spin display and can be cut short.
 */
using System.Collections;

namespace MelriRia
{
public class CascadingSpinDirector : SpinDirector {
	SPIN_SPEED_SETTINGS spinSpeed; 

	public override void startSpin(ISpinResult spinResult , DirectorDisplayBehaviour displayBehaviour , SPIN_SPEED_SETTINGS speed){
	    this.spinSpeed = speed;
		DirectorDisplayBehaviour effectiveBehaviour;
		// The cast throws InvalidCastException for any result that is not a CascadingSpinResult.
		CascadingSpinResult cascadingResult = (CascadingSpinResult) spinResult;

		// Both wait modes map the same way: the last cascade step displays normally, and earlier
		// steps use auto-spin display.
		if(displayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_CYCLE_DISPLAY)
		{
			if(cascadingResult.isLastInSequence)
			{
				effectiveBehaviour = DirectorDisplayBehaviour.NORMAL;
			}
			else 
			{
				effectiveBehaviour = DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
			}
		}
		else if(displayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY)
		{
			if(cascadingResult.isLastInSequence)
			{
				effectiveBehaviour = DirectorDisplayBehaviour.NORMAL;
			}
			else 
			{
				effectiveBehaviour = DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
			}		
		}
		else 
		{
		    effectiveBehaviour = displayBehaviour;
		}
		
		// Auto spin overrides every mode chosen above.
		if(isAutoSpinOn){
		    effectiveBehaviour = DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
		}
		
		base.startSpin(spinResult , effectiveBehaviour , speed);
	}
	
	public override bool canStopAnimationInProgress(){
		
		// Stopping is refused while the spin animates, on the last cascade step, or while a
		// special result still needs displaying.
		if(spinAnimator.IsAnimatingSpin()) { return false;}
		
		CascadingSpinResult cascadingResult = (CascadingSpinResult) spinResult;
		if(cascadingResult.isLastInSequence) return false;
		if( hasSpecialResultToDisplay() ) return false;
		
		return true;
	}

    public override void StopReelMovement(int reelIndex, int currentFirstVisibleSymbolOnReel)
	{
        // Any reel stop request ends the whole spin, and the reel arguments are not used.
        EndSpin();
    }

	protected override IEnumerator finishAnimatingLineNow(ISpinResult spinResult , SPIN_SPEED_SETTINGS speed){
		// Cuts the line animation short and begins the given spin at once, before the coroutine
		// yields.
		m_lineAnimator.finishLineAminationNow();
		beginSpin(spinResult , speed);
		yield return null; 
	}

    public override bool IsCurrentReelMoving(int reelIndex)	{
        if (spinAnimator.IsAnimatingSpin()) { return false; }
        return true;
    }
}
}
