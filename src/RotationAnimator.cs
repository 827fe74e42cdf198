using UnityEngine;

public class RotationAnimator : MonoBehaviour {
	
	public Vector3 m_RotationVector = new Vector3();
	
	private Vector3 _cacheVector3 = new Vector3();
	
	void Awake() {
	}
	
	// Use this for initialization
	void Start() {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Degrees per second per axis. Scaled by deltaTime, (0, 90, 0) makes a quarter turn each
		// second at any frame rate.
		_cacheVector3 = m_RotationVector;
		_cacheVector3.x *= Time.deltaTime;
		_cacheVector3.y *= Time.deltaTime;
		_cacheVector3.z *= Time.deltaTime;
		
		this.transform.Rotate(_cacheVector3);
	}
}
