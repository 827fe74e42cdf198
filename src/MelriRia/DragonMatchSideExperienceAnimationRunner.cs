using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SeventyOneSquared;

namespace MelriRia
{
	#region classes
	/// <summary>
	/// Match-any side experience. Changed symbols swap straight to their item animation. Special
	/// wilds are hit by dragon fireballs after a shout and fire-breath intro.
	/// </summary>
	public class DragonMatchSideExperienceAnimationRunner : MonoBehaviour, ISideExperienceAnimationRunner
	{
		#region public vars
		public GameObject m_item01Animation;
		public GameObject m_item02Animation;
		public GameObject m_item03Animation;
		public GameObject m_item04Animation;
		public GameObject m_item05Animation;
		public GameObject m_item06Animation;
		public GameObject m_fireBallHitAnimation;
		public GameObject fireBallShot;

		public AudioClip dragonShout;
		public AudioClip dragonExperienceBackgroundMusic;
		public AudioClip dragonBreathBuildUp;
		public AudioClip fireBallShootSound;
		public AudioClip fireBallHitSound;
		public AudioClip dragonSpawnAnimationSound;
		

		#endregion

		#region private vars
		// the dragon's fire breath particle effects
		private GameObject m_FireObjectbottom;
		private GameObject m_FireObjecttop;
		private GameObject m_FireObjectleft;
		private GameObject m_FireObjectright;


		private GameObject m_dragonObject;
		private GameObject m_fireLocator;
		private SkeletonAnimation m_dragonSpine;
		#endregion

		#region public accessors
		public float animationDuration
		{
			get { return 1.0f; }
		}

		public float animationStartDelay
		{
			get { return 0.03f; }
		}

		public float wildAnimationDuration
		{
			get { return 0.5f; }
		}
		#endregion

		#region static dictionary
		/// <summary>
		/// Static and built on first use, so every instance shares one map from sprite name to
		/// slot.
		/// </summary>
		private static Dictionary<string, int> m_identifierToItem;
		#endregion

		// ============================= START ANIMATION RUNNERS AND SUPPORT METHODS ==============================
		#region animation runners

		/*
			The wilds should not show up at the same time as the dragon animation.
			Hence, the wilds are shown first, then the dragon animation triggers.
		*/

		private void Awake()
		{
			// Needs a scene object named "Dragon" with a child "fireLocator", a SkeletonAnimation
			// and a DragonReferenceHolder. If "Dragon" is missing, the next line throws.
			var dragon = GameObject.Find ("Dragon");
			m_fireLocator = dragon.gameObject.transform.Find ("fireLocator").gameObject;
			m_dragonSpine = dragon.GetComponent<SkeletonAnimation>();

			m_dragonObject = dragon;
			m_FireObjectbottom = dragon.GetComponent<DragonReferenceHolder>().bottomFire;
			m_FireObjecttop = dragon.GetComponent<DragonReferenceHolder>().topFire;
			m_FireObjectleft = dragon.GetComponent<DragonReferenceHolder>().leftFire;
			m_FireObjectright = dragon.GetComponent<DragonReferenceHolder>().rightFire;
		}

		/// <summary>
		/// The first pass animates every symbol with identifierWasChanged, whatever its type, but
		/// only when at least one REGULAR_WILD is present.
		/// </summary>
		public IEnumerator runSideExperienceAnimation(List<MatchAnySideExperienceSymbolData> symbolList)
		{
			// first pulse any wilds that might exist
			if(isRegularWildAnimation(symbolList))
			{
				foreach(MatchAnySideExperienceSymbolData symbolData in symbolList)
				{
					if(symbolData.identifierWasChanged)
					{

						SoundManager.sharedManager().playEffectAndBlockForInterval(dragonSpawnAnimationSound, KeyConstants.KEY_ITEM_ANIMATION_SPAWN_SOUND_ID, 0.2f);

						GameObject instantiateObject = null;

						// get the item that we want to turn into the wild symbol

						//Attach the sprite spawn effect
						GameObject correctAnimation = null;
						correctAnimation = getCorrectWildAnimation(symbolData.symbol);
						instantiateObject = Instantiate(correctAnimation);
						// This is 4 units along z here, against 3 for the fire hit effect, so the
						// two sit at different depths.
						instantiateObject.transform.position = symbolData.symbol.transform.position + new Vector3(0f, 0f, 4f);
						instantiateObject.transform.parent = symbolData.symbol.transform;
						// The sprite is hidden, not destroyed. The parented animation stands in
						// for it.
						symbolData.symbol.sprite.gameObject.SetActive(false);
					}
				}
				// wait for the animation to play
				yield return null;
			}
			
			// then play the dragon animation if they exist as well as any other side-effects like announcers
			if(isSpecialWildAnimation(symbolList))
			{
				// first we need to get the symbol data in an array format
				Symbol[] symbolDataArray = getSymbolsToWildArray(symbolList);
				
				// standard procedure for animations is to start a coroutine that handles all animation and then block
				// until the animation is completed. this allows for the animation to handle changing game state
				// until it's ready to resume, if needed
				yield return StartCoroutine(mainDragonAnimationCoroutine(symbolDataArray));
			}
		}
		
		/// <summary>
		/// Maps a sprite name to one of six item animations. A null or unknown name logs an error
		/// and returns null, and callers pass that result straight to Instantiate.
		/// </summary>
		private GameObject getCorrectWildAnimation(Symbol symbol)
		{

			string spriteName = symbol.spriteName;

			if (spriteName != null)
			{
				if (m_identifierToItem == null)
				{
					m_identifierToItem = new Dictionary<string, int>(6)
					{
						{KeyConstants.KEY_ITEM_LETTER_A_IDENTIFIER, 0},
						{KeyConstants.KEY_ITEM_LETTER_B_IDENTIFIER, 1},	
						{KeyConstants.KEY_ITEM_LETTER_C_IDENTIFIER, 2},
						{KeyConstants.KEY_ITEM_LETTER_D_IDENTIFIER, 3},
						{KeyConstants.KEY_ITEM_LETTER_E_IDENTIFIER, 4},
						{KeyConstants.KEY_ITEM_LETTER_F_IDENTIFIER, 5},
					};
				}
				
				int symbolRow;
				if (m_identifierToItem.TryGetValue(spriteName, out symbolRow))
				{
					switch(symbolRow)
					{
					case (0):
						return m_item01Animation;
					case (1):
						return m_item02Animation;
					case (2):
						return m_item03Animation;
					case (3):
						return m_item04Animation;
					case (4):
						return m_item05Animation;
					case (5):
						return m_item06Animation;
					}
				}
			}
			LogManager.sharedManager.LogError(KeyConstants.KEY_ERROR_WILD_SLOT_SYMBOL_MISMATCH);
			return null;
		}

		private IEnumerator mainDragonAnimationCoroutine(Symbol[] symbolDataArray)
		{
			// first step is to replace the current looping animation with the mouth-open animation and run it once
			// to start the entry

			// we need to run other coroutines that can keep track of the various parts in the animation
			yield return StartCoroutine(shoutCoroutine());
			// Runs strictly in order: the shout (6 s of waits), the fire breath (5 s), then the
			// fireball volleys.
			yield return StartCoroutine(fireCoroutine());

			yield return StartCoroutine(dragonShootingCoroutine(symbolDataArray));
		}

		private IEnumerator shoutCoroutine()
		{
			// stop the spin sound
			SoundManager.sharedManager().stopSpinSound();
			// The spin sound stopped here is crossed back in at the end of
			// dragonShootingCoroutine.
			yield return new WaitForSeconds(2.0f);
			// With loop off, the one-shot "animation" plays once, then the queued "idle" loops
			// after it.
			m_dragonSpine.loop = false;
			m_dragonSpine.state.SetAnimation(0, "animation", false);

			// after the mouth is open, it's safe to return it to idle and let it keep playing
			var loopTrackEntry = m_dragonSpine.state.AddAnimation(0, "idle", true, 0.0f);

			// play the entrance noise
			var audioSource = SoundManager.sharedManager().playEffectFromClip(dragonShout);
			yield return new WaitForSeconds(2.0f);

			//fade into background music we want to play for this

			//music
			m_dragonSpine.loop = true;
			m_dragonSpine.AnimationName = "idle";
			SoundManager.sharedManager().crossInBackgroundMusic(dragonExperienceBackgroundMusic);
			yield return new WaitForSeconds(2.0f);
		}

		private IEnumerator fireCoroutine()
		{
			// Play the shooting fire here
			m_FireObjecttop.GetComponent<PDUnity>().Play();
			m_FireObjectbottom.GetComponent<PDUnity>().Play();
			m_FireObjectleft.GetComponent<PDUnity>().Play();
			m_FireObjectright.GetComponent<PDUnity>().Play();
			yield return new WaitForSeconds(5f);
		}

		private IEnumerator dragonShootingCoroutine(Symbol[] symbolDataArray)
		{
				

			int fireBallParentCount = 0;
			int symbolArraycount = symbolDataArray.Length;
			int fireBallChildCount = 0;

			if (symbolArraycount == 6) 
			{
				float value = 2;	

			} 
			else if (symbolArraycount == 9) 
			{
				float value = 3;	
			}
			else 
			{
				float value = 4;	

			}


			List<GameObject> fireBallList = new List<GameObject>();
				
			// Fireballs fly in volleys of up to three. Each volley is one flow in this chain,
			// followed by a 2 s gap. Example: 7 special wilds give volleys of 3, 3 and 1.
			GoTweenChain ts = new GoTweenChain();
			List<GameObject> fireBallCollectionList = new List<GameObject>();
			int id = 0;
			while (symbolArraycount > 0) {
				GameObject fireBallShootObject = Instantiate (fireBallShot);
				fireBallShootObject.transform.position = m_fireLocator.transform.position;
				fireBallShootObject.SetActive (false);
				fireBallList.Add (fireBallShootObject);
				fireBallChildCount++;
				symbolArraycount--;

				// Also fires on the last symbol, so a partial final volley is still shot.
				if (fireBallChildCount == 3 || symbolArraycount == 0) {
					// this is executed after 3 fireballs are ready to shoot
					GoTweenFlow fgflow = new GoTweenFlow ();

					for (int j = 0; j < fireBallChildCount; j++) {
						// fireBallParentCount counts across all volleys, while j restarts at 0 for
						// each volley's fireballs.
						Vector3 directionVector = symbolDataArray [fireBallParentCount].gameObject.transform.position - fireBallList [j].gameObject.transform.position;

						//get the vector as a normalized
						directionVector.Normalize ();

						//get the angle of said vector. this automatically takes care of facing all 4 directions
						float angle = Mathf.Atan2 (directionVector.y, directionVector.x) * Mathf.Rad2Deg;

						//rotate the child symbol by the angle      
						fireBallList[j].gameObject.transform.rotation = Quaternion.Euler (0, 0, angle + 90);
					
						GoTween t1 = fireBallList [j].transform.positionTo (0.3f, symbolDataArray [fireBallParentCount].transform.position);
						
						// The id equals this fireball's index in fireBallCollectionList and its
						// target's index in symbolDataArray, since both advance once per fireball.
						// Both handlers look up by it.
						t1.id = id;
						fireBallCollectionList.Add (fireBallList [j]);
						t1.setOnBeginHandler (tween => {

							SoundManager.sharedManager().playEffectAndBlockForInterval(fireBallShootSound, KeyConstants.KEY_ITEM_FIREBALL_FIRE_SOUND_ID, 0.2f);

							fireBallCollectionList [tween.id].gameObject.SetActive (true);


						});
						t1.setOnCompleteHandler (tween => {

							SoundManager.sharedManager().playEffectAndBlockForInterval(dragonSpawnAnimationSound, KeyConstants.KEY_ITEM_ANIMATION_SPAWN_SOUND_ID, 0.2f);

							runFireHitAnimation(symbolDataArray [tween.id], fireBallCollectionList [tween.id]);

						});
						id++;
						// Every tween in a volley is inserted at 1.5 s, so its fireballs fly
						// together, each for 0.3 s.
						fgflow.insert (1.5f, t1);

						fireBallParentCount++;
					}
					fgflow.setOnBeginHandler(tween=>{
						m_dragonSpine.state.SetAnimation(0, "idle-01", false);
						
						// after the mouth is open, it's safe to return it to idle and let it keep playing
						var loopTrackEntry = m_dragonSpine.state.AddAnimation(0, "idle", true, 0.0f);
						
						// play the breath build-up noise
						var audioSource = SoundManager.sharedManager().playEffectFromClip(dragonBreathBuildUp);

					});
					ts.append (fgflow);
					ts.appendDelay (2f);
					fireBallChildCount = 0;
					// Cleared for the next volley. Earlier fireballs remain reachable through
					// fireBallCollectionList.
					fireBallList.Clear();
				}
			}

			// animationSequenceRoutine sets the chain's completion handler as soon as it is
			// started, in this same frame.
			ts.play();

			// standard pattern for routines with animations in them is to start a parent coroutine
			// so the animation can take as much time as it wants. this allows the state of the game
			// to remain valid even if several animations are run at the same time.
			yield return StartCoroutine(animationSequenceRoutine(ts));

			SoundManager.sharedManager().crossInSpinSound();
		}
		
		private void runFireHitAnimation(Symbol symbolHit, GameObject fireBall)
		{
			//play the hit sound
			AudioSource audioSource = SoundManager.sharedManager().playEffectFromClip(fireBallHitSound);

			// The fireball is destroyed on impact. The hit effect is removed 0.5 s later by
			// destroyFireBallRoutine.
			Destroy(fireBall);
			
			GameObject instantiateObject = null;
			GameObject itemAnimation = null;
			
			//Attach the wild item wake up
			itemAnimation = getCorrectWildAnimation(symbolHit);
			
			GameObject animateFire = null;
			animateFire = Instantiate(m_fireBallHitAnimation);
			animateFire.transform.position = symbolHit.transform.position + new Vector3(0f, 0f, 3f);
			animateFire.transform.parent = symbolHit.transform;
			
			//Destroy this object
			StartCoroutine(destroyFireBallRoutine(animateFire));
			
			//Attach the sprite spawn effect
			instantiateObject = Instantiate(itemAnimation);
			instantiateObject.transform.position = symbolHit.transform.position + new Vector3(0f, 0f, 4f);
			instantiateObject.transform.parent = symbolHit.transform;
			symbolHit.sprite.gameObject.SetActive(false);
		}
		
		private IEnumerator destroyFireBallRoutine(GameObject blowUpObject)
		{
			yield return new WaitForSeconds(0.5F);
			Destroy(blowUpObject);
		}


		/// <summary>
		/// Handles waiting for the animation to complete then turning off the particles
		/// </summary>
		/// <returns>The default coroutine.</returns>
		private IEnumerator animationSequenceRoutine(GoTweenChain chain)
		{
			// wait for the chain to be over then stop the fire particles
			bool didFinish = false;
			// This handler is the only place the fire particles stop and the only way out of the
			// wait loop below.
			chain.setOnCompleteHandler(tween =>
			                           {
				m_FireObjectbottom.GetComponent<PDUnity> ().Stop ();
				m_FireObjecttop.GetComponent<PDUnity> ().Stop ();
				m_FireObjectleft.GetComponent<PDUnity> ().Stop ();
				m_FireObjectright.GetComponent<PDUnity> ().Stop ();

				didFinish = true;

			});
			
			while(!didFinish)
			{
				yield return new WaitForEndOfFrame();
			}
			
			// pause for a moment at the end of the animation
			yield return new WaitForSeconds(2.0f);
		}
		#endregion
		
		// ============================= END ANIMATION RUNNERS AND SUPPORT METHODS ==============================
		
		#region support functions
		private bool isRegularWildAnimation(List<MatchAnySideExperienceSymbolData> symbolList)
		{
			// isSpecialWildAnimation uses the same scan, for SPECIAL_WILD.
			foreach(MatchAnySideExperienceSymbolData symbolData in symbolList)
			{
				if(symbolData.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.REGULAR_WILD)
				{
					// yep, we found it
					return true;
				}
			}
			
			// if we get here then it doesn't exist
			return false;
		}
		
		private bool isSpecialWildAnimation(List<MatchAnySideExperienceSymbolData> symbolList)
		{
			foreach(MatchAnySideExperienceSymbolData symbolData in symbolList)
			{
				if(symbolData.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD)
				{
					// yep, we found it
					return true;
				}
			}
			
			// if we get here then it doesn't exist
			return false;
		}
		
		/// <summary>
		/// Fills from the back, so the array holds the special wilds in reverse list order.
		/// Example: A, B, C give [C, B, A].
		/// </summary>
		private Symbol[] getSymbolsToWildArray(List<MatchAnySideExperienceSymbolData> symbolList)
		{
			// first figure out how long the array should be
			int count = 0;
			foreach(MatchAnySideExperienceSymbolData symbolData in symbolList)
			{
				if(symbolData.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD)
				{
					// one more changed
					count++;
				}
			}
			
			// create the array
			Symbol[] symbolDataArray = new Symbol[count];
			
			// then count down as we iterate through the symbols
			foreach(MatchAnySideExperienceSymbolData symbolData in symbolList)
			{
				if(symbolData.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD)
				{
					symbolDataArray[count - 1] = symbolData.symbol;
					count--;
				}
			}
			
			return symbolDataArray;
		}
		#endregion
	}
	#endregion
}
