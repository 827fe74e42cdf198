/*
 * A gem object that takes its info from the factory's spaceship entry and, on Start, glides to x =
 * -Screen.width over 8 seconds.
 */
using UnityEngine;

public class flyingSauce : GemObject {
	public flyingSauce(){}
	// Use this for initialization
	void Start () {	
		gem = GamFactory.instance().InitSpaceship();
		GoTween moveSpaceshipTween = Go.to (transform, 8, new GoTweenConfig()
		                                   .position( new Vector3( -UnityEngine.Screen.width, transform.position.y, transform.position.z ), false));
	}
}
