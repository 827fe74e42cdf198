/*
 * A pressable cat that forwards clicks to the onCatPress subscriber until it is disabled. Display
 * locks the cat and either hides the yarn and floats a score label upward, or swaps in the losing
 * sprite.
 */
using UnityEngine;
using System;

public class Cat : MonoBehaviour {

	public Action<Cat> onCatPress;

	public tk2dUIItem catItem;
	public tk2dSprite catSprite;
	public GameObject yarn;
	public tk2dTextMesh scoreText;

	bool disabled = false;

	// Use this for initialization
	void Start ()
	{
		// The score label stays hidden until ShowWin turns it on.
		scoreText.gameObject.SetActive(false);
		catItem.OnClick += HandleOnClick;
	}

	public void Disable()
	{
		disabled = true;
	}

	public void Enable()
	{
		disabled = false;
	}

	public void Display(bool win, int winAmount)
	{
		disabled = true;
		if(win)
		{
			yarn.gameObject.SetActive(false);
			ShowWin(winAmount);
		}
		else
		{
			catSprite.SetSprite(CustomStrings.DrunkCat);
		}
	}

	void ShowWin(int amount)
	{
		scoreText.gameObject.SetActive(true);
		scoreText.text = "value_g"+amount;

		GoTweenConfig config = new GoTweenConfig();
		config.setEaseType(GoEaseType.ExpoInOut);
		PositionTweenProperty prop = new PositionTweenProperty(new Vector3(0,100,0), true, true);
		config.addTweenProperty(prop);

		config.setEaseType(GoEaseType.Linear);

        // Over 2 seconds the label rises 100 units from where it stands, then hides itself.
        GoTween t = new GoTween(scoreText.transform, 2f, config, delegate(AbstractGoTween tween) {

			scoreText.gameObject.SetActive(false);
        });

		Go.addTween(t);
	}

	void HandleOnClick ()
	{
		if(!disabled)
			onCatPress(this);
	}

	void Update()
	{

	}
}
