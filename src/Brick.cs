/*
 * Represents one clickable brick that reports itself through onBrickSelect, but only while
 * isEnabled is set. On Display it either hides its sprite or fades it out over three seconds, then
 * shows the win amount, which can also float upward while fading. ShowEnabled switches between the
 * sprite name captured in Awake and the same name with a "_Light" suffix.
 */
using UnityEngine;
using System;

public class Brick : MonoBehaviour
{
	public GameObject brickSprite;
    
	private string brickSpriteName;
	private tk2dUIItem tk2dUI;
	private tk2dTextMesh scoreText;
    
	public Action<Brick> onBrickSelect;
    
	// Brick properties
	public bool isEnabled;
	public bool removeSpriteOnSelection;
	public bool scoreShouldFloatUp;
    
    
	void Awake()
	{
		tk2dSprite sprite = brickSprite.GetComponent<tk2dSprite>();
		// The base sprite name is read once here, so ShowEnabled can switch to the "_Light"
		// variant and back. It must be set before any ShowEnabled call.
		brickSpriteName = sprite.CurrentSprite.name;
        
		tk2dUI = gameObject.GetComponent<tk2dUIItem>();
		// The handler is attached once. HandleOnClick decides whether a click counts.
		tk2dUI.OnClick += HandleOnClick;

		scoreText = gameObject.GetComponentInChildren<tk2dTextMesh>();
	}

	// Use this for initialization
	void Start()
	{
		// The score text stays hidden until Display fills it in and turns it on.
		scoreText.gameObject.SetActive(false);
	}

	public void Enable()
	{
		isEnabled = true;
	}

	public void Disable()
	{
		isEnabled = false;
	}

	void HandleOnClick()
	{
		// There is no null check, so a listener must be attached before an enabled brick is
		// clicked. BrickLayer attaches one in its Awake.
		if (isEnabled)
			onBrickSelect(this);
	}

	public void Display(int win, bool end)
	{
		if (removeSpriteOnSelection) {
			brickSprite.SetActive (false);
		}
		else {
			tk2dSprite brickSpriteMesh = brickSprite.GetComponent<tk2dSprite> ();
            
			// The alpha tween is relative and adds minus the current alpha. For example, alpha 1
			// goes to 0 over 3 seconds, so the sprite ends up invisible but still active.
			GoTweenConfig brickSpriteConfig =
				new GoTweenConfig ()
					.addTweenProperty (
						new ColorTweenProperty ("alpha", new Color (0, 0, 0, -brickSpriteMesh.color.a), true));
            
			GoTween brickTween = new GoTween (
				brickSpriteMesh,
				3,
				brickSpriteConfig);
            

			Go.addTween (brickTween);
		}
        
		scoreText.text = win.ToString ();
		scoreText.gameObject.SetActive (true);
        
		if (scoreShouldFloatUp) {
			GoTweenConfig scoreTextConfig =
				new GoTweenConfig ()
					.addTweenProperty (
						new PositionTweenProperty (
							new Vector3 (0.0f, 250.0f, 0.0f),
							true, true));

			GoTween scoreTextTween = new GoTween (
				scoreText.transform,
				3,
				scoreTextConfig);
			
			Go.addTween (scoreTextTween);
            
			// fade animation
			GoTweenConfig scorefadeTextConfig =
				new GoTweenConfig ()
					.addTweenProperty (
						new ColorTweenProperty ("alpha", new Color (0, 0, 0, -scoreText.color.a), true));
            
			GoTween scorefadeTextTween  = new GoTween(
				scoreText,
				3,
				scorefadeTextConfig);
            
			Go.addTween (scorefadeTextTween);
		}
        
	}
    
	public void Disappear()
	{
		brickSprite.SetActive (false);
	}
    
	public void ShowEnabled(bool isEnabled)
	{
		tk2dSprite sprite = brickSprite.GetComponent<tk2dSprite>();
        
		if (isEnabled)
		{
			sprite.SetSprite(brickSpriteName + "_Light");
		}
		else
		{
			sprite.SetSprite(brickSpriteName);
		}
	}
    
	void Update()
	{
        
	}
}
