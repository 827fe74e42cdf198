/*
 * Drives a looping shine on the renderer's material: VectorProp pushes each value into the
 * _FXLayer1 texture offset, and animateShine waits five seconds, runs a 3-second linear tween
 * toward _source, then resets to _target and calls itself again.
 */
using UnityEngine;

public partial class FrameShineAnimation : MonoBehaviour 
{
	private readonly string FX_LAYER1_PROPERTY_NAME = "_FXLayer1";

	private float _delay = 5.0f;
	private Renderer thisRenderer;
	private Vector2 _VectorProp;

	private Vector2 _source = new Vector2(-1.0f, -1.0f);
	private Vector2 _target = new Vector2(0.0f, 0.0f);
	
	void Start () {
		thisRenderer = GetComponent<Renderer>();
		// The setter writes to thisRenderer, so this must come after the renderer is fetched.
		VectorProp = _target;
		animateShine();
	}
	
	public Vector2 VectorProp{
		get{
			return _VectorProp;
		}
		set{
			_VectorProp = value;
			thisRenderer.material.SetTextureOffset(FX_LAYER1_PROPERTY_NAME,VectorProp);
		}
	}
	
	void FixedUpdate(){
		
	}
	
	void animateShine(){
		GoTweenConfig tweenConfig = new GoTweenConfig()
			.setDelay(_delay)
			.setEaseType(GoEaseType.Linear)
			.addTweenProperty(new Vector2TweenProperty(_vector2TweenTarget, _source, false));
		
		GoTween tween = new GoTween(this, 3.0f, tweenConfig, t =>
		                            {
			VectorProp = _target;
			animateShine();
		});
	
		Go.addTween(tween);
	}
}
