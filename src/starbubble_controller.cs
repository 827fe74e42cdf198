using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class starbubble_controller : MonoBehaviour {

	private float yPos = 661f;

	// Use this for initialization
	void Start ()
	{
		 StartCoroutine(moveY());	
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	IEnumerator moveY()
	{
		// Moves down 5 units every 0.2 s (25 per second) from y 661, with x fixed at 300 and z at
		// -10. It never stops while the object is active.
		while (true)
		{
			yPos -= 5f;
			gameObject.transform.position = new Vector3(300f, yPos, -10f);
			yield return new WaitForSeconds(0.2f);
		}
	}
}
