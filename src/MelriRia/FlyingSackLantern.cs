/*
 * Controls one tappable floating lantern. setPath places it at a start point, and startMovement
 * tweens it to the end point; when that arrives, it reports onOutOfScreen and destroys itself. A
 * tap forwards this instance to onPressed. startEndAnimation and startFadeAnimation stop the
 * flame, cancel the flight and play an exit: a shrink with a rising score and coins, or a
 * two-stage fade with a shrinking score. Awake picks a random size and scales the particle effects
 * to match. OnDestroy kills tweens aimed at this component and its transform and clears both
 * callbacks.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	public class FlyingSackLantern : MonoBehaviour
	{
		/// <summary>
		/// The fade tweens in startFadeAnimation drive this property by name; setting it also
		/// forces the sprite's RGB to white.
		/// </summary>
		public float opacity
		{
			get
			{
				return lanternRenderer.color.a;
			}
			set
			{
				lanternRenderer.color = new Color (1, 1, 1, value);
			}
		}
		public ParticleSystem exitParticle;
		public ParticleSystem fire;
		
		public GameObject lantern;
		public tk2dUIItem button;

		private ITextComponent scoreText;
		
		private Vector3 pathStart;
		
		private Vector3 pathEnd;
		
		public Action<FlyingSackLantern> onOutOfScreen;
		
		private SpriteRenderer lanternRenderer;
		
		private void OnDestroy()
		{
			Go.killAllTweensWithTarget (this.transform);
			Go.killAllTweensWithTarget (this);
			onOutOfScreen = null;
			onPressed = null;
		}
		
		public void Awake()
		{
			lanternRenderer = lantern.GetComponent<SpriteRenderer>();
			scoreText = (ITextComponent) scoreObject.GetComponent (typeof(ITextComponent));
			scoreObject.SetActive (false);
			button.OnClick += this.OnPressed;
			// A random factor such as 0.8 makes the lantern 80% size and multiplies both particle
			// startSize values by 0.8, so the effects match the sprite.
			float value = UnityEngine.Random.Range (0.5f, 1.25f);
			lantern.transform.localScale = new Vector3 (value, value, 1f);
			exitParticle.startSize = exitParticle.startSize * value;
			fire.startSize = fire.startSize * value;

		}
		public Action<FlyingSackLantern> onPressed;
		
		public GameObject scoreObject;
		
		private void OnPressed()
		{
			// Passes this instance so the handler can tell which lantern was tapped.
			this.onPressed (this);
		}
		
		/// <summary>
		/// Only x and y come from the arguments; both points keep the lantern's current local z, so
		/// depth is unchanged. Call this before startMovement, which tweens toward pathEnd.
		/// </summary>
		public void setPath(Vector3 startPosition, Vector3 endPosition)
		{
			this.pathStart = new Vector3(startPosition.x, startPosition.y, lantern.transform.localPosition.z);
			this.pathEnd = new Vector3(endPosition.x, endPosition.y, lantern.transform.localPosition.z);
			lantern.transform.localPosition = this.pathStart;
		}
		
		/// <summary>
		/// SineIn easing starts slowly and speeds up. On arrival the owner is told through
		/// onOutOfScreen before the whole GameObject is destroyed immediately.
		/// </summary>
		public void startMovement(float duration)
		{
			GoTweenConfig goTweenConfig = new GoTweenConfig();
			goTweenConfig.addTweenProperty(new PositionTweenProperty(this.pathEnd ,false ,true));
			goTweenConfig.setEaseType (GoEaseType.SineIn);
			GoTween tween = new GoTween(lantern.transform, duration, goTweenConfig, delegate(AbstractGoTween x)
			                            {
				this.onOutOfScreen (this);
				UnityEngine.Object.DestroyImmediate (gameObject);
			});
			Go.addTween(tween);
		}
		
		/// <summary>
		/// Shrinks the lantern to zero with BackIn easing over half the duration plus 5–10% more
		/// (duration 2 gives 1.1–1.2s). When the shrink ends, it fires 7 coins at
		/// balanceDestination and reports onOutOfScreen. Meanwhile the score rises 75 units over
		/// the full duration and the exit particle plays.
		/// </summary>
		public void startEndAnimation(float duration, Vector3 balanceDestination, GameObject coinPrefab, long score)
		{
			this.fire.Stop ();
			Go.killAllTweensWithTarget (this.lantern.transform);
			GoTween currentTween = this.lantern.transform.scaleTo (duration / 2f + duration * UnityEngine.Random.Range (0.05f, 0.1f), 0f, false);
			currentTween.easeType = GoEaseType.BackIn;
			currentTween.setOnCompleteHandler (delegate(AbstractGoTween tween)
			                                  {
				int numberOfCoins = 10;
				// The target keeps the lantern's z, so the coins travel in the lantern's plane.
				this.StartCoroutine (this.shootingRoutine (this.lantern.transform.position, new Vector3 (balanceDestination.x, balanceDestination.y, this.lantern.transform.position.z), 0.5f, 0.1f, 7, coinPrefab));
				this.onOutOfScreen.Invoke (this);
			});
			this.scoreText.text = string.Format("FAO{0}", Tools.getNumericFormatString(score));
			this.scoreObject.transform.position = this.lantern.transform.position;
			this.scoreObject.SetActive (true);
			GoTween tween2 = this.scoreObject.transform.localPositionTo (duration, this.scoreObject.transform.localPosition + new Vector3(0f, 75, 0f), false);
			this.exitParticle.Play ();
		}
		
		/// <summary>
		/// Opacity falls to 0.4 over 0.5s, holds for 1s, then falls to 0 over 2s, for 3.5s in all.
		/// When the last step begins, the score also shrinks to zero over 2s, so both vanish
		/// together.
		/// </summary>
		public void startFadeAnimation(long score)
		{
			this.fire.Stop ();
			Go.killAllTweensWithTarget (this.lantern.transform);
			this.scoreText.text = string.Format("QUC{0}", Tools.getNumericFormatString(score));
			// x and y follow the lantern, but the score keeps its own z.
			this.scoreObject.transform.position = new Vector3 (this.lantern.transform.position.x, this.lantern.transform.position.y, this.scoreObject.transform.position.z);
			this.scoreObject.SetActive (true);
			GoTweenConfig goTweenConfig = new GoTweenConfig();
			goTweenConfig.addTweenProperty(new FloatTweenProperty("opacity", 0.4f, false));
			GoTween tween = new GoTween(this, .5f, goTweenConfig, delegate(AbstractGoTween t)
			                            {
			});
			GoTweenChain goTweenChain = new GoTweenChain();
			goTweenChain.append(tween);
			goTweenChain.appendDelay(1f);
			GoTweenConfig goTweenConfig2 = new GoTweenConfig();
			goTweenConfig2.addTweenProperty(new FloatTweenProperty("opacity", 0f, false));
			GoTween tween2 = new GoTween(this, 2f, goTweenConfig2, delegate(AbstractGoTween t)
			                             {
			});
			goTweenChain.append(tween2);
			tween2.setOnBeginHandler (delegate(AbstractGoTween t)
			                          {
				Go.addTween(this.scoreObject.transform.scaleTo(2f, new Vector3(0f, 0f, 1f)));
			});
			goTweenChain.play();
		}
		
		/// <summary>
		/// Spawns one coin every delayPerCoin seconds, set 0.001 closer on negative z. Each coin
		/// flies to "to" in durationPerCoin, plays a splash on arrival and is destroyed. With 7
		/// coins 0.1s apart and 0.5s each, the last lands about 1.1s after the start.
		/// </summary>
		private IEnumerator shootingRoutine(Vector3 from, Vector3 to, float durationPerCoin, float delayPerCoin, int numberOfCoins, GameObject coinPrefab)
		{
			for (int i = 0; i < numberOfCoins; i++)
			{
				GameObject targetObject = GameObject.Instantiate<GameObject>(coinPrefab);
				targetObject.transform.position = from + new Vector3(0f, 0f, -0.001f);
				GoTween tw = targetObject.transform.positionTo(durationPerCoin, to, false);
				tw.setOnCompleteHandler(delegate(AbstractGoTween a)
				                        {
					SoundManager.sharedManager().playEffect("CoinSplash");
					// The tween's target is the coin's transform, which is used here to find and
					// destroy the coin that arrived.
					Transform transform = (Transform)((GoTween)a).target;
					GameObject gameObject = transform.gameObject;
					GameObject.DestroyImmediate (gameObject);
				});
				Go.addTween(tw);
				yield return new WaitForSeconds(delayPerCoin);
			}
			yield break;
		}
	}
}
