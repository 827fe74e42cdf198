/*
 * Pins the object to its starting local height and keeps its local x between the two bound
 * objects' local x values, which are read once in Awake and reapplied every frame.
 */
using UnityEngine;

public class DragLimit : MonoBehaviour {

	float bottomBound;
	float topBound;
	float leftBoundX;
	float rightBoundX;

	public GameObject leftBound;
	public GameObject	rightBound;
	// Use this for initialization
	void Awake () 
	{
		rightBoundX = rightBound.transform.localPosition.x;	
		leftBoundX = leftBound.transform.localPosition.x;	
		bottomBound = this.transform.localPosition.y;	
		topBound = bottomBound;
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 loc = transform.localPosition;
		loc.y = Mathf.Clamp(loc.y, bottomBound, topBound);
		loc.x = Mathf.Clamp(loc.x, leftBoundX, rightBoundX);
		transform.localPosition = loc;
	}
}
