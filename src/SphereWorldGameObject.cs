/*
 * Pulls its body toward a chosen center object each physics step, which gives a radial gravity in
 * place of a downward one.
 */
using UnityEngine;

public class SphereWorldGameObject : MonoBehaviour {

	public GameObject ObjectCenterOfGravity;
	public Rigidbody2D ObjectBody;

	public float GravityMultiplier = 1.0f;
	public bool LookAtCenterOfGravity;
	
	private Vector2 thisBodyPos, centerOfGravityBodyPos; 
	
	private float acceleration = 9.8f;
	
	protected virtual void Start () {
		if(ObjectCenterOfGravity == null)
		{
			Debug.LogError("You need to assign the Object Center of Gravity");
		}
		if(ObjectBody == null)
		{
			Debug.LogError("You need to assign the Body");
		}
		else
		{
			// Continuous detection keeps a fast body from passing through thin colliders between
			// steps.
			ObjectBody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
		}
    }
	
	// FixedUpdate is called every physics frame
	public void FixedUpdate () {
		// The velocity change per step is 9.8 × mass × GravityMultiplier toward the center; e.g.
		// mass 2 with multiplier 1 adds 19.6 units per step.
		centerOfGravityBodyPos = new Vector2(ObjectCenterOfGravity.transform.position.x, ObjectCenterOfGravity.transform.position.y);
		thisBodyPos = new Vector2(transform.position.x, transform.position.y);
		//Add on that direction/force 
		ObjectBody.velocity += (centerOfGravityBodyPos - thisBodyPos).normalized * acceleration * ObjectBody.mass * GravityMultiplier;

		if(LookAtCenterOfGravity)
		{	
			float yEulerAngle = transform.eulerAngles.y;         
			transform.LookAt(ObjectCenterOfGravity.transform.position);	
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z);
		}		
	}
}
