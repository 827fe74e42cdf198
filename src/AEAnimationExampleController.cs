/*
 * Provides an on-screen control panel for an AfterEffectAnimation. Start sizes the buttons from
 * the screen width and subscribes to the animation's events. OnGUI then runs every GUI pass. It
 * draws play/stop and frame-jump buttons, reads time scale, opacity and RGB tint sliders, and
 * writes their values straight back to the animation.
 */
using UnityEngine;

public class AEAnimationExampleController : MonoBehaviour {

	private float buttonWidth;
	private float buttonHeight;

	public AfterEffectAnimation anim;

	private float r = 1;
	private float g = 1;
	private float b = 1;

	void Start () {
		// Calculate the buttons size
		buttonWidth = Screen.width*0.14f;
		// Height is 30% of width, so a 1000 px wide screen gives 140 x 42 buttons.
		buttonHeight = buttonWidth*0.3f;

		anim.OnEnterFrame += new System.Action<int>(OnEnterFrame);

		// Completion only logs a message to the console.
		anim.OnAnimationComplete += new System.Action (OnAnimationComplete);

	}
	
	void OnAnimationComplete() {
		Debug.Log("Animation Done!");
	}
	
	void OnEnterFrame(int index) {
	}

	void OnGUI () {
	
		// Places the column at the right, leaving half a button width of margin from the screen
		// edge.
		float x = (Screen.width-buttonWidth*1.5f);
		float y = buttonHeight*2;
		
		Rect buttonRect = new Rect(x, y, buttonWidth, buttonHeight);

		// The label follows isPlaying, so the same rect toggles between Stop and Play.
		if(anim.isPlaying){
			if(GUI.Button(buttonRect,"Stop")){
				anim.Stop();
			}
		}else{
			if(GUI.Button(buttonRect,"Play")){
				anim.Play();
			}
		}

		// Each button row moves down 1.2 button heights, leaving a 0.2 gap.
		buttonRect.y += buttonHeight*1.2f;

		if(GUI.Button(buttonRect,"Go to 15 and Stop")){
			anim.GoToAndStop(15);
		}

		buttonRect.y += buttonHeight*1.2f;
		
		if(GUI.Button(buttonRect,"Go to 30 and Play")){
			anim.GoToAndPlay(30);
		}

		buttonRect.y += buttonHeight*1.2f;

		GUI.Label(buttonRect,"Time Scale");
		// Slider rows sit 0.6 heights below their label, and the next label starts 0.7 further
		// down.
		buttonRect.y += buttonHeight*0.6f;
		anim.timeScale = GUI.HorizontalSlider(buttonRect, anim.timeScale, 0.1f, 2);

		buttonRect.y += buttonHeight*0.7f;
		
		GUI.Label(buttonRect,"Opacity");
		buttonRect.y += buttonHeight*0.6f;
		anim.opacity = GUI.HorizontalSlider(buttonRect, anim.opacity, 0f, 1);

		buttonRect.y += buttonHeight*0.7f;

		// Tint
		GUI.Label(buttonRect,"Red");
		buttonRect.y += buttonHeight*0.6f;
		r = GUI.HorizontalSlider(buttonRect, r, 0f, 1);

		buttonRect.y += buttonHeight*0.7f;

		GUI.Label(buttonRect,"Green");
		buttonRect.y += buttonHeight*0.6f;
		g = GUI.HorizontalSlider(buttonRect, g, 0f, 1);
		
		buttonRect.y += buttonHeight*0.7f;

		GUI.Label(buttonRect,"Blue");
		buttonRect.y += buttonHeight*0.6f;
		b = GUI.HorizontalSlider(buttonRect, b, 0f, 1);
		
		// Color is a struct, so it is copied, edited and assigned back. Alpha is kept from the
		// animation, and r, g, b start at 1 (white).
		Color materialColor = anim.MaterialColor;
		materialColor.r = r;
		materialColor.g = g;
		materialColor.b = b;
		
		anim.MaterialColor = materialColor;
		
		anim.UpdateColor();
	}
}
