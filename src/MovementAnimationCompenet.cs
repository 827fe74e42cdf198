/*
 * On Start, tweens this object's local position by moveBy relative to where it stands, over
 * duration, with the chosen ease.
 */
using MelriRia;
using UnityEngine;

public class MovementAnimationCompenet : MonoBehaviour {
	//variable for GoTween animating system
	public GoEaseType easeType;
	public Vector3 moveBy = Vector3.zero;
	public float duration = 1f;
	
	void Start () {
		
		var tween = GoKitTweenExtensions.localPositionTo(this.transform,duration,moveBy,true);
		tween.easeType = easeType;
		Go.addTween(tween);
	}
	

}
