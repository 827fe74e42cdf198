/*
 * Drives the lobby's entry and exit transitions with timed coroutines over Go tweens and
 * AfterEffectAnimation opacity. Init must supply the machine buttons first, because both sequences
 * iterate that list. Entry hides every element, then fades and shrinks the background for one
 * second and pops the machines out. After 0.2 seconds it fades in the signs, street lights,
 * artwork and fortune cookie over half a second, and calls back one second later. Exit fades those
 * elements to clear, pops the machines in, stops the particles, and after one second deactivates
 * the menu before calling back. The coming-soon and next-chapter signs are optional; the rest must
 * be assigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;


namespace MelriRia
{
	public class PandaUsaLobbyInOutAnimationController : MonoBehaviour, ILobbyInOutAnimationController 
	{
		public GameObject _backgroundObj;
		public AfterEffectAnimation _pandaObj;
		public AfterEffectAnimation _chopperObj;
		public AfterEffectAnimation _fireFlyObj;

		public SpriteRenderer _leftStreetLightObj;
		public SpriteRenderer _rightStreetLightObj;

		public tk2dSprite _moreGamesObj;
		public tk2dSprite _moreGamesGlowObj;
		public TextMeshPro _moreGamesText;

		public tk2dSprite _comingSoonSign;
		public TextMeshPro _comingSoonSignText;

		public tk2dSprite _prevChapterSign;
		public TextMeshPro _prevChapterSignText;

		public tk2dSprite _nextChapterSign;
		public TextMeshPro _nextChapterSignText;

		public GameObject _menu;
  
		public SpriteRenderer _fortuneCookieObj;
		public ParticleSystem _fortuneCookieParticles;
		public ParticleSystem _torchParticles;

		/// <summary>
		/// Set only by Init; it is null until then, and either sequence would throw in its foreach.
		/// </summary>
		List<PandaSlotsLobbyMachineButton> _machines;

		public void Init(List<PandaSlotsLobbyMachineButton> machineButtons)
		{
			_machines = machineButtons;
		}

		
		void Start()
		{
		}


		void Update()
		{
		}


		public void RunStageEnterAnimationSequence(Action onCompletion)
		{
			// Elements are hidden before the coroutine begins, so each later fade-in starts from
			// an inactive object.
			SetInitialSceneState();
			StartCoroutine(StageEnterAnimationSequenceCoroutine(onCompletion));
		}


		public void RunStageExitAnimationSequence(Action onCompletion)
		{
			StartCoroutine(StageExitAnimationSequenceCoroutine(onCompletion));
		}

		void SetInitialSceneState()
		{
			foreach(PandaSlotsLobbyMachineButton machine in _machines)
			{
				machine.gameObject.SetActive(false);
			}

			_moreGamesObj.gameObject.SetActive(false);
			_moreGamesGlowObj.gameObject.SetActive(false);
			_moreGamesText.gameObject.SetActive(false);

			_pandaObj.gameObject.SetActive(false);

			_leftStreetLightObj.gameObject.SetActive(false);
			_rightStreetLightObj.gameObject.SetActive(false);
			_fireFlyObj.gameObject.SetActive(false);
			_chopperObj.gameObject.SetActive(false);

			// Only the sign is null-checked; its text is expected to be assigned whenever the sign
			// is.
			if(_comingSoonSign != null)
			{
				_comingSoonSign.gameObject.SetActive(false);
				_comingSoonSignText.gameObject.SetActive(false);
			}

			_prevChapterSign.gameObject.SetActive(false);
			_prevChapterSignText.gameObject.SetActive(false);

			if(_nextChapterSign != null)
			{
				_nextChapterSign.gameObject.SetActive(false);
				_nextChapterSignText.gameObject.SetActive(false);
			}

			_fortuneCookieObj.gameObject.SetActive(false);
			_fortuneCookieParticles.Stop();
		}

		void FadeInBackground (float duration)
		{
			// The background starts at 1.2 scale and shrinks to 1 while its material colour
			// animates from clear to its current colour, both over the given duration.
			_backgroundObj.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
			
			var scaletweenChain = new GoTweenChain();
			scaletweenChain.append(_backgroundObj.transform.scaleTo(duration, Vector3.one));
			scaletweenChain.play();					
			
			SpriteRenderer background = _backgroundObj.GetComponent<SpriteRenderer>();
			var colortweenChain = new GoTweenChain();
			colortweenChain.append(background.material.colorFrom(duration, Color.clear));
			colortweenChain.play();
		}

		IEnumerator StageEnterAnimationSequenceCoroutine(Action onCompletion)
		{
			/*
			 * 1. Tween in the background
			 * 2. Tween in the menu buttons
			 * 3. Tween in the artwork
			 * 4. Tween in the particle systems
			 */
			
			//background animation
			FadeInBackground(1);
			// Matches the one-second background fade, so the machines appear only after it ends.
			yield return new WaitForSeconds(1);
			//menu animation
			foreach(PandaSlotsLobbyMachineButton machine in _machines)
			{
				machine.gameObject.SetActive(true);
				machine.RunPopOutAnimation();
			}
			// A short 0.2 second stagger between the machine pop-out and the artwork fade-ins.
			yield return new WaitForSeconds(0.2f);

			//Art tweening
			_leftStreetLightObj.gameObject.SetActive(true);
			_rightStreetLightObj.gameObject.SetActive(true);
			FadeInStreetLights(0.5f);

			if(_comingSoonSign != null)
			{
				_comingSoonSign.gameObject.SetActive(true);
				_comingSoonSignText.gameObject.SetActive(true);

				// The target colour argument is read before TweenSpriteColor sets the sprite to
				// clear, so the fade ends at the colour the sign already had; for example, an
				// authored white ends at white.
				TweenSpriteColor(_comingSoonSign, Color.clear, _comingSoonSign.color, 0.5f);
				TweenTMProObjectColor(_comingSoonSignText, Color.clear, _comingSoonSignText.color, 0.5f);
			}

			_prevChapterSign.gameObject.SetActive(true);
			_prevChapterSignText.gameObject.SetActive(true);

			TweenSpriteColor(_prevChapterSign, Color.clear, _prevChapterSign.color, 0.5f);
			TweenTMProObjectColor(_prevChapterSignText, Color.clear, _prevChapterSignText.color, 0.5f);

			if(_nextChapterSign != null)
			{
				_nextChapterSign.gameObject.SetActive(true);
				_nextChapterSignText.gameObject.SetActive(true);

				TweenSpriteColor(_nextChapterSign, Color.clear, _nextChapterSign.color, 0.5f);
				TweenTMProObjectColor(_nextChapterSignText, Color.clear, _nextChapterSignText.color, 0.5f);
			}

			_moreGamesObj.gameObject.SetActive(true);
			TweenSpriteColor(_moreGamesObj, Color.clear, _moreGamesObj.color, 0.5f);

			_moreGamesGlowObj.gameObject.SetActive(true);
			TweenSpriteColor(_moreGamesGlowObj, Color.clear, _moreGamesGlowObj.color, 0.5f);

			_moreGamesText.gameObject.SetActive(true);
			TweenTMProObjectColor(_moreGamesText, Color.clear, _moreGamesText.color, 0.5f);

			_pandaObj.gameObject.SetActive(true);
			_pandaObj.opacity = 0;
			_pandaObj.AnimateOpacity(0, 1, 0.5f);

			_fireFlyObj.gameObject.SetActive(true);
			_fireFlyObj.opacity = 0;
			_fireFlyObj.AnimateOpacity(0, 1, 0.5f);

			_chopperObj.gameObject.SetActive(true);
			_chopperObj.opacity = 0;
			_chopperObj.AnimateOpacity(0, 1, 0.5f);

			//Fortune cookie tweening
			_fortuneCookieObj.gameObject.SetActive(true);
			var colortweenChain = new GoTweenChain();
			colortweenChain.append(_fortuneCookieObj.material.colorFrom(0.5f, Color.clear));
			colortweenChain.play();

			_fortuneCookieParticles.Play();

			// The half-second fades finish well inside this one-second wait, so onCompletion runs
			// after all of them; entry takes about 2.2 seconds in total.
			yield return new WaitForSeconds(1);

			if(onCompletion != null)
					onCompletion();
			yield break;
		}


		/// <summary>
		/// Sets the start colour at once and queues a Go tween toward the target over the given
		/// seconds.
		/// </summary>
		void TweenTMProObjectColor(TextMeshPro textObj, Color from, Color to, float duration)
		{
			textObj.color = from;
			var tween = new GoTween(textObj, duration, new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", to)));
			Go.addTween(tween);
		}

		void TweenSpriteColor(tk2dSprite sprite, Color from, Color to, float duration)
		{
			sprite.color = from;
			var tween = new GoTween(sprite, duration, new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", to)));
			Go.addTween(tween);
		}

		IEnumerator StageExitAnimationSequenceCoroutine(Action onCompletion)
		{
			// Exit fades start from each element's current colour, so nothing jumps before fading
			// to clear.
			if(_comingSoonSign != null)
			{
				TweenSpriteColor(_comingSoonSign, _comingSoonSign.color, Color.clear, 0.5f);
				TweenTMProObjectColor(_comingSoonSignText, _comingSoonSignText.color, Color.clear, 0.5f);
			}

			TweenSpriteColor(_prevChapterSign, _prevChapterSign.color, Color.clear, 0.5f);
			TweenTMProObjectColor(_prevChapterSignText, _prevChapterSignText.color, Color.clear, 0.5f);

			if(_nextChapterSign != null)
			{
				TweenSpriteColor(_nextChapterSign, _nextChapterSign.color, Color.clear, 0.5f);
				TweenTMProObjectColor(_nextChapterSignText, _nextChapterSignText.color, Color.clear, 0.5f);
			}

			foreach(PandaSlotsLobbyMachineButton machine in _machines)
			{
				// Machines are activated before RunPopInAnimation, so the animation also runs on
				// any that are inactive.
				machine.gameObject.SetActive(true);
				machine.RunPopInAnimation();
			}

			TweenSpriteColor(_moreGamesObj, _moreGamesObj.color, Color.clear, 0.5f);
			TweenSpriteColor(_moreGamesGlowObj, _moreGamesGlowObj.color, Color.clear, 0.5f);
			TweenTMProObjectColor(_moreGamesText, _moreGamesText.color, Color.clear, 0.5f);
			_pandaObj.AnimateOpacity(1, 0, 0.5f);
			_chopperObj.AnimateOpacity(1, 0, 0.5f);
			_fireFlyObj.AnimateOpacity(1, 0, 0.5f);

			var colortweenChain = new GoTweenChain();
			// Uses colorTo rather than colorFrom, so the fortune cookie material goes from its
			// current colour to clear.
			colortweenChain.append(_fortuneCookieObj.material.colorTo(0.5f, Color.clear));
			colortweenChain.play();

			_fortuneCookieParticles.Stop();
			_torchParticles.Stop();
			FadeOutStreetLights(0.5f);
			// One second covers the half-second fades before the menu is switched off.
			yield return new WaitForSeconds(1);

			_menu.SetActive(false);

			if(onCompletion != null)
				onCompletion();
			yield break;
		}

		/// <summary>
		/// SpriteRenderer counterpart of TweenSpriteColor, used only by the street-light fades.
		/// </summary>
		void TweenSpriteRendererColor(SpriteRenderer obj, Color from, Color to, float duration)
		{
			obj.color = from;
			var tween = new GoTween(obj, duration, new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", to)));
			Go.addTween(tween);
		}

		/// <summary>
		/// Fades each street light from clear to the colour it has when this is called.
		/// </summary>
		void FadeInStreetLights (float duration)
		{	
			TweenSpriteRendererColor(_leftStreetLightObj, Color.clear, _leftStreetLightObj.color, duration);
			TweenSpriteRendererColor(_rightStreetLightObj, Color.clear, _rightStreetLightObj.color, duration);
		}

		void FadeOutStreetLights (float duration)
		{	
			TweenSpriteRendererColor(_leftStreetLightObj, _leftStreetLightObj.color, Color.clear, duration);
			TweenSpriteRendererColor(_rightStreetLightObj, _rightStreetLightObj.color, Color.clear, duration);
		}
	}
}
