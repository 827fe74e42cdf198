/*
 * On Start, tweens scale to endScale over duration with the set ease; the zero default shrinks the
 * object away.
 */
using MelriRia;
using UnityEngine;

public class ScaleAnimationComponent : MonoBehaviour
{
	//variable for GoTween animating system
	public GoEaseType easeType;
	public Vector3 endScale = Vector3.zero;
	public float duration = 1f;
	
	void Start ()
	{
		var tween = GoKitTweenExtensions.scaleTo(this.transform,duration,endScale);
		tween.easeType = easeType;
		Go.addTween(tween);
	}
}
