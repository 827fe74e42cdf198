/*
 * Shows a mega-win popup. Construct stores the amount and resource tag, Show stores the close
 * callback, and Start wires the buttons, writes the amount, plays the start sound and schedules
 * three animations on timers. Tapping the screen before the collect button appears runs all three
 * at once. Each animation is guarded by a flag, so the later timed calls do nothing. Once the
 * collect button is active, a tap on it or on the screen stops and detaches the coin particles and
 * closes the Screen. The spin sound then restarts and the callback runs. Start reads _winAmount,
 * so Construct has to come first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

namespace MelriRia {

	public class PandaMegaWinScreen : MonoBehaviour, IBigWinScreen {

		public GameObject _megaWinTitle;
		public GameObject _winAmountCoin;
		public TMPro.TextMeshPro _winAmountText;
		public tk2dUIItem _collectButton;
		public tk2dUIItem _screenButton;
		public GameObject _innerCoinSprayParticles;
		public GameObject _outerCoinSprayParticles;
		public AfterEffectAnimation _sparkAnimation;
		public List<Transform> _sparkPlaceholders;

		GoTweenChain collectButtonTween;
		string _resourceRequestTag;
		float _winAmount;		// I expect this member have the amount of big win screen
		Screen screen;

		private event System.Action _onCompleteEvent;
		private void OnDestory()
		{
			_onCompleteEvent = null;
			screen = null;
		}

		public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag)
		{
			_resourceRequestTag = resourceRequestTag;
			_winAmount = winAmount;

		}

		public void Show(System.Action onClose)
		{
			_onCompleteEvent = onClose;
		}

		void Start()
		{
			screen = GetComponent<Screen>();

			_collectButton.OnClick += onCollectButtonPressed;
			_screenButton.OnClick += onCloseWinScreen;

			SetAmountText();

			_screenButton.gameObject.SetActive(true);									// Enable the screenButton
			_collectButton.gameObject.SetActive(false);								// Disable the collectButton
			_sparkAnimation.gameObject.SetActive(false);							// Disable the sparkAnimation object
		
			// Sparks start at 1.5s; the title pulse and the collect button both appear at 3s
			// unless a screen tap triggers them sooner.
			Invoke("RunMegaWinTitleScaleAnimation", 3f);
			Invoke("RunSparksAnimation", 1.5f);
			Invoke("RunCollectButtonScaleAnimation", 3f);

			SoundManager.sharedManager().stopSpinSound();

			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound(@"gody_mega_win_start", _resourceRequestTag));
		}

		/// <summary>
		/// Places the coin left of the amount text: half the first line's length plus a 35 gap,
		/// e.g. a 200-wide line gives x = -135.
		/// </summary>
		private void SetAmountText()
		{
			_winAmountText.text = Tools.getNumericFormatString(_winAmount);
			TMPro.TMP_TextInfo textInformation = _winAmountText.GetTextInfo(_winAmountText.text);
			float textWidth = textInformation.lineInfo[0].lineLength/2;

			Vector3 localPosition = _winAmountCoin.transform.localPosition;
			localPosition.x = -textWidth - 35f;
			_winAmountCoin.transform.localPosition = localPosition;
		}

		void Update()
		{
		}

		void onCollectButtonPressed()
		{
			// The field holds the endlessly looping title pulse, so destroying it stops that loop;
			// the button's pop-in tween is a separate local variable with the same name.
			collectButtonTween.destroy();

			_innerCoinSprayParticles.GetComponent<ParticleSystem>().Stop();
			_innerCoinSprayParticles.transform.parent = null;
			_outerCoinSprayParticles.GetComponent<ParticleSystem>().Stop();
			_outerCoinSprayParticles.transform.parent = null;

			_collectButton.OnClick-= onCollectButtonPressed;
			screen.Close(onCloseScreenFinish);
		}

		public bool runSparksAnimationAlreadyMade = false;
		/// <summary>
		/// The flag makes repeat calls from the timer and from a screen tap do nothing after the
		/// first.
		/// </summary>
		void RunSparksAnimation()
		{
			if(runSparksAnimationAlreadyMade)
			{
				return;
			}
			runSparksAnimationAlreadyMade = true;
			_sparkAnimation.gameObject.SetActive(true);										// Enable the sparkAnimation.
			StartCoroutine(SparksCoroutine());
		}

		/// <summary>
		/// Moves the spark to a random placeholder every 1 to 2 seconds with no exit condition; the
		/// int Random.Range excludes Count, so the index stays in range.
		/// </summary>
		IEnumerator SparksCoroutine()
		{
			while(true)
			{
				int placeHolderIndex = UnityEngine.Random.Range(0, _sparkPlaceholders.Count);
				_sparkAnimation.gameObject.transform.position = _sparkPlaceholders[placeHolderIndex].position;
				_sparkAnimation.GoToAndPlay(0);
				yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
			}
		}

		public bool winScaleAnimationAlreadyMade = false;
		void RunMegaWinTitleScaleAnimation()
		{
			if(winScaleAnimationAlreadyMade)
			{
				return;
			}
			winScaleAnimationAlreadyMade = true;

			Vector3 megaWinInitScale = _megaWinTitle.transform.localScale;

			// setIterations(-1) repeats the chain with no end: 1s up to 1.1 scale and 1s back to
			// the starting scale.
			collectButtonTween = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));

			var onScale = _megaWinTitle.transform.scaleTo(1f, new Vector3(1.1f, 1.1f, 1f));
			onScale.easeType = GoEaseType.SineInOut;
			collectButtonTween.append(onScale);

			var offScale = _megaWinTitle.transform.scaleTo(1f, megaWinInitScale);
			offScale.easeType = GoEaseType.SineInOut;
			collectButtonTween.append(offScale);

			collectButtonTween.play();
		}

		public bool buttonScaleAlreadyMade = false;
		void RunCollectButtonScaleAnimation()
		{
			if(buttonScaleAlreadyMade)
			{
				return;
			}
			buttonScaleAlreadyMade = true;

			_collectButton.gameObject.SetActive(true);						// Enable the collectButton
			// Pops in from zero scale: to 1.1 in 0.1s, down to 0.9 in 0.15s, then 1 in 0.15s,
			// about 0.4s in all.
			_collectButton.transform.localScale = new Vector3(0f, 0f, 1f);

			GoTweenChain collectButtonTween = new GoTweenChain();

			collectButtonTween.append(_collectButton.transform.scaleTo(.1f, new Vector3(1.1f, 1.1f, 1f)));
			collectButtonTween.append(_collectButton.transform.scaleTo(0.15f, new Vector3(.9f, .9f, 1f)));
			collectButtonTween.append(_collectButton.transform.scaleTo(0.15f, new Vector3(1f, 1f, 1f)));

			collectButtonTween.play();

		}

		void onCloseWinScreen()
		{
			// Once the collect button is showing, a screen tap collects; before that it only
			// fast-forwards the delayed animations.
			if(_collectButton.isActiveAndEnabled)
			{
				onCollectButtonPressed();
				return;
			}

			RunCollectButtonScaleAnimation();
			RunMegaWinTitleScaleAnimation();
			RunSparksAnimation();

		}

		void onCloseScreenFinish()
		{
			SoundManager.sharedManager().playSpinSound();

			// The callback is null unless Show was called, so it is checked before use.
			if (_onCompleteEvent != null)
			_onCompleteEvent();
		}
	}

}
