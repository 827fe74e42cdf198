/*
 * Animates a floating points label: over 0.8 seconds it rises by m_YOffset and grows to 1.5 scale
 * while a separate tween fades the text, and the object destroys itself when the movement tween
 * completes.
 */
using UnityEngine;

namespace MelriRia.Bonuses
{
public class CauldronFillingPointsScript : MonoBehaviour {

	public TMPro.TextMeshPro m_Points;
	public float m_YOffset;
	// Use this for initialization
	void Start () 
	{
		tweenToUp ();
	}

	void tweenToUp()
	{
		
		Vector3 targetPos = new Vector3 (this.transform.position.x, this.transform.position.y + m_YOffset, this.transform.position.z);
		PositionTweenProperty posProp = new PositionTweenProperty(targetPos);
		ScaleTweenProperty scProp = new ScaleTweenProperty(new Vector3(1.5f,1.5f,1));

		GoTween goTextColor = GoKitExtensions.Fade (m_Points, 1, 0);

		GoTweenConfig conf = new GoTweenConfig();
		conf.addTweenProperty(posProp);
		conf.addTweenProperty(scProp);

		GoTween parentTween = new GoTween(transform, 0.8f, conf);
		Go.addTween (parentTween);
		Go.addTween (goTextColor);


		parentTween.setOnCompleteHandler(delegate(AbstractGoTween tween2) {
			Destroy(this.gameObject);
		});

	}

}
}
