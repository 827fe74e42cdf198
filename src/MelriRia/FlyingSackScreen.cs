/*
 * Runs the flying-sack bonus. The sack carries a coin around the screen, and when the player
 * presses close the coin drops to a target and the win is shown. Awake reads the screen edges from
 * the main camera and hooks up the close button. Callers then pass in the coin target, the coin
 * amount and a closed callback before calling StartMoving. Movement is a chain in which each
 * finished tween restarts moveToNextPosition until isClosing is set. startEndSequence sets that
 * flag, and a timed coroutine then flies the sack off-screen, moves the coin along a spline, shows
 * the amount and, after four seconds, closes and reports the amount through the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {

	[RequireComponent(typeof(MelriRia.Screen))]
	public class FlyingSackScreen: MonoBehaviour, IFlyingSackScreen {
		public const string FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG = "seen flying sack instructions";

		/// <summary>
		/// After this many random moves, every further target is the screen centre.
		/// </summary>
		public const int k_MAXIMUM_SACK_MOVEMENTS = 10;

        public tk2dUIItem m_CloseButton;
		public tk2dTextMesh scoreText;
		public AudioClip m_WinSound;
		public GameObject m_SackObject;
		public GameObject m_CoinObject;
		public AudioClip backGroundSound;
		public AudioClip thrustSound;
		public AudioClip pressedSound;
		public AudioClip shakeSound;
		public AudioClip explosionSound;


		//Path Warning pink color for passing to the machine
		public GoDummyPath m_CoinPath;

		public ParticleSystem m_Particle;
        public SpriteRenderer m_DarkLayerSprite;
		public SpriteRenderer m_SackSprite;
        public GameObject m_instructionsScreen;
		//Local variables

		private AudioSource backGroundSoundSource;
		private AudioSource loopSoundSource;
		private Vector3 coinOnScreenPosition;
		private Vector3 coinTargetPosition;
		private float duration;
        private System.Random rndGenerator;
		private long coinsToShow;
		private int sackMovements;
		private MelriRia.Screen screenRepresentation;
		/// <summary>
		/// Set in Awake to world points at the middle of the left, right, top and bottom screen
		/// edges. They are used for spawn points, tween speeds and the fly-off distance.
		/// </summary>
		private Vector3 rightCenterMovementBoundary;
		private Vector3 leftCenterMovementBoundary;
		private Vector3 topMovementBoundary;
		private Vector3 bottomMovementBoundary;
		private Vector3 downRandomMovementBoundary;
		/// <summary>
		/// Full sprite size, i.e. twice the bounds extents, so spawn points start one sack width or
		/// height beyond the edge.
		/// </summary>
		private float SackObjectHeight;
		private float SackObjectWidth;
		private float tweenDuration;
        private GoTween m_tweenMovement;
        private Action<long, bool> m_OnClosedAction;
		private bool isClosing;
		private Animator sackAnimation;
		/// <summary>
		/// Facing direction. It starts false, chooseNextDirection updates it, and endFlyMovement
		/// uses it to decide which side the sack exits.
		/// </summary>
		private bool isMovingRight;
		private GoSpline pathHolderClone;

		void Awake(){
			SoundManager.sharedManager().stopSpinSound();
			screenRepresentation = GetComponent<MelriRia.Screen> ();
			scoreText.gameObject.SetActive (false);
			duration = 1f;
			coinsToShow = 0;
			isClosing = false;
			coinsToShow = 0;
			sackMovements = 0;
			// ViewportToWorldPoint maps 0..1 viewport coordinates to world space, so these follow
			// the current camera and aspect ratio.
			leftCenterMovementBoundary = Camera.main.ViewportToWorldPoint (new Vector3 (0f, 0.5f, 0));
			rightCenterMovementBoundary = Camera.main.ViewportToWorldPoint (new Vector3 (1f, 0.5f, 0));
			topMovementBoundary = Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 1f, 0));
			bottomMovementBoundary = Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 0f, 0));
			SackObjectHeight = SackObjectHeight = m_SackSprite.bounds.extents.y * 2;
			SackObjectWidth = SackObjectWidth = m_SackSprite.bounds.extents.x * 2;
			rndGenerator = new System.Random ();
			m_CloseButton.OnClick += startEndSequence;
			sackAnimation = m_SackObject.GetComponent<Animator>();
           
            // On the very first run the key is missing: the instructions stay visible and the flag
            // is written. On later runs the flag equals "True", so the instructions are hidden.
            if (PlayerPreferencesWriter.HasKey(FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG))
            {
                if (PlayerPreferencesWriter.GetString(FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG) == bool.TrueString)
                {
                    m_instructionsScreen.SetActive(false); 
                }
            }
            else //Independentemente do que for selecionado, não aparece mais esse screen
            {
                PlayerPreferencesWriter.SetString(FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG, bool.TrueString);
                PlayerPreferencesWriter.Save();
            }
        }

		void startEndSequence(){
            // The flag makes repeated clicks harmless and also stops moveToNextPosition from
            // scheduling further moves.
            if (!isClosing)
            {
                m_instructionsScreen.SetActive(false);
                isClosing = true;
                // Stopping by name works here because StartMoving starts this routine by its
                // string name.
                StopCoroutine("startMovementRoutine");
                if (m_tweenMovement != null) m_tweenMovement.clearTweenProperties();
                Vector3 pos = m_SackObject.gameObject.transform.position;
                // Uses the string overload so the coroutine gets the sack position as its single
                // argument.
                StartCoroutine("endSequence", pos);
            }

		}

		IEnumerator endSequence(Vector3 position){
			if (backGroundSoundSource != null) SoundManager.sharedManager ().StopEffectLooped (backGroundSoundSource);
			SoundManager.sharedManager ().playEffect (pressedSound);
			// Detaching first lets the coin stay behind while the sack flies away.
			removeCoinFromFly ();
			endFlyMovement (1.5f);
			// The coin moves for 0.7 s while the sack exits over 1.5 s. The 4 s wait covers both
			// and most of the 3 s win display.
			startCoinMovement (0.7f);

			yield return new WaitForSeconds(4f);

			onClose ();
		}

		void removeCoinFromFly(){
			m_CoinObject.transform.parent = null;
		}

		void endFlyMovement(float duration){
			// The thrust fade lasts 1.5 times the flight (2.25 s for 1.5 s), and the completion
			// callback stops the loop once the flight ends.
			if (loopSoundSource != null) SoundManager.sharedManager().FadeSource(loopSoundSource, duration*1.5f);
			Vector3 nextPos;
			// One full screen width past the edge in the facing direction, so the sack ends well
			// off-screen.
			float distanceX = rightCenterMovementBoundary.x - leftCenterMovementBoundary.x;

			if (isMovingRight) {
				nextPos = new Vector3 (rightCenterMovementBoundary.x + distanceX, rightCenterMovementBoundary.y, m_SackObject.transform.position.z);
			} else {
				nextPos = new Vector3 (leftCenterMovementBoundary.x - distanceX, leftCenterMovementBoundary.y, m_SackObject.transform.position.z);
			}
				
			GoTweenConfig config = new GoTweenConfig ()
				.positionTo (nextPos, false)
				.setEaseType (GoEaseType.Linear);

			GoTween t = new GoTween (m_SackObject.transform, duration, config, delegate(AbstractGoTween tween) {
				if (loopSoundSource != null) SoundManager.sharedManager().StopEffectLooped (loopSoundSource);

			});

			Go.addTween (t);
			
		}

		void startCoinMovement(float duration){
			List<Vector3> nodes = m_CoinPath.nodes;
			// Node 0 starts at the coin. Node 1 keeps its own height but takes node 0's x, so the
			// path leaves the coin vertically before curving to the target in the last node.
			nodes [0] = new Vector3 (m_CoinObject.transform.position.x ,m_CoinObject.transform.position.y, m_CoinObject.transform.position.z);
			nodes [1] = new Vector3 (nodes [0].x, nodes [1].y, m_CoinObject.transform.position.z);
			nodes [nodes.Count - 1] = new Vector3 (coinTargetPosition.x, coinTargetPosition.y, m_CoinObject.transform.position.z);
			pathHolderClone = new GoSpline (nodes, false);
			pathHolderClone.buildPath();
			Coroutine c1 = StartCoroutine (coinMovementGenerator (duration));
		}

		IEnumerator coinMovementGenerator(float coinMovementDuration){
			// Steps are a whole number of seconds times 60. For 0.7 s that is ceil(0.7)=1, so 60
			// steps of about 0.0117 s each, with t rising by 1/60 per step.
			int coinFrameIncrements = (int)(Math.Ceiling (coinMovementDuration) * 60);
			float waitAmmount = (float)(coinMovementDuration / coinFrameIncrements);
			float t = 0.0f;
			float inc = 1f / coinFrameIncrements;

			for (int i = 0; i < coinFrameIncrements; i++) {
				yield return new WaitForSeconds (waitAmmount);
				m_CoinObject.transform.position = pathHolderClone.getPointOnPath (t);
				t += inc;
				// Clamping keeps float accumulation from sampling the spline past its end.
				if (t > 1.0) {
					t = 1.0f;
				}
			}

			// The coin's final position is where the score text appears in showWin.
			coinOnScreenPosition = m_CoinObject.transform.position;
			m_CoinObject.SetActive (false);
			showWin (coinsToShow);
		}

		void Start () {
			
		}
			
		//External methods
		public void informAboutCoinTargetPosition (Vector3 targetPosition){
			// The target takes the sack's z so the coin path stays in the sack's depth plane.
			coinTargetPosition = new Vector3 (targetPosition.x, targetPosition.y, m_SackObject.gameObject.transform.position.z);
		}

		public void StartMoving(){
			Coroutine c1 = StartCoroutine ("startMovementRoutine", getStartingPosition());
		}

        public void setOnClosedAction(Action<long, bool> action)
        {
            m_OnClosedAction = action;
        }

        public void setInitialCoinAmount(long coinAmount, int totalBet)
        {
			coinsToShow = coinAmount;
		}

		//Local class methods

		private Vector3 getStartingPosition(){
			// Next(1, 5) returns 1 to 4: left, top, right or bottom, each offset by the sack's
			// size so it enters from off-screen.
			int point = rndGenerator.Next (1, 5);
			Vector3 startingPosition = new Vector3 (0, 0, 0);
			switch (point) {
			case 1:
				startingPosition =  new Vector3(leftCenterMovementBoundary.x -SackObjectWidth, leftCenterMovementBoundary.y, transform.position.z);
				break;
			case 2:
				startingPosition = new Vector3(topMovementBoundary.x , topMovementBoundary.y + SackObjectHeight, transform.position.z);
				break;
			case 3:
				startingPosition = new Vector3 (rightCenterMovementBoundary.x + SackObjectWidth, rightCenterMovementBoundary.y, transform.position.z);
				break;
			case 4:
				startingPosition = new Vector3 (bottomMovementBoundary.x, bottomMovementBoundary.y - SackObjectHeight, transform.position.z);
				break;
			default:
				break;
			}
			return startingPosition;
		}

		IEnumerator startMovementRoutine(Vector3 startingPosition){
			m_Particle.Play ();

			if (sackAnimation != null) {
				// Triggered only when the sack has an Animator.
				sackAnimation.SetTrigger ("trigger_sack_float_jump_1");
			}
			yield return new WaitForSeconds (0.5f);
			//the time for the particle to be seen
			backGroundSoundSource = SoundManager.sharedManager().PlayEffectLooped(backGroundSound);
			yield return new WaitForSeconds (1f);
			loopSoundSource = SoundManager.sharedManager ().PlayEffectLooped (thrustSound);

			startMovement(startingPosition);
		}

		/// <summary>
		/// Places the sack at its off-screen spawn point and starts the move chain.
		/// </summary>
		void startMovement(Vector3 startingPosition){
			m_SackObject.transform.position = startingPosition;
			Coroutine c1 = StartCoroutine(moveToNextPosition ());
		}

		/// <summary>
		/// When the new direction differs from the current facing, the sprite's x scale is flipped
		/// with a 0.2 s tween and the facing is toggled. Otherwise nothing changes.
		/// </summary>
		void chooseNextDirection(bool isNextMoveDirectionIsRight){
			float scaleSize = m_SackSprite.transform.localScale.x;
			if (isMovingRight && !isNextMoveDirectionIsRight) {
				GoTween tween = m_SackSprite.transform.scaleTo (0.2f, new Vector3 (scaleSize * -1, 1, 1));
				isMovingRight = !isMovingRight;
			} else if (!isMovingRight && isNextMoveDirectionIsRight) {
				GoTween tween =  m_SackSprite.transform.scaleTo (0.2f, new Vector3 (scaleSize * -1, 1, 1));
				isMovingRight = !isMovingRight;
			}
		}

		IEnumerator moveToNextPosition(){
			if (!isClosing) {
				Vector3 nextPosition = getNextPosition ();
				bool isNextMoveDirectionIsRight = m_SackObject.transform.position.x < nextPosition.x;
				chooseNextDirection (isNextMoveDirectionIsRight);
				// Yields one frame after the flip starts and before the move tween is created.
				yield return new WaitForSeconds (0);
				GoTweenConfig config = new GoTweenConfig ()
					.positionTo (nextPosition, false)
					.setEaseType (GoEaseType.CubicInOut);
				
				// The completion callback restarts this coroutine by name, which forms the loop.
				// isClosing is checked again because closing can happen mid-tween.
				m_tweenMovement = new GoTween (m_SackObject.transform, duration, config, delegate(AbstractGoTween tween) {
					if (!isClosing) {
						Coroutine c1 = StartCoroutine ("moveToNextPosition");
					}
				});
				
				Go.addTween (m_tweenMovement);
			} else {
				// Reached only when the chain resumes after closing began. It pauses whatever
				// tween is still held.
				if (m_tweenMovement != null) m_tweenMovement.pause();
			}
		}

		Vector3 getNextPosition(){
			Vector3 rndPosition;
			float horizontalBoundaryDistance = rightCenterMovementBoundary.x - leftCenterMovementBoundary.x;
			float verticalBoundaryDistance = topMovementBoundary.y - bottomMovementBoundary.y;
			if (sackMovements < k_MAXIMUM_SACK_MOVEMENTS) {

				float randomWidth = 0f;
				float randomHeight = 0f;
				// Next(100, 901)/1000 gives 0.1 to 0.9 of the viewport, keeping targets away from
				// the edges.
				randomWidth = rndGenerator.Next (100, 901) / 1000.0f;;
				randomHeight = rndGenerator.Next (100, 901) / 1000.0f;
				rndPosition = Camera.main.ViewportToWorldPoint (new Vector3 (randomWidth, randomHeight, 0));

				float distanceToTargetX = Math.Abs (rndPosition.x - m_SackObject.transform.position.x);
				float distanceToTargetY = Math.Abs (rndPosition.y - m_SackObject.transform.position.y);

				//Depending on the distance main speed will be chosen
				if (distanceToTargetX > distanceToTargetY) {
					duration = (distanceToTargetX / horizontalBoundaryDistance) * 5;
				} else {
					duration = (distanceToTargetY / verticalBoundaryDistance) * 3;
				}

				//When mathematical calculations are to slow we have to assure some logic
				if (duration < 1) {
					duration = 1.5f;
				}
				// Only random moves count. After ten of them the centre target is used and
				// duration keeps its last value.
				sackMovements++;
			} else {
				rndPosition = Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 0.5f, 0));
			}

			//Keeping the z unchanged so that the object is always at the same space
			rndPosition.z = transform.position.z;
			return rndPosition;

		}

		/// <summary>
		/// Restores the spin sound that Awake stopped, closes the screen, and reports coinsToShow
		/// with true to the registered callback, if any.
		/// </summary>
		public void onClose() {
			SoundManager.sharedManager().playSpinSound();
            screenRepresentation.Close();

            if (m_OnClosedAction != null)
            {
                m_OnClosedAction.Invoke(coinsToShow, true);
            }

        }


		void showWin (long amount){
			fadeOutDarkScreen (3f);
			SoundManager.sharedManager ().playEffect (m_WinSound);
			// The amount appears where the coin finished its path.
			scoreText.transform.position = coinOnScreenPosition;
			scoreText.gameObject.SetActive (true);
			scoreText.text = "$" + amount;

			GoTweenConfig mainTween = new GoTweenConfig ()
				.setEaseType (GoEaseType.ExpoInOut);
					
			mainTween
				.addTweenProperty (new PositionTweenProperty (new Vector3 (0f, 100f, 0f), true, true));
			
			mainTween
				.setEaseType (GoEaseType.QuadOut);

			GoTween t = new GoTween (scoreText.transform, 3f, mainTween, delegate(AbstractGoTween tween) {
				scoreText.gameObject.SetActive(false);
				
			});
			
			Go.addTween (t);
		}

		void fadeOutDarkScreen(float duration){
			GoTweenConfig imageFadeOut;
			imageFadeOut = new GoTweenConfig ()
				.setEaseType (GoEaseType.SineIn)
					.addTweenProperty (new ColorTweenProperty ("_Color", new Color (m_DarkLayerSprite.color.r, m_DarkLayerSprite.color.g, m_DarkLayerSprite.color.b, 0), false));

			GoTween t = new GoTween (m_DarkLayerSprite, duration, imageFadeOut);
			
			Go.addTween (t);
		}
	}

}
