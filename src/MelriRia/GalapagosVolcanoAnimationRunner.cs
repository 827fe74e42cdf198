/*
 * Plays the wild-symbol side animation for a reel result, choosing the animation from the symbol
 * list. If any entry is a regular wild, each entry whose identifier changed gets a wild overlay at
 * once. Otherwise, if any entry is a special wild, a volcano sequence runs: smoke and birds for
 * five seconds, then an eruption in which one meteor per special-wild symbol falls onto it and
 * turns it wild, then a two-second stop. All volcano effects go through the
 * VolcanoAnimationController looked up in Awake, so Awake must run before any special-wild
 * sequence starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	public class GalapagosVolcanoAnimationRunner : MonoBehaviour, ISideExperienceAnimationRunner
	{
		public GameObject m_WildAnimation;

		public string m_SideExperienceGameObject;

		public GameObject m_MeteorObject;

		public AudioClip m_VolcanoEruptionSound;

		public AudioClip m_MeteorFallSound;

		public AudioClip m_WildTransformSound;

		public AudioClip m_BackgroundLoopSound;

		public AudioClip m_BirdsSound;

		private VolcanoAnimationController volcanoAnimationController;

		#region ISideExperienceAnimationRunner implementation

		/// <summary>
		/// Zero here, together with animationStartDelay, makes the controller's final wait zero
		/// seconds after the wild hold time.
		/// </summary>
		public float animationDuration{
			get{
				return 0.0f;
			}
		}

		public float animationStartDelay{
			get{
				return 0.0f;
			}
		}

		/// <summary>
		/// Hold time the controller waits after runSideExperienceAnimation finishes, before it runs
		/// its completion step.
		/// </summary>
		public float wildAnimationDuration{
			get{
				return 0.5f;
			}
		}

		//Assigning the volcano controller which controls the volcano vfx
		void Awake()
		{
			// GameObject.Find returns null when no active object has this name, in which case this
			// line throws and the controller field stays unset.
			volcanoAnimationController = GameObject.Find(m_SideExperienceGameObject).GetComponent<VolcanoAnimationController>();
		}

		public IEnumerator runSideExperienceAnimation(List<MatchAnySideExperienceSymbolData> symbolList)
		{
			//If its regular wild
			if(isRegularWildAnimation(symbolList))
			{
				foreach(MatchAnySideExperienceSymbolData data in symbolList)
				{
					// Within the regular branch the overlay goes on every changed entry, whatever
					// its experience type.
					if(data.identifierWasChanged)
					{
						SoundManager.sharedManager().playEffectAndBlockForInterval(m_WildTransformSound, NGUIText.ReplaceTokens(LocalizationManager.sharedManager.GetTextValue("Lucky_Symbol_Wild"), LocalisedText.GetLocalizedTokens()), 0.2f);
						GameObject wildObject = null;
						GameObject wildAnim = null;

						wildAnim = m_WildAnimation;
						wildObject = Instantiate(wildAnim);
						// The overlay is offset by 4 on z and parented to the symbol so it follows
						// the symbol's movement; the symbol sprite is then hidden so only the
						// overlay shows.
						wildObject.transform.position = data.symbol.transform.position + new Vector3(0f, 0f, 4f);
						wildObject.transform.parent = data.symbol.transform;

						data.symbol.sprite.gameObject.SetActive(false);
					}
				}
				yield return null;
			}
			//If its special wild
			else if(isSpecialWildAnimation(symbolList))
			{
				Symbol[] wilds = getSymbolsToWildArray(symbolList);
				yield return StartCoroutine(mainVolcanoCoroutine(wilds));
			}
		}

		//performing the symbol wild with volcano animation and special wild sequence
		private IEnumerator mainVolcanoCoroutine(Symbol[] symbolDataArray)
		{
			// Swaps in the volcano loop for the whole sequence and crosses back to the spin sound
			// only after the stop step; each step is awaited in turn, so smoke, eruption and reset
			// never overlap.
			SoundManager.sharedManager().crossInBackgroundMusic( m_BackgroundLoopSound );
			yield return StartCoroutine(volcanoSmokeCoroutine());
			yield return StartCoroutine(volcanoEruptionCoroutine(symbolDataArray));
			yield return StartCoroutine(stopVolcanoCoroutine());
			SoundManager.sharedManager().crossInSpinSound();
		}

		//The coroutine to wait for the volcano to stop and reset
		private IEnumerator stopVolcanoCoroutine()
		{
			volcanoAnimationController.play(VolcanoAnimationController.AnimationType.NONE);
			yield return new WaitForSeconds(2f);
		}

		//smoke and birds animation
		private IEnumerator volcanoSmokeCoroutine()
		{
			AudioSource backgroundMusic = SoundManager.sharedManager().playEffectFromClip(m_VolcanoEruptionSound);
			SoundManager.sharedManager().playEffectFromClip(m_BirdsSound);
			volcanoAnimationController.play(VolcanoAnimationController.AnimationType.BIRDS);
			volcanoAnimationController.play(VolcanoAnimationController.AnimationType.SMOKE);
			volcanoAnimationController.play(VolcanoAnimationController.AnimationType.SHAKE_BIG);
			yield return new WaitForSeconds(5f);
		}

		/// <summary>
		/// eruption sequence
		/// falling rocks sequence
		/// the symbol colission with rock and wild color animation
		/// </summary>
		private IEnumerator volcanoEruptionCoroutine(Symbol[] wilds)
		{
			AudioSource backgroundMusic = SoundManager.sharedManager().playEffectFromClip(m_VolcanoEruptionSound);
			volcanoAnimationController.play(VolcanoAnimationController.AnimationType.SHAKE_BIG);
			volcanoAnimationController.play(VolcanoAnimationController.AnimationType.ERUPTION);
			volcanoAnimationController.play(VolcanoAnimationController.AnimationType.METEORS);

			yield return new WaitForSeconds(1f);

			List<GameObject> rockList = new List<GameObject>();
			GoTweenChain tweenChain = new GoTweenChain();

			int refIndex = 0;
			foreach(Symbol currSymbol in wilds)
			{
				//instantiate the rock at a certa height
				GameObject rock = Instantiate(m_MeteorObject);
				// Each rock starts 700 units above its target symbol and 50 lower on z, then falls
				// in 1 second to the symbol's x and y while keeping its own z. Example: a symbol
				// at (100, 200, 0) gets a rock at (100, 900, -50) that lands at (100, 200, -50).
				Vector3 rockPos = new Vector3(currSymbol.transform.position.x, currSymbol.transform.position.y + 700f, currSymbol.transform.position.z - 50f);
				rock.transform.position = rockPos;
				// Hidden until its tween begins, so rocks still waiting their turn in the chain
				// stay out of sight.
				rock.SetActive(false);
				rockList.Add(rock);
				GoTween meteorTween = rock.transform.positionTo(1f, new Vector3(currSymbol.transform.position.x, currSymbol.transform.position.y, rock.transform.position.z));
				// The handlers read tween.id instead of refIndex because every lambda shares the
				// one refIndex variable, which holds the final count by the time they run; the id
				// indexes both rockList and wilds, which line up entry for entry.
				meteorTween.id = refIndex;
				meteorTween.setOnBeginHandler((tween) => {
					rockList[tween.id].SetActive(true);
					rockList[tween.id].gameObject.GetComponent<ParticleSystem>().Play();
					SoundManager.sharedManager().playEffectFromClip(m_MeteorFallSound);
				});
				// On landing, stops the rock's particles, places a wild overlay offset by -10 on z
				// under the symbol and hides the symbol's sprite.
				meteorTween.setOnCompleteHandler((tween) => {
					rockList[tween.id].gameObject.GetComponent<ParticleSystem>().Stop();
					GameObject wildObject = null;
					GameObject wildAnim = Instantiate(m_WildAnimation);
					wildObject = wildAnim;
					wildObject.transform.position = wilds[tween.id].transform.position + new Vector3(0f, 0f, -10f);
					wildObject.transform.parent = wilds[tween.id].transform;
					wilds[tween.id].sprite.gameObject.SetActive(false);
					SoundManager.sharedManager().playEffectAndBlockForInterval(m_WildTransformSound, NGUIText.ReplaceTokens(LocalizationManager.sharedManager.GetTextValue("Lucky_Symbol_Wild"), LocalisedText.GetLocalizedTokens()), 0.2f);
				});
				// Tweens appended to a GoTweenChain play one after another, so with n wilds the
				// falls take about n seconds.
				tweenChain.append(meteorTween);
				refIndex++;
			}

			tweenChain.play();
			// Waits until the last meteor has landed; the list then only drops its references.
			yield return StartCoroutine(tweenChain.waitForCompletion());
			rockList.Clear();
			yield return null;
		}
		#endregion

		//obtain the symbols to be wild from the symbol data list
		private Symbol[] getSymbolsToWildArray(List<MatchAnySideExperienceSymbolData> symbolList)
		{
			// Counts the special wilds first to size the array, then fills it from the end, so
			// symbols come out in reverse list order: for entries [A special, B regular, C
			// special], len is 2, A goes to index 1 and C to index 0, giving [C, A], and the first
			// meteor falls on C.
			int len = 0;
			foreach(MatchAnySideExperienceSymbolData data in symbolList)
			{
				if(data.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD)
				{
					len++;
				}
			}

			Symbol[] specialWildSymbols = new Symbol[len];

			foreach(MatchAnySideExperienceSymbolData data in symbolList)
			{
				if(data.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD)
				{
					specialWildSymbols[len - 1] = data.symbol;
					len--;
				}
			}
			return specialWildSymbols;
		}

		//checking the list for a regular wild
		private bool isRegularWildAnimation(List<MatchAnySideExperienceSymbolData> symbolList)
		{
			// Returns on the first regular wild; an empty list gives false.
			foreach(MatchAnySideExperienceSymbolData data in symbolList)
			{
				if(data.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.REGULAR_WILD)
				{
					return true;
				}
			}
			return false;
		}

		//checking the list for a special wild
		private bool isSpecialWildAnimation(List<MatchAnySideExperienceSymbolData> symbolList)
		{
			foreach(MatchAnySideExperienceSymbolData data in symbolList)
			{
				if(data.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD)
				{
					return true;
				}
			}
			return false;
		}
    }
}
