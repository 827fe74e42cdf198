/*
 * Pulses a sprite's opacity without end: a looping tween chain fades it to transparent over one
 * second, then back to its starting color over the next, and the chain is destroyed with the
 * component.
 */
using UnityEngine;

namespace MelriRia
{
	public class PandaUsaLobbyMoreGamesAnimation: MonoBehaviour
	{
		//
		// Fields
		//
		public tk2dSprite _buttonSprite;

		private GoTweenChain _buttonFadeTween;

		//
		// Methods
		//
		private void Start()
		{
			// The starting color is captured once, so the fade-out keeps the sprite's own RGB and
			// the fade-back restores the exact original alpha.
			UnityEngine.Color color = this._buttonSprite.color;
			// An iteration count of -1 makes the chain repeat indefinitely, giving a two-second
			// cycle.
			this._buttonFadeTween = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
			this._buttonFadeTween.append(this.GetButtonFadeTween(new UnityEngine.Color(color.r, color.g, color.b, 0f), 1f));
			this._buttonFadeTween.append(this.GetButtonFadeTween(color, 1f));
			this._buttonFadeTween.play();
		}

		private GoTween GetButtonFadeTween(UnityEngine.Color toColor, float fadeTime)
		{
			ColorTweenProperty tweenProperty = new ColorTweenProperty("color", toColor, false);
			GoTweenConfig goTweenConfig = new GoTweenConfig();
			goTweenConfig.addTweenProperty(tweenProperty);
			return new GoTween(this._buttonSprite, fadeTime, goTweenConfig, delegate(AbstractGoTween t)
			{
			});
		}

		private void Update()
		{
		}

		private void OnDestroy()
		{
			if (this._buttonFadeTween != null)
			{
				this._buttonFadeTween.destroy();
			}
		}
	}
}
