/*
 * Draws a bottom row of four buttons, each loading an example scene by name through
 * Application.LoadLevel.
 */
using UnityEngine;

public class AEMenu : MonoBehaviour {

	private float buttonWidth;
	private float buttonHeight;

	// Use this for initialization
	void Start () {
		// Calculate the buttons size
		buttonWidth = Screen.width*0.2f;
		buttonHeight = buttonWidth*0.3f;
	}
	
	void OnGUI () {
	
		float x = buttonWidth*0.17f;
		// Buttons sit 1.5 heights above the bottom edge, leaving half a height below them.
		float y = (Screen.height-buttonHeight*1.5f);
		
		Rect buttonRect = new Rect(x, y, buttonWidth, buttonHeight);
		
		if(GUI.Button(buttonRect,"Animation")){
			Application.LoadLevel("ExampleOne");
		}

		// Each button steps right by 1.2 widths. At 20% width each, four buttons span about 0.97
		// of the screen.
		buttonRect.x += buttonWidth*1.2f;
		
		if(GUI.Button(buttonRect,"Instantiation")){
			Application.LoadLevel("ExampleTwo");
		}

		buttonRect.x += buttonWidth*1.2f;

		if(GUI.Button(buttonRect,"UI")){
			Application.LoadLevel("ExampleThree");
		}

		buttonRect.x += buttonWidth*1.2f;
		
		if(GUI.Button(buttonRect,"With Manager")){
			Application.LoadLevel("ExampleFour");
		}
	}
}
