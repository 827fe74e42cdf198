/*
 * Rocks this object's z rotation between minRotation and maxRotation. A first tween turns from the
 * current angle to maxRotation; when it completes, an endless chain swings to minRotation and
 * back, each half taking duration/2. OnDestroy destroys that chain.
 */
using MelriRia;
using UnityEngine;

public class RotateAnimation : MonoBehaviour
{

	public float maxRotation = 1.25f;
	public float minRotation = 1.0f;
	public float duration = 0.5f;
	
	public GoEaseType rotateEaseType;
	
	Vector3 originalRotation;
	float initialMoveDuration;
	float clockwiseDuration;
	
	GoTweenChain _wrapper;
	
	void Start ()
	{
		originalRotation = transform.eulerAngles;
		// The first move's time is scaled by its distance relative to the half-swing. Duration
		// 0.5, max 1.25, min 1.0 and current z 0 give 0.5*0.5*1.25/0.25 = 1.25s.
		initialMoveDuration = (duration * 0.5f * (maxRotation - originalRotation.z))/ (maxRotation - minRotation);
		
		var tween = GoKitTweenExtensions.localRotationTo(this.transform, initialMoveDuration, new Vector3(0,0,maxRotation));
		tween.setOnCompleteHandler(tweenObj=>{
			runRotateAnimation();
		});
		
		Go.addTween(tween);
	}
	
	
	void runRotateAnimation()
	{
		_wrapper = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
		
		var tweenCC1 = GoKitTweenExtensions.localRotationTo(gameObject.transform,duration /2, new Vector3(0,0,minRotation));
		tweenCC1.easeType = rotateEaseType;
		_wrapper.append(tweenCC1);
		
		var tweenC1 = GoKitTweenExtensions.localRotationTo(gameObject.transform,duration/2, new Vector3(0,0,maxRotation));
		tweenC1.easeType = rotateEaseType;
		
		_wrapper.append(tweenC1);
		
		_wrapper.play();
	}
	
	void OnDestroy()
	{
		if(_wrapper != null)
		{
			_wrapper.destroy();
		}
	}
}
