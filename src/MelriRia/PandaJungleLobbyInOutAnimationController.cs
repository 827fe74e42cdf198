/*
 * Plays the lobby's enter and exit sequences. Init must supply the machine buttons first, since
 * both sequences and SetInitialSceneState loop over that list. Entering hides every button and
 * decoration, then a coroutine grows the background into place over one second and pops the
 * buttons out. After 0.2 seconds it fades the signs, animals, vines and fortune cookie in from
 * clear over 0.5 seconds, and calls the callback 0.5 seconds later. Exiting fades the same objects
 * to clear and pops the buttons in, and after 0.5 seconds turns the menu off before the callback.
 * Colour fades go through Go tweens built by one helper per component type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace MelriRia
{
	public partial class PandaJungleLobbyInOutAnimationController : MonoBehaviour, ILobbyInOutAnimationController
	{
		public GameObject _backgroundObj;
		public SpriteRenderer _backgroundTopImageObj;
		public SpriteRenderer _backgroundBottomImageObj;
		public AfterEffectAnimation _moreGamesObj;
		public AfterEffectAnimation _pandaObj;
		public SpriteRenderer _leftVinesObj;
		public SpriteRenderer _rightVinesObj;
		public AfterEffectAnimation _parrot1Obj;
		public AfterEffectAnimation _parrot2Obj;
		public AfterEffectAnimation _crocodileObj;
		public AfterEffectAnimation _butterflyObj;
		public tk2dSprite _frogObj;
		public tk2dSprite _comingSoonSign;
		public TextMeshPro _comingSoonSignText;
		public tk2dSprite _prevChapterSign;
		public TextMeshPro _prevChapterSignText;
		public tk2dSprite _nextChapterSign;
		public TextMeshPro _nextChapterSignText;		
		public GameObject _menu;

		public SpriteRenderer _fortuneCookieObj;
		public ParticleSystem _fortuneCookieParticles;

		/// <summary>
		/// Set only by Init and null until then; starting either sequence before Init throws when
		/// the list is iterated.
		/// </summary>
		private List<PandaSlotsLobbyMachineButton> _machineButtons;

		// Lobby in/out animation
		public void Init(List<PandaSlotsLobbyMachineButton> machineButtons) {
			_machineButtons = machineButtons;
		}

		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
		
		}

		/// <summary>
		/// Everything is hidden before the coroutine starts, so entering always begins from the
		/// same hidden state, whatever an earlier exit left behind. The returned handle is not
		/// kept, so the sequence cannot be stopped from here.
		/// </summary>
		public void RunStageEnterAnimationSequence(Action onCompletion) {
			SetInitialSceneState();
			
			Coroutine coroutine = StartCoroutine(StageEnterAnimationSequenceCoroutine(onCompletion));
		}

		/// <summary>
		/// Nothing is reset here. Each exit fade starts from the colour or opacity the object has
		/// at that moment.
		/// </summary>
		public void RunStageExitAnimationSequence(Action onCompletion) {
			Coroutine coroutine = StartCoroutine(StageExitAnimationSequenceCoroutine(onCompletion));
		}

		void SetInitialSceneState() {
			// hide all the buttons and effects
			foreach(PandaSlotsLobbyMachineButton machineButton in _machineButtons) {
				machineButton.gameObject.SetActive(false);
			}
			_moreGamesObj.gameObject.SetActive(false);
			_pandaObj.gameObject.SetActive(false);
			_parrot1Obj.gameObject.SetActive(false);
			_parrot2Obj.gameObject.SetActive(false);
			_leftVinesObj.gameObject.SetActive(false);
			_rightVinesObj.gameObject.SetActive(false);
			_crocodileObj.gameObject.SetActive(false);
			_butterflyObj.gameObject.SetActive(false);
			_frogObj.gameObject.SetActive(false);

			// The coming-soon sign is optional, but only the sign reference is checked, so its
			// text must be assigned whenever the sign is.
			if (_comingSoonSign != null) {
				_comingSoonSign.gameObject.SetActive(false);
				_comingSoonSignText.gameObject.SetActive(false);
			}

			_prevChapterSign.gameObject.SetActive(false);
			_prevChapterSignText.gameObject.SetActive(false);
			_nextChapterSign.gameObject.SetActive(false);
			_nextChapterSignText.gameObject.SetActive(false);

			_fortuneCookieObj.gameObject.SetActive(false);
			// The particles stay stopped until near the end of the enter sequence.
			_fortuneCookieParticles.Stop();
		}

		void FadeInBackground(float duration) {
			// The background starts at 120% scale and shrinks to normal size while both images
			// fade in from clear over the same duration.
			_backgroundObj.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
			
			// Three separate chains run side by side; appending all three tweens to one chain
			// would play them one after another.
			GoTweenChain chain1 = new GoTweenChain();
			chain1.append(_backgroundObj.transform.scaleTo(duration, Vector3.one));
			chain1.play();
			
			GoTweenChain chain2 = new GoTweenChain();
			chain2.append(_backgroundTopImageObj.material.colorFrom(duration, Color.clear, "_Color"));
			chain2.play();
			
			GoTweenChain chain3 = new GoTweenChain();
			chain3.append(_backgroundBottomImageObj.material.colorFrom(duration, Color.clear, "_Color"));
			chain3.play();
		}

		IEnumerator StageEnterAnimationSequenceCoroutine(Action onCompletion) {
			FadeInBackground(1.0f);
			
			// Matches the 1-second background fade, so the buttons appear only once it has
			// finished.
			yield return new WaitForSeconds(1.0f);
			
			// turn in the buttons
			foreach(PandaSlotsLobbyMachineButton machineButton in _machineButtons) {
				machineButton.gameObject.SetActive(true);
				machineButton.RunPopOutAnimation();
			}
			
			yield return new WaitForSeconds(0.2f);
			
			// turn in the decors
			_leftVinesObj.gameObject.SetActive(true);
			_rightVinesObj.gameObject.SetActive(true);
			FadeInVines(0.5f);

			if (_comingSoonSign != null) {
				_comingSoonSign.gameObject.SetActive(true);
				_comingSoonSignText.gameObject.SetActive(true);
				// The `to` argument reads the sign's current colour before the helper overwrites
				// it with clear, so the fade ends at the colour the sign had at entry.
				TweenSpriteColor(_comingSoonSign, Color.clear, _comingSoonSign.color, 0.5f);
				TweenTMProObjectColor(_comingSoonSignText, Color.clear, _comingSoonSignText.color, 0.5f);
			}

			_prevChapterSign.gameObject.SetActive(true);
			_prevChapterSignText.gameObject.SetActive(true);
			TweenSpriteColor(_prevChapterSign, Color.clear, _prevChapterSign.color, 0.5f);
			TweenTMProObjectColor(_prevChapterSignText, Color.clear, _prevChapterSignText.color, 0.5f);
			
			_nextChapterSign.gameObject.SetActive(true);
			_nextChapterSignText.gameObject.SetActive(true);
			TweenSpriteColor(_nextChapterSign, Color.clear, _nextChapterSign.color, 0.5f);
			TweenTMProObjectColor(_nextChapterSignText, Color.clear, _nextChapterSignText.color, 0.5f);

			_moreGamesObj.gameObject.SetActive(true);
			// Opacity is set to zero before AnimateOpacity, so the object is already invisible
			// when it is activated.
			_moreGamesObj.opacity = 0.0f;
			_moreGamesObj.AnimateOpacity(0.0f, 1.0f, 0.5f);
			
			_pandaObj.gameObject.SetActive(true);
			_pandaObj.opacity = 0.0f;
			_pandaObj.AnimateOpacity(0.0f, 1.0f, 0.5f);
			
			_parrot1Obj.gameObject.SetActive(true);
			_parrot1Obj.opacity = 0.0f;
			_parrot1Obj.AnimateOpacity(0.0f, 1.0f, 0.5f);
			
			_parrot2Obj.gameObject.SetActive(true);
			_parrot2Obj.opacity = 0.0f;
			_parrot2Obj.AnimateOpacity(0.0f, 1.0f, 0.5f);
			
			_frogObj.gameObject.SetActive(true);
			TweenSpriteColor(_frogObj, Color.clear, _frogObj.color, 0.5f);
			
			_crocodileObj.gameObject.SetActive(true);
			_crocodileObj.opacity = 0.0f;
			_crocodileObj.AnimateOpacity(0.0f, 1.0f, 0.5f);
			
			_butterflyObj.gameObject.SetActive(true);
			_butterflyObj.opacity = 0.0f;
			_butterflyObj.AnimateOpacity(0.0f, 1.0f, 0.5f);

			// The cookie is shown and its material fades in from clear, like the background
			// images; its particles restart alongside.
			_fortuneCookieObj.gameObject.SetActive(true);

			GoTweenChain chain = new GoTweenChain();
			chain.append(_fortuneCookieObj.material.colorFrom(0.5f, Color.clear, "_Color"));
			chain.play();

			_fortuneCookieParticles.Play();

			// Waits out the 0.5-second fades before reporting completion. The callback is
			// optional.
			yield return new WaitForSeconds(0.5f);

			if (onCompletion != null) {
				onCompletion();
			}
		}

		/// <summary>
		/// Sets the start colour at once, then queues a Go tween on textObj toward `to`. The
		/// completion handler is empty, so callers time what follows with their own waits.
		/// </summary>
		void TweenTMProObjectColor(TextMeshPro textObj, Color from, Color to, float duration) {
			textObj.color = from;

			ColorTweenProperty prop = new ColorTweenProperty(_colorTweenColor, to, false);
			GoTweenConfig config = new GoTweenConfig();
			config.addTweenProperty(prop);

			GoTween tween = new GoTween(textObj, duration, config, t => {});
			Go.addTween(tween);
		}

		/// <summary>
		/// The same pattern as the text helper, for tk2d sprites.
		/// </summary>
		void TweenSpriteColor(tk2dSprite sprite, Color from, Color to, float duration) {
			sprite.color = from;
			
			ColorTweenProperty prop = new ColorTweenProperty(_colorTweenColor, to, false);
			GoTweenConfig config = new GoTweenConfig();
			config.addTweenProperty(prop);
			
			GoTween tween = new GoTween(sprite, duration, config, t => {});
			Go.addTween(tween);
		}

		/// <summary>
		/// Unlike entering, nothing is reset first. Signs and the frog fade from their present
		/// colour, and the AfterEffect objects fade from opacity 1.
		/// </summary>
		IEnumerator StageExitAnimationSequenceCoroutine(Action onCompletion) {
			if (_comingSoonSign != null) {
				TweenSpriteColor(_comingSoonSign, _comingSoonSign.color, Color.clear, 0.5f);
				TweenTMProObjectColor(_comingSoonSignText, _comingSoonSignText.color, Color.clear, 0.5f);
			}

			TweenSpriteColor(_prevChapterSign, _prevChapterSign.color, Color.clear, 0.5f);
			TweenTMProObjectColor(_prevChapterSignText, _prevChapterSignText.color, Color.clear, 0.5f);
			
			TweenSpriteColor(_nextChapterSign, _nextChapterSign.color, Color.clear, 0.5f);
			TweenTMProObjectColor(_nextChapterSignText, _nextChapterSignText.color, Color.clear, 0.5f);

			// Buttons are reactivated so their pop-in animation runs even if they were hidden.
			foreach(PandaSlotsLobbyMachineButton machineButton in _machineButtons) {
				machineButton.gameObject.SetActive(true);
				machineButton.RunPopInAnimation();
			}

			_moreGamesObj.AnimateOpacity(1.0f, 0.0f, 0.5f);
			
			_pandaObj.AnimateOpacity(1.0f, 0.0f, 0.5f);
			
			_parrot1Obj.AnimateOpacity(1.0f, 0.0f, 0.5f);
			 
			_parrot2Obj.AnimateOpacity(1.0f, 0.0f, 0.5f);
			
			TweenSpriteColor(_frogObj, _frogObj.color, Color.clear, 0.5f);
			
			_crocodileObj.AnimateOpacity(1.0f, 0.0f, 0.5f);
			
			_butterflyObj.AnimateOpacity(1.0f, 0.0f, 0.5f);

			GoTweenChain chain = new GoTweenChain();
			// colorTo mirrors the colorFrom used on entry and fades the cookie to clear.
			chain.append(_fortuneCookieObj.material.colorTo(0.5f, Color.clear, "_Color"));
			chain.play();

			_fortuneCookieParticles.Stop();

			FadeOutVines(0.5f);
			
			// The menu is turned off only after the 0.5-second fades have had time to finish.
			yield return new WaitForSeconds(0.5f);
			
			_menu.SetActive(false);

			if (onCompletion != null) {
				onCompletion();
			}
		}

		/// <summary>
		/// Each vine fades from clear to its present colour, which is read before the helper
		/// overwrites it.
		/// </summary>
		void FadeInVines(float duration) {
			TweenSpriteRendererColor(_leftVinesObj, Color.clear, _leftVinesObj.color, duration);
			TweenSpriteRendererColor(_rightVinesObj, Color.clear, _rightVinesObj.color, duration);
		}

		void FadeOutVines(float duration) {
			TweenSpriteRendererColor(_leftVinesObj, _leftVinesObj.color, Color.clear, duration);
			TweenSpriteRendererColor(_rightVinesObj, _rightVinesObj.color, Color.clear, duration);
		}

		/// <summary>
		/// The same colour-tween pattern as the other two helpers, for SpriteRenderer.
		/// </summary>
		void TweenSpriteRendererColor(SpriteRenderer obj, Color from, Color to, float duration) {
			obj.color = from;
			
			ColorTweenProperty prop = new ColorTweenProperty(_colorTweenColor, to, false);
			GoTweenConfig config = new GoTweenConfig();
			config.addTweenProperty(prop);
			
			GoTween tween = new GoTween(obj, duration, config, t => {});
			Go.addTween(tween);
		}
	}
}
