/*
 * Extension methods that build GoKit tweens for fading sprites and text and for moving a transform
 * along a spline. Each fade keeps the target's current red, green and blue and tweens only alpha.
 * Each method returns the tween to its caller.
 */
using UnityEngine;

namespace MelriRia
{
    public static class GoKitExtensions
    {
        public static GoTween Fade(this SpriteRenderer target, float duration, float alpha)
        {
            // Only this fade and FadeUUShader set SineIn; the tk2d and TextMeshPro fades keep the
            // config's default ease.
            var goTweenConfig = new GoTweenConfig().setEaseType(GoEaseType.SineIn)
                .addTweenProperty(new ColorTweenProperty("color",
                    new Color(target.color.r, target.color.g, target.color.b, alpha), false));
            return new GoTween(target, duration, goTweenConfig);
        }

        /// <summary>
        /// Tweens the material's "_Color" property, taking red, green and blue from the renderer's
        /// color rather than from the material.
        /// </summary>
        public static GoTween FadeUUShader(this SpriteRenderer target, float duration, float alpha)
        {
            var color = target.material.GetColor("_Color");
            var targetColor = new Color(target.color.r, target.color.g, target.color.b, alpha);
            var result = target.material.colorTo(duration, targetColor, "_Color");
            result.easeType = GoEaseType.SineIn;
            return result;
        }

        public static GoTween Fade(this tk2dSprite target, float duration, float alpha)
        {
            var goTweenConfig = new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color",
                new Color(target.color.r, target.color.g, target.color.b, alpha), false));
            return new GoTween(target, duration, goTweenConfig);
        }

		public static GoTween Fade(this TMPro.TextMeshPro target, float duration, float alpha)
		{
			var goTweenConfig = new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color",
				new Color(target.color.r, target.color.g, target.color.b, alpha), false));
			return new GoTween(target, duration, goTweenConfig);
		}

        public static GoTween FollowPath(this Transform target, float duration, GoSpline path)
        {
            // Moves the position along the spline with no look-at rotation.
            var goTweenConfig = new GoTweenConfig().addTweenProperty(
                new PositionPathTweenProperty(path, false, false, GoLookAtType.None, null));
            return new GoTween(target, duration, goTweenConfig);
        }
    }
}
