/*
 * Plays the on-screen sequence that turns chosen reel symbols into wilds. A darkening layer and a
 * lamp fade in, the genie grows out of the lamp, then it flies to each chosen symbol in random
 * order and swaps it for a wild under a fire burst, and finally everything fades away.
 * RunGenieAnimation chains four coroutines, and each one starts the next through its completion
 * callback, so the stages never overlap. SetupGenie must run before the first animation because it
 * supplies the machine settings and the fire particle used during the swaps. allSymbols and
 * initialZPosition are shared by the first and third stages, which lift every symbol's z and later
 * put it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SeventyOneSquared;

namespace MelriRia
{
	public class GenieAnimationController : MonoBehaviour
	{
		public GameObject m_lamp;
		public GameObject m_GenieGameObject;
		public GameObject[] m_fireWallsArray;
		public GameObject m_fireWalls;
		public GameObject m_blueSmokeParticle;
		public GameObject m_fireParticle;
		public SpriteRenderer m_darkenLayer;
		public SpriteRenderer m_lampSpriteRenderer;
		public AudioClip m_genieBackgroundSound;
		public AudioClip m_genieTurnIntoWildSound;
		public AudioClip m_symbolOnFireSound;

		/// <summary>
		/// Local position the genie tweens to when it rises from the lamp, and again when it leaves
		/// the last symbol.
		/// </summary>
		private Vector3 genieBackgroundMusicPosition = new Vector3 (0.0f, 0.0f, -1.0f);

		///-----------------------------------------------------------
		private MachineSettings mMachineSettings;

		private SpriteRenderer genieSpriteRenderer;

		/// <summary>
		/// Every symbol on screen, replaced on each RunGenieAnimation call; only the z values of
		/// these symbols are changed.
		/// </summary>
		private List<Symbol> allSymbols;

		private Vector3 tweenToPosition;

		/// <summary>
		/// z of the first symbol when the animation starts; at the end every symbol is put back to
		/// this one value.
		/// </summary>
		private float initialZPosition;

		private PDUnity fireOnWildRevealParticle;

		/// <summary>
		/// symbolsList holds the symbols to turn wild, and the swap stage empties it.
		/// allSymbolsList must hold at least one symbol, because its first entry supplies the z to
		/// restore. onCompletion fires once, about 2 s after the last visual step.
		/// </summary>
		public void RunGenieAnimation (List<Symbol> symbolsList, List<Symbol> allSymbolsList, Action onCompletion)
		{
			allSymbols = allSymbolsList;
			initialZPosition = allSymbols [0].sprite.transform.position.z;

			StartCoroutine (FadeInScreenAnimationCoroutine (
				() => {
					StartCoroutine (GenieAnimationCoroutine (
						() => {
							StartCoroutine (ChangeSymbolsAnimationCoroutine (symbolsList,
							() => {
								StartCoroutine (GenieFadeOutAnimationCoroutine (onCompletion));
							}
							));
						}
					));
				}
			));
		}

		private IEnumerator FadeInScreenAnimationCoroutine (Action onCompletion)
		{
			// Moves all symbols to 0.001 below this controller's z, so they all sit at one depth
			// next to the darkening layer and the genie during the show.
			positionAllSymbolsInZOrder (transform.position.z - 0.001f);

			m_darkenLayer.gameObject.SetActive (true);

			// Alpha is set to zero before each fade, so a replay starts from transparent and not
			// from the opaque value left by the previous run.
			m_darkenLayer.color = new Color (m_darkenLayer.color.r, m_darkenLayer.color.g, m_darkenLayer.color.b, 0);
			Go.addTween (m_darkenLayer.Fade (1, 0.5f));
			SoundManager.sharedManager ().crossInBackgroundMusic (m_genieBackgroundSound);
			// This stage lasts 3.5 s in total: 1 s for the darken fade, 1.5 s for the lamp fade,
			// and 1 s for the smoke to grow.
			yield return new WaitForSeconds (1f);

			m_lamp.gameObject.SetActive (true);
			m_lampSpriteRenderer.color = new Color (m_lampSpriteRenderer.color.r, m_lampSpriteRenderer.color.g, m_lampSpriteRenderer.color.b, 0);
			Go.addTween (m_lampSpriteRenderer.Fade (1, 1f));
			yield return new WaitForSeconds (1.5f);

			m_blueSmokeParticle.transform.localScale = Vector3.zero;
			m_blueSmokeParticle.transform.scaleTo (0.3f, Vector3.one);
			m_blueSmokeParticle.SetActive (true);
			yield return new WaitForSeconds (1f);
			onCompletion ();
		}

		private IEnumerator GenieAnimationCoroutine (Action onCompletion)
		{
			m_GenieGameObject.SetActive (true);
			// The genie starts at the lamp with zero scale. Over 3 s it grows, moves to
			// genieBackgroundMusicPosition and fades in, all at the same time.
			m_GenieGameObject.transform.position = m_lampSpriteRenderer.gameObject.transform.position;

			m_fireWalls.SetActive (true);
			// The fire walls grow to half size here and reach full size only after the last symbol
			// has changed.
			m_fireWalls.transform.scaleTo (1.5f, Vector3.one / 2);

			m_GenieGameObject.transform.localScale = Vector3.zero;
			m_GenieGameObject.transform.scaleTo (3, Vector3.one);
			m_GenieGameObject.transform.localPositionTo (3f, genieBackgroundMusicPosition);
			genieSpriteRenderer.color = new Color (genieSpriteRenderer.color.r, genieSpriteRenderer.color.g, genieSpriteRenderer.color.b, 0);
			Go.addTween (genieSpriteRenderer.Fade (1, 1));

			yield return new WaitForSeconds (3f);
			m_blueSmokeParticle.SetActive (false);

			yield return new WaitForSeconds (1f);
			onCompletion ();
		}

		private IEnumerator ChangeSymbolsAnimationCoroutine (List<Symbol> symbolsList, Action onCompletion)
		{
			Go.addTween (m_lampSpriteRenderer.Fade (2, 0));

			List<string> wildSymbolSpriteNames = mMachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames (OddsData.SYMBOLS.WILD);

			while (symbolsList.Count > 0) {
				// Picks a random remaining symbol and removes it, so each symbol is visited once
				// and the caller's list ends empty.
				Symbol symbol = symbolsList [UnityEngine.Random.Range (0, symbolsList.Count)];
				symbolsList.Remove (symbol);
				GenieTweenChainToSymbol (symbol, wildSymbolSpriteNames).play ();

				// Each chain runs 1.8 + 0.8 + 0.5 + 0.5 = 3.6 s, so the 4.5 s wait lets it finish
				// before the genie is sent to the next symbol.
				yield return new WaitForSeconds (4.5f);
			}

			m_lamp.SetActive (false);
			m_GenieGameObject.transform.localPositionTo (2f, genieBackgroundMusicPosition);
			yield return new WaitForSeconds (2.5f);

			m_fireWalls.transform.scaleTo (1.5f, Vector3.one);
			Go.addTween (genieSpriteRenderer.Fade (2, 0));
			yield return new WaitForSeconds (2f);

			m_fireWalls.SetActive (false);
			Go.addTween (m_darkenLayer.Fade (0.5f, 0));
			yield return new WaitForSeconds (0.5f);

			m_GenieGameObject.SetActive (false);
			// Restores the depth lifted in the first stage, before the spin sound takes over the
			// background music.
			positionAllSymbolsInZOrder (initialZPosition);

			SoundManager.sharedManager ().crossInSpinSound ();
			onCompletion ();
			yield return null;
		}

		private IEnumerator GenieFadeOutAnimationCoroutine (Action onCompletion)
		{
			yield return new WaitForSeconds (2f);
			onCompletion ();
		}

		/// <summary>
		/// Builds a 3.6 s chain but does not start it: fly to the symbol, pause, shake left, shake
		/// right. The genie keeps its own z so it stays at its depth while only x and y follow the
		/// symbol.
		/// </summary>
		private GoTweenChain GenieTweenChainToSymbol (Symbol symbol, List<string> wildSymbolSpriteNames)
		{
			GoTweenChain tweenChain = new GoTweenChain ();

			var symbolTweenPosition = new Vector3 (symbol.sprite.gameObject.transform.position.x, 
				                          symbol.sprite.gameObject.transform.position.y, m_GenieGameObject.transform.position.z);
			var tweenToSymbol = m_GenieGameObject.transform.positionTo (1.8f, symbolTweenPosition);
			tweenChain.append (tweenToSymbol);

			tweenChain.appendDelay (0.8f);

			var shakeLeft = m_GenieGameObject.transform.positionTo (0.5f, symbolTweenPosition - new Vector3 (30, 0, 0));
			// The wild swap happens when the left shake ends, 3.1 s into the chain. The fire burst
			// is placed a quarter of the symbol's height below its centre and restarted, both
			// sounds play, and the symbol is redrawn as WILD.
			shakeLeft.setOnCompleteHandler ((tag) => {
				m_fireParticle.SetActive (true);
				m_fireParticle.transform.position = symbolTweenPosition - new Vector3 (0, symbol.sprite.GetBounds ().extents.y / 2, -0.0001f);
				fireOnWildRevealParticle.reset ();
				SoundManager.sharedManager ().playEffect (m_genieTurnIntoWildSound);
				SoundManager.sharedManager ().playEffect (m_symbolOnFireSound);
				symbol.setSymbol ((int)OddsData.SYMBOLS.WILD, wildSymbolSpriteNames, mMachineSettings.HEIGHT_CONFIGURATION);
			});
			tweenChain.append (shakeLeft);

			var shakeRight = m_GenieGameObject.transform.positionTo (0.5f, symbolTweenPosition + new Vector3 (30, 0, 0));
			tweenChain.append (shakeRight);
			return tweenChain;
		}

		private void Awake ()
		{
			m_GenieGameObject.SetActive (false);
			m_lamp.SetActive (false);
			// Cached once because every stage fades this renderer.
			genieSpriteRenderer = m_GenieGameObject.GetComponent<SpriteRenderer> ();
		}

		public void SetupGenie (MachineSettings machineSettings)
		{
			Debug.Log ("GenieAnimationController::SetupGenie");
			mMachineSettings = machineSettings;

			m_darkenLayer.gameObject.SetActive (false);

			foreach (var fireWSymbol in m_fireWallsArray) {
				// Anchors each fire wall, and the lamp below, to the tk2d screen camera.
				fireWSymbol.GetComponent<tk2dCameraAnchor> ().AnchorCamera = tk2dCamera.Instance.ScreenCamera;
			}
			m_lamp.GetComponent<tk2dCameraAnchor> ().AnchorCamera = tk2dCamera.Instance.ScreenCamera;

			// The swap handler resets this particle for every symbol.
			fireOnWildRevealParticle = m_fireParticle.GetComponent<PDUnity> ();

			m_fireWalls.SetActive (false);
			m_blueSmokeParticle.SetActive (false);
			m_fireParticle.SetActive (false);
		}

		private void positionAllSymbolsInZOrder (float zPosition)
		{
			foreach (Symbol currentSymbol in allSymbols) {
				currentSymbol.sprite.gameObject.transform.position = new Vector3 (currentSymbol.sprite.gameObject.transform.position.x, 
					currentSymbol.sprite.gameObject.transform.position.y,
					zPosition);
			}
		}
	}
}
