/*
 * Plays a burst of star sprites that fly along a curved path from a start point to a target
 * transform, then destroys them and calls back. The constructor loads the star prefab. Each
 * ShowExperienceGainAnimation call rebuilds the spline from the target's current position and
 * schedules every star's fade, shrink, spin and movement in one tween flow. The flow's completion
 * handler does the cleanup.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class StarsExperienceGainAnimation : IExperienceGainAnimation
	{
		GameObject starPrefab;
		GoSpline spline;
		string resourceRequestTag;

		Vector3 startPosition;
		Transform targetPosition;

		public StarsExperienceGainAnimation(Vector3 startPosition, Transform endPositionTransform, string resourceRequestTag)
		{
			this.targetPosition = endPositionTransform;
			this.startPosition = startPosition;
			this.starPrefab = ResourceManager.sharedManager.LoadPrefab("Animations/ExperienceGainAnimation/Prefab/CentralStar_2", resourceRequestTag);
		}

		void makeSpline()
		{
			List<Vector3> splinePath = new List<Vector3>();
			splinePath.Add(startPosition);
			// The middle point is the start-target midpoint offset by (150, 200, 0), which bends
			// the path. For example, start (0,0,0) and target (100,0,0) give a middle point of
			// (200,200,0).
			Vector3 controlPoint = (startPosition + (targetPosition.position - startPosition)/2);
			splinePath.Add(controlPoint + new Vector3(150, 200, 0));
			splinePath.Add(targetPosition.position);
			spline = new GoSpline(splinePath);
			spline.buildPath();
		}

		public void ShowExperienceGainAnimation(float percent, System.Action onEnd)
		{
			makeSpline();

			var starObjects = new List<ExperienceGainStar>();

			GoTweenFlow sequence = new GoTweenFlow();
			
			float Delay = 0.2f;

			// Percent is scaled by 100 and clamped to 1–4 stars. 0.005 gives 0 and becomes 1 star,
			// 0.025 gives 2, and anything from 0.04 up gives 4.
			int starsCount = (int)(percent * 100f);
			starsCount = Mathf.Clamp(starsCount, 1, 4);
			for(int i = 0; i != starsCount; i++)
			{
				var starObject = UnityEngine.Object.Instantiate(starPrefab);
				
				ExperienceGainStar star = starObject.GetComponent<ExperienceGainStar>();
				var col = star.starSprite.color;
				star.starSprite.color = new Color(col.r, col.g, col.b, 0.0f);
				var fadeIn = GoKitExtensions.Fade(star.starSprite, 0.2f, 1.0f);
				star.starSprite.transform.localScale = Vector3.one;
				var scaleTween1 = Go.to(star.starSprite.transform, 1.6f, new GoTweenConfig().scale(new Vector3(0.2f, 0.2f, 0.2f)));
				
				var scaleTween2 = GoKitExtensions.Fade(star.starSprite, 0.2f, 0.0f);
				var rotationTween = Go.to(star.starSprite.transform, 1.6f, new GoTweenConfig().localEulerAngles(new Vector3(0,0,560)));
				
				var moveTween = GoKitExtensions.FollowPath(starObject.transform, 1.8f, spline);
				
				// Stars start 0.2 s apart. Each fades in over 0.2 s, shrinks and spins over 1.6 s,
				// fades out from 1.6 s to 1.8 s, and follows the path for 1.8 s. With 4 stars the
				// flow lasts 0.6 + 1.8 = 2.4 s.
				sequence.insert(Delay*i, rotationTween);
				sequence.insert(Delay*i, moveTween);
				sequence.insert(Delay*i, fadeIn);
				sequence.insert(Delay*i, scaleTween1);
				sequence.insert(Delay*i + 1.6f, scaleTween2);
				
				starObjects.Add(star);
			}

			sequence.setOnCompleteHandler( (tween) => 
				{
					foreach(var star in starObjects)
					{
						// Particle systems are detached and stopped before the star is destroyed,
						// so particles already emitted stay on screen; an auto-destruct component
						// is attached to each one.
						star.particleSystem.transform.parent = null;
						star.particleSystem.Stop();
						star.particleSystem.gameObject.AddComponent<CFX_AutoDestructShuriken>();
						UnityEngine.Object.Destroy(star.gameObject);
					}
					starObjects.Clear();

                    if (onEnd != null)
                        onEnd();
				} );

			sequence.play();
		}
	}
}
