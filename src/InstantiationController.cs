/*
 * Spawns copies of the prefab from a top-left button, each parented to this object.
 */
using UnityEngine;

public class InstantiationController : MonoBehaviour {

	private float buttonWidth;
	private float buttonHeight;

	public GameObject prefab;

	// Use this for initialization
	void Start () {
		// Calculate the buttons size
		buttonWidth = Screen.width*0.2f;
		buttonHeight = buttonWidth*0.3f;
	}
	
	void OnGUI () {
	
		float x = buttonWidth*0.17f;
		float y = buttonHeight*0.5f;
		
		Rect buttonRect = new Rect(x, y, buttonWidth, buttonHeight);
		
		if(GUI.Button(buttonRect,"Instantiate")){
			// Instantiate and set properties
			GameObject obj = Instantiate(prefab);
			// Setting the parent first lets the zero local position snap the copy onto this
			// object's origin.
			obj.transform.parent = transform;
			obj.transform.localPosition = Vector3.zero;
		}
	}
}
