/*
 * Scrolls a material's _ScrollX value each frame in a repeating sawtooth driven by time.
 */
using UnityEngine;

public class TreeIllusionBgAnimationControl : MonoBehaviour 
{
	private const string MaterialScrollXKey = "_ScrollX";
	private const string MaterialScrollYKey = "_ScrollY";
	private const string MaterialScrollZoomKey = "_ScrollZoom";

	public float speedMult = 1f;
	public float animationTime = 6f;

	private Renderer _renderer;

	void Start () 
	{
		_renderer = GetComponent<Renderer>();
	}

	void Update () 
	{
		// Sets 4 minus (time × speedMult) modulo animationTime. With the defaults at time 7, 7 % 6
		// = 1 gives 3, so the value falls from 4 toward -2 and then wraps.
		_renderer.material.SetFloat(MaterialScrollXKey, 0 - (Time.time * speedMult) % animationTime + 4f);
	}
}
