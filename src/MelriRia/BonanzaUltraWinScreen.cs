/*
 * Plays an animated big-win screen from the win amount, win type and resource tag that Construct
 * stores; Start must run after Construct because it loads the drum-beat sound with that tag. Show
 * starts three coroutines: a title slide followed by an amount slide and a count-up, a coin pile
 * that rises in steps, and an endless firework loop. The countFinished flag, set only when the
 * count ends, decides what the close button does. Before that, a press completes any running
 * tweens. After that, a press starts the exit chain onClose → onFadeOutComplete → Screen.Close →
 * onCloseComplete, which ends by calling the callback given to Show.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using TMPro;
using System.Collections.Generic;
using SeventyOneSquared;
namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class BonanzaUltraWinScreen : MonoBehaviour, IBigWinScreen
	{
		/// <summary>
		/// Subscribed in Start and unsubscribed once the exit starts, so presses after that do
		/// nothing.
		/// </summary>
		public tk2dUIItem m_CloseButton;
		public GameObject m_Title;
		public GameObject m_Amount;
		/// <summary>
		/// This layer is what the amount tweens move (down 500 units to enter, up 500 to leave),
		/// while m_Amount supplies the TextMeshPro that shows the count.
		/// </summary>
		public GameObject m_AmountLayer;

		public GameObject coinPile;
		public PDUnity powerUpEffect;
		public GameObject fireWorkGameObject;
		public PDUnity coinFountatinRightEffect;
		public PDUnity coinFountatinLeftEffect;
		
		public PDUnity diamondFountatinRightEffect;
		public PDUnity diamondFountatinLeftEffect;

		public AudioClip entrance;
		public AudioClip coinRise;
		public AudioClip woosh;
		public AudioClip ding;

		private AudioSource drumBeatSource;
		private Screen screen;
		/// <summary>
		/// Set only by the count tween's completion handler; onClose reads it to choose between
		/// skipping ahead and exiting.
		/// </summary>
		private bool countFinished;
		/// <summary>
		/// Kept so onFadeOutComplete can stop the endless firework loop.
		/// </summary>
		private Coroutine fireWorksRoutine;
		
		private float displayedWin;
		
		private Action onScreenCloseAction;
		private GoTween titleTween;
		private GoTween amountTween;
		private GoTween extraTween;
		private GoTween countTween;
		private GoTween coinPileTween;
		
		private TextMeshPro amountText;
		private string resourceRequestTag;
		private BIG_WIN_TYPE bigWinType;
		private float winAmount;
		/// <summary>
		/// Base duration in seconds: entry slides use it as is, the count uses four times it (8s at
		/// the default 2), exit slides use 1.5 times it and the final coin drop 2.5 times it.
		/// </summary>
		public float animationSpeed = 2f;
		
		/// <summary>
		/// The count tween drives this property by name, so every step rewrites the text and the
		/// number visibly rolls up; amountText must already be set by Start.
		/// </summary>
		public float displayedWinProp
		{
			get
			{
				return this.displayedWin;
			}
			set
			{
				this.displayedWin = value;
				this.amountText.text = Tools.getNumericFormatString(this.displayedWin);
			}
		}
		
		/// <summary>
		/// winAmount becomes the count target; resourceRequestTag is read in Start, so this must
		/// come first.
		/// </summary>
		public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag)
		{
			this.resourceRequestTag = resourceRequestTag;
			this.bigWinType = bigWinType;
			this.winAmount = winAmount;
		}
		
		private void Start()
		{
			// Start also resets the text to "0" so the count-up begins from zero, and it replaces
			// the spin sound with the entrance effect and a non-looping drum beat.
			this.screen = base.GetComponent<Screen>();
			m_CloseButton.OnClick += onClose;
			
			this.amountText = this.m_Amount.GetComponent<TextMeshPro>();
			this.amountText.text = "0";
			
			SoundManager.sharedManager().stopSpinSound();
			SoundManager.sharedManager().playEffect(entrance);
			
			this.drumBeatSource = SoundManager.sharedManager().playEffectFromClip(ResourceManager.sharedManager.LoadSound("BonazaUltraScreen/EndDrumBeat", this.resourceRequestTag));
			this.drumBeatSource.loop = false;
		}
		
		/// <summary>
		/// After 0.2s the title slides down 500 units. When it lands, the amount layer slides down
		/// and a linear count runs from the current displayed value (0 after Start) to winAmount. A
		/// woosh plays at each slide.
		/// </summary>
		IEnumerator startTweeningRoutine()
		{
			yield return (new WaitForSeconds(0.2f));
			this.titleTween = m_Title.transform.localPositionTo(animationSpeed, new Vector3(m_Title.transform.localPosition.x, m_Title.transform.localPosition.y-500, m_Title.transform.localPosition.z));
			this.titleTween.easeType = GoEaseType.ElasticInOut;
			// READ THIS: The below line is applying the CallBack to the title transition.  Use the same syntax as show below when applying callbacks to any UnityEngine.Component/GameObject Transform transition.			
			this.titleTween.setOnCompleteHandler((tween) =>
				{
					this.amountTween = m_AmountLayer.transform.localPositionTo(animationSpeed, new Vector3(m_AmountLayer.transform.localPosition.x, m_AmountLayer.transform.localPosition.y-500, m_AmountLayer.transform.localPosition.z));
					this.amountTween.easeType = GoEaseType.ElasticInOut;
					float targetAmount = this.winAmount;
					GoTweenConfig countConfig = new GoTweenConfig();
					countConfig.setEaseType(GoEaseType.Linear);
					countConfig.addTweenProperty(new FloatTweenProperty("displayedWinProp", targetAmount, false));
					this.countTween = new GoTween(this, animationSpeed * 4f, countConfig, delegate(AbstractGoTween tween2)
					{
					});
					// The only place countFinished becomes true, which unlocks the exit path in
					// onClose.
					this.countTween.setOnCompleteHandler(tween3 => {
						this.countFinished = true;
					});
					Go.addTween(this.countTween);
					SoundManager.sharedManager().playEffect(woosh);
				});
			
			SoundManager.sharedManager().playEffect(woosh);
		}
		
		/// <summary>
		/// Raises the pile 40 units each second, five times, so 200 units in all; each step
		/// overwrites coinPileTween, so onClose can only complete the latest step.
		/// </summary>
		IEnumerator moveCoinPile()
		{
			for(int i = 0; i < 5; i++)
			{
				yield return (new WaitForSeconds(1f));
				this.coinPileTween = coinPile.transform.localPositionTo(animationSpeed, new Vector3(coinPile.transform.localPosition.x, coinPile.transform.localPosition.y + 40, coinPile.transform.localPosition.z));
				this.coinPileTween.easeType = GoEaseType.ElasticInOut;
				Go.addTween(this.coinPileTween);
				SoundManager.sharedManager().playEffect(coinRise);
			}
		}
		
		/// <summary>
		/// Runs until stopped through fireWorksRoutine. Every 1.5s it clones the firework template
		/// under the same parent at a random local x in [-300, 300] and y in [100, 200], plays it,
		/// and destroys the clone 4s later.
		/// </summary>
		IEnumerator ShootFireWorks()
		{
			while (true)
			{
				yield return (new WaitForSeconds(1.5f));
				float num = UnityEngine.Random.Range(-300f, 300f);
				float num2 = UnityEngine.Random.Range(100f, 200f);
				GameObject gameObject = UnityEngine.Object.Instantiate(this.fireWorkGameObject, new Vector3(num, num2, this.fireWorkGameObject.transform.localPosition.z), Quaternion.identity);
				gameObject.transform.parent = this.fireWorkGameObject.transform.parent;
				// Assigning parent keeps the world position, so the intended local coordinates are
				// applied again afterwards.
				gameObject.transform.localPosition = new Vector3(num, num2, this.fireWorkGameObject.transform.localPosition.z);
				gameObject.GetComponent<PDUnity>().Play();
				UnityEngine.Object.Destroy(gameObject, 4f);
			}
		}
		
		public void Show(Action onScreenClose)
		{
			this.onScreenCloseAction = onScreenClose;
			float currentAmount = this.winAmount;
			// The three coroutines run concurrently; only the firework one is kept, because it
			// never ends on its own.
			StartCoroutine(this.startTweeningRoutine());
			StartCoroutine(this.moveCoinPile());
			this.fireWorksRoutine = StartCoroutine(this.ShootFireWorks());
		}
		
		/// <summary>
		/// Every press stops the drum beat. Before the count finishes, a press completes whichever
		/// tweens are running instead of closing. Once countFinished is set, a press slides the
		/// title and then the amount layer up 500 units and chains into onFadeOutComplete.
		/// </summary>
		private void onClose()
		{
			if (this.drumBeatSource != null)
			{
				this.drumBeatSource.Stop();
			}
			if (this.countFinished)
			{
				// Removing the handler first keeps a second press from starting another exit
				// sequence.
				m_CloseButton.OnClick -= onClose;
				SoundManager.sharedManager().playSpinSound();
				this.titleTween = this.m_Title.transform.localPositionTo(animationSpeed * 1.5f, new Vector3(m_Title.transform.localPosition.x, m_Title.transform.localPosition.y+500, m_Title.transform.localPosition.z));
				this.titleTween.easeType = GoEaseType.ElasticInOut;
				this.titleTween.setOnCompleteHandler((AbstractGoTween tween) =>
				{
					this.amountTween = this.m_AmountLayer.transform.localPositionTo(animationSpeed * 1.5f, new Vector3(m_AmountLayer.transform.localPosition.x, m_AmountLayer.transform.localPosition.y + 500, m_AmountLayer.transform.localPosition.z));
					this.amountTween.easeType = GoEaseType.ElasticInOut;
					this.amountTween.setOnCompleteHandler(this.onFadeOutComplete);
					SoundManager.sharedManager().playEffect(woosh);
				});	
				SoundManager.sharedManager().playEffect(woosh);
			}
			else
			{
				if (this.titleTween != null && this.titleTween.state == GoTweenState.Running)
				{
					this.titleTween.complete();
				}
				if (this.amountTween != null && this.amountTween.state == GoTweenState.Running)
				{
					this.amountTween.complete();
				}
				if (this.extraTween != null && this.extraTween.state == GoTweenState.Running)
				{
					this.extraTween.complete();
				}
				if (this.countTween != null && this.countTween.state == GoTweenState.Running)
				{
					this.countTween.complete();
				}
				if (this.coinPileTween != null && this.coinPileTween.state == GoTweenState.Running)
				{
					this.coinPileTween.complete();
				}
			}
		}
		
		private void Update()
		{
		}
		
		/// <summary>
		/// Runs when the amount layer has left. It stops the fireworks and all five particle
		/// effects, drops the coin pile 300 units over animationSpeed*2.5 seconds, and closes the
		/// Screen when the pile lands.
		/// </summary>
		private void onFadeOutComplete(AbstractGoTween tween2)
		{
			SoundManager.sharedManager().playEffect(ding);
			if (this.fireWorksRoutine != null)
			{
				this.StopCoroutine(this.fireWorksRoutine);
			}
			powerUpEffect.Stop();
			coinFountatinLeftEffect.Stop();
			coinFountatinRightEffect.Stop();
			diamondFountatinLeftEffect.Stop();
			diamondFountatinRightEffect.Stop();
			this.coinPileTween = coinPile.transform.localPositionTo(animationSpeed * 2.5f, new Vector3(coinPile.transform.localPosition.x, coinPile.transform.localPosition.y - 300, coinPile.transform.localPosition.z));
			this.coinPileTween.setOnCompleteHandler(tween3 =>{
				screen.Close(this.onCloseComplete);
			});
		}
		
		private void onCloseClassicComplete (AbstractGoTween tween3)
		{
			this.screen.Close(this.onCloseComplete);
		}
		
		/// <summary>
		/// Destroys the four fountain PDUnity components (not their GameObjects), then notifies the
		/// caller passed to Show.
		/// </summary>
		private void onCloseComplete()
		{
			if (coinFountatinRightEffect != null)
			{
				UnityEngine.Object.Destroy(coinFountatinRightEffect);
			}
			if (coinFountatinLeftEffect != null)
			{
				UnityEngine.Object.Destroy(coinFountatinLeftEffect);
			}
			if (diamondFountatinRightEffect != null)
			{
				UnityEngine.Object.Destroy(diamondFountatinRightEffect);
			}
			if (diamondFountatinLeftEffect != null)
			{
				UnityEngine.Object.Destroy(diamondFountatinLeftEffect);
			}
			this.onScreenCloseAction();
		}
		
	}
}
