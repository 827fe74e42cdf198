/*
 * Groups the Brick children of one pyramid row. When a brick is clicked, it disables every other
 * brick in the row and passes the click upward. Display and Disappear go to whichever brick was
 * picked.
 */
using UnityEngine;
using System;

public class BrickLayer : MonoBehaviour
{
    
    private Brick[] bricks;
    public Action<BrickLayer> onBrickSelect;
    
    private Brick selectedBrick;
    
	void Awake()
	{
		// collect all the bricks
		bricks = gameObject.GetComponentsInChildren<Brick>();
        
		// set listeners for them
		foreach (Brick brick in bricks)
			brick.onBrickSelect += OnBrickSelect;
	}
    
	private void OnBrickSelect(Brick selectedBrick)
	{
		// diable the rest bricks
		foreach (Brick brick in bricks)
			if (brick != selectedBrick)
				brick.Disable();
        
		// store the selected brick
		this.selectedBrick = selectedBrick;
        
		// notify bonus
		onBrickSelect(this);
	}
    
	/// <summary>
	/// Display and Disappear act on selectedBrick, which stays null until a brick in this row has
	/// been picked.
	/// </summary>
	public void Display(int win, bool end)
	{
		selectedBrick.Display(win, end);
	}
    
	public void Disappear()
	{
		selectedBrick.Disappear();
	}
    
	public void Enable()
	{
		foreach (Brick brick in bricks)
			brick.Enable();
	}
    
	public void Disable()
	{
		foreach (Brick brick in bricks)
			brick.Disable();
	}
    
	public void ShowEnabled(bool isEnabled)
	{
		foreach (Brick brick in bricks)
			brick.ShowEnabled(isEnabled);
	}
    
	void Update()
	{
        
	}
}
