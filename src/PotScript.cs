using UnityEngine;
using MelriRia;

/// <summary>
/// Class for representing the pot
/// </summary>
public class PotScript : MonoBehaviour
{
	void Awake ()
	{
	}

	// Use this for initialization
	void Start ()
	{
		// The pot starts hidden and without collision until it is shown explicitly.
		this.SetVisible (false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Sets the visible.
	/// </summary>
	/// <param name="visible">If set to <c>true</c> visible.</param>
	public void SetVisible(bool visible)
	{
		var renderers = this.GetComponentsInChildren<Renderer> ();

		foreach (var renderer in renderers) {
			renderer.enabled = visible;
		}

		// This needs a Renderer on this object itself, or the call fails.
		this.GetComponent<Renderer> ().enabled = visible;

		var collider = this.GetComponent<BoxCollider2D> ();
		collider.enabled = visible;
	}

	/// <summary>
	/// Sets the fill level.
	/// </summary>
	/// <param name="level">Level.</param>
	public void SetFillLevel(int level)
	{
		// Only levels 0 to 3 map to sprites, such as "2_Pot"; any other level is logged and the
		// sprite is left unchanged.
		if (level < 0 || level > 3) {
			LogManager.sharedManager.Log (string.Format ("Invalid fill level {0} value passed", level));

			return;
		}

		var pot = this.GetComponent<tk2dSprite> ();
		pot.SetSprite (string.Format ("{0}_Pot", level));
	}
}
