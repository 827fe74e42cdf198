/*
 * Pulses this object's scale forever between minScale and maxScale, with z held at 1. Start snaps
 * to minScale, then an endless GoKit chain scales up and back down with separate durations and
 * easings.
 */
using MelriRia;
using UnityEngine;

public class PulseAnimation : MonoBehaviour {

    public float maxScale = 1.25f;
    public float minScale = 1.0f;
    public float scaleUpDuration = 0.5f;
    public float ScaleDownDuration = 0.5f;

    public GoEaseType scaleUpEaseType;
    public GoEaseType scaleDownEaseType;

	
	GoTweenChain loopWrapper;

	// Use this for initialization
	void Start () {
		transform.localScale = new Vector3(minScale,minScale, 1);
		runPulseAnimation();	
	}

	void runPulseAnimation()
	{
		// Iterations of -1 loop without end, so the chain is kept for OnDestroy to destroy.
		loopWrapper = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
		
		GoTween scaleOn = GoKitTweenExtensions.scaleTo(gameObject.transform,scaleUpDuration,new Vector3(maxScale, maxScale , 1));
		scaleOn.easeType = scaleUpEaseType;
		
		
		loopWrapper.append(scaleOn);
		
		GoTween scaleOff = GoKitTweenExtensions.scaleTo(gameObject.transform,ScaleDownDuration,new Vector3(minScale, minScale , 1));
		scaleOff.easeType = scaleDownEaseType;
		
		loopWrapper.append(scaleOff);
		
		loopWrapper.play();
	}

	void OnDestroy()
	{
		if(loopWrapper!= null)
			loopWrapper.destroy();
	}
}
