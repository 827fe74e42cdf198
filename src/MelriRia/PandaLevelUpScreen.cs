/*
 * Shows a level-up popup. Construct finds the text components on the assigned GameObjects, fills
 * in the level, bonus, collect and optional max-bet values, and builds one tween chain. The chain
 * waits, animates the star while the shown level ticks from newLevel-1 to newLevel, and then
 * pulses each reward row in turn. A tap on either button while the chain runs jumps it to its end
 * state. A tap after it has finished stops and detaches the atmosphere particles and closes the
 * Screen with the stored callback. onClose uses the tween that Construct creates.
 */
using UnityEngine;
using Prime31;

namespace MelriRia {
	[RequireComponent(typeof(Screen))]
	public class PandaLevelUpScreen  : AbstarctLevelUpScreen {

		public tk2dUIItem screenButton;
		public tk2dUIItem closeButton;

		private ITextComponent levelText;
		private ITextComponent bonusAmountText;
		private ITextComponent newBetText;
		private ITextComponent collectBonusText;
		
		public GameObject levelTextObject;			// I have this objects because the text update is not affect to a
		public GameObject rewardTextObject;			// ITextComponent but to the GameObject
		public GameObject betUnlockedTextObject;
		public GameObject collectBonusTextObject;
		
		public GameObject star;
		public GameObject starGlow;
		
		public GameObject newCollectPlaceHolder;
		public GameObject rewardPlaceHolder;
		
		GameObject newBetUIObject; 
		GameObject collectBonusUIObject; 
		GameObject rewardUIAmountObject; 

		public GameObject atmosphereParticleEffect;

		private int _displayedLevel;
		/// <summary>
		/// The setter writes formatted text as well as the field, so assigning this property
		/// updates the display; levelText must already be resolved, which is why Construct calls
		/// initTextAndUIMembers first.
		/// </summary>
		public int displayedLevelProp
		{
			set
			{
				_displayedLevel = value;
				levelText.text = Tools.getNumericFormatString(value);
			}
			get{return _displayedLevel;}
		}
		
		private long _displayedBonusAmount;
		public long displayedBonusAmountProp
		{
			set
			{
				bonusAmountText.text = Tools.getNumericFormatString(value);
				_displayedBonusAmount = value;
			}
			get{return _displayedBonusAmount;}
		}

		/// <summary>
		/// Base time unit: 0.75s initial delay and star phases, 0.5625s glow shrink (3/4), 1.5s
		/// spin (x2), and 0.25s per reward pulse step (/3).
		/// </summary>
		private float ANIMATION_DURATION = 0.75f;

		/// <summary>
		/// Set either by the chain's completion handler or by the first tap; decides whether
		/// onClose skips the animation or closes the screen.
		/// </summary>
		private bool _animationFinish;

		private GoTweenChain tween;

		private void OnDestroy()
		{
			atmosphereParticleEffect = null;
		}

		void Start () 
		{
			screen = GetComponent<Screen>();

			screenButton.OnClick += onClose;
			closeButton.OnClick += onClose;
		}

		/// <summary>
		/// A tap during the animation completes the chain so every tween lands on its final values,
		/// destroys it, marks it finished and returns without closing; only the next tap closes.
		/// </summary>
		void onClose()
		{
			if (!_animationFinish)
			{
				tween.complete();
				tween.destroy();
				_animationFinish = true;

				return;
			}

			// Detaching puts the stopped particle object outside the screen's hierarchy before the
			// screen closes.
			if (atmosphereParticleEffect != null)
			{
				atmosphereParticleEffect.GetComponent<ParticleSystem>().Stop();
				atmosphereParticleEffect.transform.parent = null;
			}
			
			screen.Close( () => onCloseCallback());
		}

		public override void Construct(int newLevel, long bonusAmount, OnClose onCloseCallback)
		{
			initTextAndUIMembers();
			
			this.newLevel = newLevel;
			this.bonusAmount = bonusAmount;
			this.onCloseCallback = onCloseCallback;

			displayedBonusAmountProp = bonusAmount;						// Set the Animation texts.
			// Starts one level below so the star tween's onComplete step raises it; for newLevel
			// 12 the screen shows 11, then 12 once the star has shrunk.
			displayedLevelProp = newLevel - 1;

			collectBonusText.text = Tools.getNumericFormatString(AppEnvironment.instance.getCollectAmountForLevel(newLevel));

			// Without a bet unlock the bet row is hidden and the other rows move up;
			// GetRewardsAnimationTween checks activeSelf, so the hidden row is not pulsed.
			if (!LevelComponent.hasBetUnlock(newLevel))
			{
				removeNewMaxBetUI();
			}
			else
			{
				newBetText.text = Tools.getNumericFormatString(LevelComponent.getMaxBetForLevel(newLevel));
			}

			startLevelUpExperience();
		}
			
		private void removeNewMaxBetUI()
		{
			newBetUIObject.SetActive(false);

			collectBonusUIObject.transform.position = newCollectPlaceHolder.transform.position; // Put the collect UI take the have the position of the bet UI
			rewardUIAmountObject.transform.position = rewardPlaceHolder.transform.position; 	// Put the bonus UI take the have the position of the collect UI
		}

		private void startLevelUpExperience()
		{
			// Sequence: 0.75s delay, the 1.5s star flow, then the reward pulses; completion is the
			// only place the flag is set without a tap.
			tween = new GoTweenChain();
			tween.appendDelay(ANIMATION_DURATION);

			tween.append(GetLevelAnimationTween());
			
			tween.append(GetRewardsAnimationTween());

			tween.setOnCompleteHandler(tween =>
			{
				_animationFinish = true;
			});

			tween.play();
		}

		private AbstractGoTween GetRewardsAnimationTween()
		{
			GoTweenChain rewardAnimationTween = new GoTweenChain();

			// Each row gets a 0.01s z move, then grows and shrinks back over 0.25s each, so a row
			// takes about 0.51s and three rows take about 1.53s.
			if (newBetUIObject.activeSelf)
			{
				GoTweenChain betTween = rewardAnimationTween.append(newBetUIObject.transform.localPositionTo(0.01f, new Vector3(newBetUIObject.transform.localPosition.x, newBetUIObject.transform.localPosition.y, -2f)));	// Lift up the object for make let the other objects below
				rewardAnimationTween.append(newBetUIObject.transform.scaleTo(ANIMATION_DURATION/3f, new Vector3(1.4f, 1.4f, 1f)));
				rewardAnimationTween.append(newBetUIObject.transform.scaleTo(ANIMATION_DURATION/3f, new Vector3(1f, 1f, 1f)));
			}

			// Rows move to z -2, -2.5 and -3 in turn, so each later row ends up closer to the
			// camera than the one before.
			GoTweenChain collectBonusPosition = rewardAnimationTween.append(collectBonusUIObject.transform.localPositionTo(0.01f, new Vector3(collectBonusUIObject.transform.localPosition.x, collectBonusUIObject.transform.localPosition.y, -2.5f)));	// Lift up the object for make let the other objects below
			rewardAnimationTween.append(collectBonusUIObject.transform.scaleTo(ANIMATION_DURATION/3f, new Vector3(1.5f, 1.5f, 1f)));
			rewardAnimationTween.append(collectBonusUIObject.transform.scaleTo(ANIMATION_DURATION/3f, new Vector3(1f, 1f, 1f)));

			GoTweenChain rewardsTweenPosition = rewardAnimationTween.append(rewardUIAmountObject.transform.localPositionTo(0.01f, new Vector3(rewardUIAmountObject.transform.localPosition.x, rewardUIAmountObject.transform.localPosition.y, -3f)));	// Lift up the object for make let the other objects below
			rewardAnimationTween.append(rewardUIAmountObject.transform.scaleTo(ANIMATION_DURATION/3f, new Vector3(1.4f, 1.4f, 1f)));
			rewardAnimationTween.append(rewardUIAmountObject.transform.scaleTo(ANIMATION_DURATION/3f, new Vector3(1f, 1f, 1f)));

			return rewardAnimationTween;
		}

		/// <summary>
		/// Runs four tweens in parallel: the star shrinks to 0.1 over 0.75s, bumps the level, then
		/// regrows to 1 over 0.75s; the glow shrinks to 0.2 over 0.5625s and grows back to 1 from
		/// 0.75s to 1.5s; the star spins 1080 degrees, three turns, over 1.5s.
		/// </summary>
		private AbstractGoTween GetLevelAnimationTween()
		{
			GoTweenConfig scaleConfig = new GoTweenConfig();
			ScaleTweenProperty scaleProp = new ScaleTweenProperty(new Vector3(.1f, .1f, 1f));
			scaleConfig.addTweenProperty(scaleProp);
			GoTween starTween = new GoTween(star.transform, ANIMATION_DURATION, scaleConfig,
			onComplete : delegate (AbstractGoTween tween) {
				displayedLevelProp += 1;
			});

			GoTweenChain starTweenChain = new GoTweenChain();
			starTweenChain.append(starTween);

			starTweenChain.append(star.transform.scaleTo(ANIMATION_DURATION, new Vector3(1f, 1f, 1f)));

			GoTweenFlow iconAnimations = new GoTweenFlow();

			iconAnimations.insert(0.0f, starTweenChain);
			iconAnimations.insert(0.0f, starGlow.transform.scaleTo(ANIMATION_DURATION * 3/4, new Vector3(.2f, .2f, 1f)));

			iconAnimations.insert(0.0f, star.transform.localRotationTo(ANIMATION_DURATION * 2, new Vector3(0f, 0f, 1080), true));

			iconAnimations.insert(ANIMATION_DURATION, starGlow.transform.scaleTo(ANIMATION_DURATION, new Vector3(1f, 1f, 1f)));
			
			return iconAnimations;
		}

		/// <summary>
		/// Each assigned object must carry a component implementing ITextComponent. The parent of
		/// each text object is treated as the row that gets hidden, moved and scaled.
		/// </summary>
		private void initTextAndUIMembers()
		{
			newBetText = betUnlockedTextObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
			levelText = levelTextObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
			collectBonusText = collectBonusTextObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
			bonusAmountText = rewardTextObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
			
			newBetUIObject = newBetText.gameObject.transform.parent.gameObject;
			collectBonusUIObject = collectBonusText.gameObject.transform.parent.gameObject;
			rewardUIAmountObject = bonusAmountText.gameObject.transform.parent.gameObject;
		}
		
	}
}
