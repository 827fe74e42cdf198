/*
 * Rocks a sprite's transform back and forth without end. Start builds a looping tween chain of
 * rotation pairs followed by a pause, and OnDestroy stops the chain along with any tweens still
 * aimed at the transform.
 */
using UnityEngine;

public class WiggleAnimation : MonoBehaviour {

	public Vector3 rotateAngle = new Vector3(0,0,0.7f);

	public float rotateDuration = 0.5f;

	public int numberOfWiggles = 1;

	public float delayBetweenWiggles;

	private SpriteRenderer spriteRenderer;
	
	private GoTweenChain tweenChain;
	
	// Use this for initialization
	void Start () {
		// Needs a SpriteRenderer on the same object, because the chain below uses its transform
		// whenever numberOfWiggles is above zero.
		spriteRenderer = GetComponent<SpriteRenderer>();
		rotateSprite();
	}
	private void rotateSprite()
	{

		tweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));

		tweenChain.autoRemoveOnComplete = true;

		for (int index = 0; index < numberOfWiggles; index++) 
		{
			tweenChain.append(spriteRenderer.transform.localRotationTo(rotateDuration ,rotateAngle));
			// Only z is kept, so with the defaults each pass turns to +0.7 and then to -0.7 on z,
			// and one loop lasts 1 second plus delayBetweenWiggles.
			Vector3 backandForthAngle = new Vector3(0,0, -rotateAngle.z);
			tweenChain.append(spriteRenderer.transform.localRotationTo(rotateDuration, backandForthAngle));

		}

		tweenChain.appendDelay (delayBetweenWiggles);

		tweenChain.play ();

	}

	void OnDestroy()
	{
		if(tweenChain != null)
		{
			tweenChain.destroy();
		}

		if(spriteRenderer != null)
		{
			Go.killAllTweensWithTarget(spriteRenderer.transform);
		}
	}


}
