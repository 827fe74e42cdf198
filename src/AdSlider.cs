/*
 * Slides a tappable ad icon in from the right edge of the main camera's view and back out, and
 * opens the ad's URL when the icon is clicked. loadAd must run first: it sets the sprite and
 * collider, stores the camera's right-edge point and the icon bounds that ShowSlider and
 * hideSlider use as tween targets, and parks the object just off-screen. Both tweens move the
 * whole object with ExpoOut easing, and isHidden stops a repeated call from restarting a slide in
 * the same direction.
 */
using Prime31;
using SmartLocalization;
using UnityEngine;
using System;

public class AdSlider : MonoBehaviour {
	public tk2dUIItem btn_icon;
	public GameObject s_icon;
	public GameObject o_particle;
	/// <summary>
	/// Starts true because loadAd parks the icon off-screen, so the first ShowSlider call goes
	/// through.
	/// </summary>
	bool isHidden = true;
	Bounds iconBounds;
	Vector3 cameraWorldPoint;
	AdData currentAdData;
	System.Action action;
	
	// Use this for initialization
	void Start () {		
	}

	public void loadAd(Texture2D texture, AdData adData, System.Action onImageClicked)
	{
		action += onImageClicked;
		BoxCollider boxCollider = s_icon.GetComponent<BoxCollider>();
		boxCollider.size = new Vector2 (texture.width, texture.height);
		SpriteRenderer bt_render = s_icon.GetComponent<SpriteRenderer>();
		// A pixels-per-unit of 1 makes the sprite one world unit per texture pixel, which matches
		// the collider size set in pixels above.
		bt_render.sprite = Sprite.Create(texture, new Rect(0,0,texture.width,texture.height), new Vector2(0.5f,0.5f), 1);
		currentAdData = adData;
		// Right edge of the view at mid-height; for example, an edge x of 10 and extents.x of 2
		// give a hidden x of 12 and a shown x of 8.
		cameraWorldPoint = Camera.main.ViewportToWorldPoint (new Vector3 (1,0.5f,0));
		iconBounds = bt_render.bounds;
		gameObject.transform.position = new Vector3(cameraWorldPoint.x + iconBounds.extents.x, Camera.main.ViewportToWorldPoint (new Vector3 (0, 0.5f, 0)).y, gameObject.transform.position.z);
		btn_icon.OnClick += onIconPressed;
	}

	void onIconPressed ()
	{
		Application.OpenURL (currentAdData.AdURL);

		// Slides the icon out over one second before the click callback runs.
		hideSlider (1);

		if (action != null) {
			action ();
		}
	}

	public void hideSlider (float duration)
	{
		if (!isHidden) {
			isHidden = true;
			Vector3 position = new Vector3 (cameraWorldPoint.x + iconBounds.extents.x, gameObject.transform.position.y, gameObject.transform.position.z);
			GoTweenConfig tweenConfig = new GoTweenConfig();
			tweenConfig.addTweenProperty(new PositionTweenProperty(position, false));
			tweenConfig.setEaseType(GoEaseType.ExpoOut);
			GoTween tween = new GoTween(transform, duration, tweenConfig, (AbstractGoTween t) => {
				// Rechecked at completion because ShowSlider may have run during the tween, and
				// the button must then stay active.
				if (isHidden) {
					btn_icon.gameObject.SetActive (false);
				}
			});
			Go.addTween(tween);
		}
	}

	public void ShowSlider (float duration)
	{
		if (isHidden) {
			isHidden = false;
			btn_icon.gameObject.SetActive (true);
			Vector3 position = new Vector3 (cameraWorldPoint.x - iconBounds.extents.x, transform.position.y, transform.position.z);
			GoTweenConfig tweenConfig = new GoTweenConfig ();
			tweenConfig.addTweenProperty (new PositionTweenProperty (position, false));
			tweenConfig.setEaseType (GoEaseType.ExpoOut);

			GoTween tween = new GoTween (transform, duration, tweenConfig, (t) => {
			});
			Go.addTween (tween);
		}
	}
}
