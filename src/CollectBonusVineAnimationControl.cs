using UnityEngine;

public class CollectBonusVineAnimationControl : MonoBehaviour {

	private readonly string FADE_OUT_PROPERTY = "_FadeOut";

	private Renderer thisRenderer;

	public float speedMult = 1.0f;
	public float animationTime = 6.0f;
			
	// Use this for initialization
	void Start () {
		thisRenderer = this.GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update () {
		// Triangle wave. With speed 1 and time 6, the value goes 6 at t=0, 0 at t=3 and back to 6
		// at t=6, repeating.
		thisRenderer.material.SetFloat(FADE_OUT_PROPERTY, Mathf.Abs((float)(Time.time * speedMult % animationTime) * 2.0f - animationTime));
	}
}
