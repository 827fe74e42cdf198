/*
 * Spins every tk2dSprite under this object without end. Each sprite gets a one-second relative
 * 360° turn, and the turn's completion handler starts the next turn on the same transform.
 */
using UnityEngine;

public class SpinWheels : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void StartSpinWheels(){
		tk2dSprite[] rotatingSprites = gameObject.GetComponentsInChildren<tk2dSprite>();
		foreach (tk2dSprite wheelSprite in rotatingSprites) {
			rotateWheel(wheelSprite.gameObject.transform);
		}
	}
	
	private void rotateWheel(Transform otherTransform){
		GoTween rotateWheelTween = otherTransform.eulerAnglesTo(1f,new Vector3(0, 0, 360),true);
		rotateWheelTween.setOnCompleteHandler((tween) => {
			Transform ltween = (Transform)((GoTween)tween).target;				
			rotateWheel(ltween);
		});
	}
}
