/*
 * Top-left button spawns a copy placed at the world origin.
 */
using UnityEngine;

public class Spawner : MonoBehaviour {

	public GameObject anim;
	
	void OnGUI () {
		if(GUI.Button(new Rect(0, 0, 100, 100),"Instantiate")){
			GameObject obj = Instantiate(anim);
			obj.transform.position = Vector3.zero;
		}
	}
}
