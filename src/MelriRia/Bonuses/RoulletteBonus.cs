/*
 * Runs a roulette-style bonus round that shows a preset win amount as a base score times a
 * multiplier. StartBonus stores the amount and the completion callback. Display resets the round's
 * flags, splits the amount into a score and multiplier pair, and starts an idle pulse on the spin
 * button. A tap on that button, detected in Update, spins the outer ring toward the score's angle
 * and launches the ball while the inner ring turns; once the inner ring stops, the matching
 * multiplier spikes become triggers. A spike entry shows the product, a 15-second timeout lets
 * Update release a late ball by opening the middle protection, and a 20-second timer from the tap
 * closes the screen and reports the amount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MelriRia.Bonuses;
using SmartLocalization;
using UnityEngine;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// Needs a Screen component on the same object; Display fetches it and EndRoutine closes it.
    /// </summary>
    [RequireComponent(typeof(Screen))]
    public class RoulletteBonus : AbstractBonus
    {
        /// <summary>
        /// Completion callback from StartBonus, invoked with _scoreToWin once the screen has
        /// closed.
        /// </summary>
        private Action<int> _onAnimationEnd;
        private Screen _screen;
        public GameObject Spikes;
        public GameObject Numbers;
        public GameObject OuterRing;
        /// <summary>
        /// Fetched in Display; the displayedScoreProp setter writes into it, so Display must run
        /// before any score tween.
        /// </summary>
        private tk2dTextMesh _scoreText;
        /// <summary>
        /// Holds the RoulletteBall whose OnEnterSpike event drives scoring and whose position and
        /// center of gravity the raycasts use.
        /// </summary>
        public GameObject BallController;
        public GameObject RoullletteSpinButton;
        public GameObject ScoreTextObject;
        public GameObject NeedleEmitter;
        public GameObject MiddleProtection;

        /// <summary>
        /// Each multiplier has a lower and an upper spike; only the pair matching
        /// _rouletteMultiplier lights up, becomes a trigger and is accepted by
        /// isBallAboveOpenMultiplier.
        /// </summary>
        public GameObject SpikeX1Lower;
        public GameObject SpikeX2Lower;
        public GameObject SpikeX3Lower;
        public GameObject SpikeX4Lower;
        public GameObject SpikeX1Upper;
        public GameObject SpikeX2Upper;
        public GameObject SpikeX3Upper;
        public GameObject SpikeX4Upper;

        public AudioClip BackgroundMusic;
        public AudioClip BallLoop;
        public AudioClip BallEnteredSpikeSound;
        public AudioClip ClickSound;
        public AudioClip WinSound;
        public AudioClip WheelRoll;
        public AudioClip cashOut;

        private Animator _animator;
        /// <summary>
        /// Set on the first spike entry; it blocks repeat handling in BallEnteredSpike and keeps
        /// the timeout from setting _forceEnd.
        /// </summary>
        private bool _hitSpike;
        /// <summary>
        /// Set by the first spin tap so Update ignores later taps.
        /// </summary>
        private bool _spinButtonHit;
        /// <summary>
        /// Target value the displayed counter tweens toward.
        /// </summary>
        private int _score;
        /// <summary>
        /// Backing value of displayedScoreProp, i.e. what the counter currently shows.
        /// </summary>
        private int _scoreProp;
        private AudioSource _ballLoopSource;
        /// <summary>
        /// Edge flag for Update: it becomes true once the ball is seen away from the open spikes,
        /// so the middle opens only when the ball then arrives over them.
        /// </summary>
        private bool _isBallAboveMultiplierPointHit;
        /// <summary>
        /// Set by ForceEndGameRoutine when the ball has not reached a spike in time.
        /// </summary>
        private bool _forceEnd;
        /// <summary>
        /// Keeps the middle protection from being opened more than once.
        /// </summary>
        private bool _middleProtectionOpened;
        /// <summary>
        /// Amount passed back to the callback; it is reported as given even when no score and
        /// multiplier pair matches it.
        /// </summary>
        private int _scoreToWin; 

        /// <summary>
        /// Chosen by GetDenominators; when a pair exists, score times multiplier equals
        /// _scoreToWin.
        /// </summary>
        private RoulletteScore _rouletteScore;
        private RoulletteMultiplier _rouletteMultiplier;

        /// <summary>
        /// Tween target for setScore, which looks it up by the name "displayedScoreProp", so
        /// renaming it breaks the counter animation; each set reformats the score text.
        /// </summary>
        public int displayedScoreProp
        {
            get
            {
                return _scoreProp;
            }

            set
            {
                _scoreProp = value;
                _scoreText.text = Tools.getNumericFormatString(value);
            }
        }

        /// <summary>
        /// Entry point: remember the amount and the callback, then build the round.
        /// </summary>
        public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
        {
            _scoreToWin = scoreAmount;
            _onAnimationEnd = onBonusEnd;
            Display(scoreAmount);
        }

        public void Display(int winAmount)
        {
            // Caches components the rest of the round relies on; nothing else fills these fields.
            _screen = GetComponent<Screen>();
            _scoreText = ScoreTextObject.GetComponent<tk2dTextMesh>();
            _animator = GetComponent<Animator>();

            NeedleEmitter.GetComponent<ParticleSystem>().enableEmission = false;

            SoundManager.sharedManager().crossInSpinSound();

            _score = 0;
            _scoreProp = 0;

            BallController.SetActive(false);
            // The ball's spike event is the only path into BallEnteredSpike.
            BallController.GetComponent<RoulletteBall>().OnEnterSpike += BallEnteredSpike;

            _spinButtonHit = false;
            _hitSpike = false;
            _forceEnd = false;
            _isBallAboveMultiplierPointHit = false;
            _middleProtectionOpened = false;

            // Picks the score segment and multiplier; e.g. 150 can become 150×1, 75×2 or 50×3.
            GetDenominators(winAmount, out _rouletteScore, out _rouletteMultiplier);

            BallController.SetActive(false);

            //Switch off particle emitters
            SpikeX1Lower.GetComponentInChildren<ParticleSystem>().enableEmission = false;
            SpikeX2Lower.GetComponentInChildren<ParticleSystem>().enableEmission = false;
            SpikeX3Lower.GetComponentInChildren<ParticleSystem>().enableEmission = false;
            SpikeX4Lower.GetComponentInChildren<ParticleSystem>().enableEmission = false;
            SpikeX1Upper.GetComponentInChildren<ParticleSystem>().enableEmission = false;
            SpikeX2Upper.GetComponentInChildren<ParticleSystem>().enableEmission = false;
            SpikeX3Upper.GetComponentInChildren<ParticleSystem>().enableEmission = false;
            SpikeX4Upper.GetComponentInChildren<ParticleSystem>().enableEmission = false;
            //End parcticle emitters

            PassiveSpinButtonAnimation();

            SoundManager.sharedManager().crossInBackgroundMusic(BackgroundMusic);
        }

        // Use this for initialization
        void Start()
        {

        }

        /// <summary>
        /// Both wheel starts run in the same callback after the button press animation; the outer
        /// ring settles the score, and the inner ring with the ball settles the multiplier.
        /// </summary>
        private void StartScoreLogic()
        {
            RotateOuterWheel();
        }

        private void StartMultiplierLogic()
        {
            RotateInnerWheel();
        }

        private void RotateOuterWheel()
        {
            // Int Range excludes its max, so this gives 5 to 9 full turns; e.g. 7 turns toward
            // Score50 gives 7*360+57 = 2577 degrees, so the ring ends at that segment's angle
            // whatever the turn count.
            int randomTurns = UnityEngine.Random.Range(5, 10);
            int slutAngle = randomTurns * 360 + GetAngleForScore(_rouletteScore);
            // Ten-second bounce-out spin; on completion it shows the base score and stops the
            // animator flag and needle effect started below.
            GoTween numbersTweenOuter = new GoTween(OuterRing.transform, 10f, new GoTweenConfig().addTweenProperty(new RotationTweenProperty(new Vector3(0f, 0f, slutAngle), true, true)).setEaseType(GoEaseType.BounceOut),
                (tween) =>
                {
                    setScore((int)_rouletteScore);

                    _animator.SetBool("RotateOuterScore", false);
                    NeedleEmitter.GetComponent<ParticleSystem>().enableEmission = false;
                }
            );
            
            Go.addTween(numbersTweenOuter);
            // The animator flag and needle emission stay on only while the outer ring turns.
            _animator.SetBool("RotateOuterScore", true);
            NeedleEmitter.GetComponent<ParticleSystem>().enableEmission = true;
        }

        private void PlayBallLoopSound()
        {
            // Keeps the returned source so BallEnteredSpike can stop this loop.
            _ballLoopSource = SoundManager.sharedManager().PlayEffectLooped(BallLoop);
        }

        private void RotateInnerWheel()
        {
            // The ball stays inactive until now; activating it and pushing it sideways starts its
            // run around the wheel.
            BallController.SetActive(true);
            BallController.GetComponent<RoulletteBall>().ObjectBody.AddForce(new Vector2(10000000f, 0f));

            GoTweenConfig debugConf = new GoTweenConfig();
            // Random z rotation for the number ring; the same vector is reused in the completion
            // callback.
            var rotation = new Vector3(0f, 0f, UnityEngine.Random.Range(-3000, -9000));
            RotationTweenProperty tweenPropertyRotation = new RotationTweenProperty(rotation, true, true);
            GoTweenConfig numbers = debugConf.addTweenProperty(tweenPropertyRotation).setEaseType(GoEaseType.BounceOut);

            // Fifteen-second spin of the numbers; on completion the spikes are turned by the same
            // rotation in one step and the target spikes are opened, so they become triggers only
            // after the inner ring stops.
            GoTween numbersTween = new GoTween(Numbers.transform, 15f, debugConf,
            (tween) =>
            {
                Spikes.transform.Rotate(rotation);
                SwitchOffColliderForMultiplier();
            }
            );
            Go.addTween(numbersTween);
        }

        private void BallEnteredSpike()
        {
            // Only the first entry counts; later events are ignored.
            if (!_hitSpike)
            {
                _hitSpike = true;
                // Lights both spikes of the chosen multiplier.
                switch (_rouletteMultiplier)
                {
                    case RoulletteMultiplier.Times1:
                        SpikeX1Lower.GetComponentInChildren<ParticleSystem>().enableEmission = true;
                        SpikeX1Upper.GetComponentInChildren<ParticleSystem>().enableEmission = true;
                        break;
                    case RoulletteMultiplier.Times2:
                        SpikeX2Lower.GetComponentInChildren<ParticleSystem>().enableEmission = true;
                        SpikeX2Upper.GetComponentInChildren<ParticleSystem>().enableEmission = true;
                        break;
                    case RoulletteMultiplier.Times3:
                        SpikeX3Lower.GetComponentInChildren<ParticleSystem>().enableEmission = true;
                        SpikeX3Upper.GetComponentInChildren<ParticleSystem>().enableEmission = true;
                        break;
                    case RoulletteMultiplier.Times4:
                        SpikeX4Lower.GetComponentInChildren<ParticleSystem>().enableEmission = true;
                        SpikeX4Upper.GetComponentInChildren<ParticleSystem>().enableEmission = true;
                        break;
                }
                SoundManager.sharedManager().StopEffectLooped(_ballLoopSource);
                SoundManager.sharedManager().playEffect(BallEnteredSpikeSound);
                // Shows the full product, e.g. Score25 with Times4 gives 100; the casts work
                // because enum values equal their numbers.
                setScore((int)_rouletteScore * (int)_rouletteMultiplier);
            }
        }

        /// <summary>
        /// Turns both spikes of the chosen multiplier into triggers and clears their tag;
        /// isBallAboveOpenMultiplier later looks for that trigger state.
        /// </summary>
        private void SwitchOffColliderForMultiplier()
        {
            switch (_rouletteMultiplier)
            {
                case RoulletteMultiplier.Times1:
                    SpikeX1Lower.GetComponent<PolygonCollider2D>().isTrigger = true;
                    SpikeX1Upper.GetComponent<PolygonCollider2D>().isTrigger = true;

                    SpikeX1Lower.gameObject.tag = "Untagged";
                    SpikeX1Upper.gameObject.tag = "Untagged";
                    break;
                case RoulletteMultiplier.Times2:
                    SpikeX2Lower.GetComponent<PolygonCollider2D>().isTrigger = true;
                    SpikeX2Upper.GetComponent<PolygonCollider2D>().isTrigger = true;

                    SpikeX2Lower.gameObject.tag = "Untagged";
                    SpikeX2Upper.gameObject.tag = "Untagged";
                    break;
                case RoulletteMultiplier.Times3:
                    SpikeX3Lower.GetComponent<PolygonCollider2D>().isTrigger = true;
                    SpikeX3Upper.GetComponent<PolygonCollider2D>().isTrigger = true;

                    SpikeX3Lower.gameObject.tag = "Untagged";
                    SpikeX3Upper.gameObject.tag = "Untagged";
                    break;
                case RoulletteMultiplier.Times4:
                    SpikeX4Lower.GetComponent<PolygonCollider2D>().isTrigger = true;
                    SpikeX4Upper.GetComponent<PolygonCollider2D>().isTrigger = true;

                    SpikeX4Lower.gameObject.tag = "Untagged";
                    SpikeX4Upper.gameObject.tag = "Untagged";
                    break;
            }
        }

        /// <summary>
        /// Degree offset for each score segment, added after the full turns in RotateOuterWheel; an
        /// unlisted value yields 0.
        /// </summary>
        private int GetAngleForScore(RoulletteScore score)
        {
            switch (score)
            {
                case (RoulletteScore.Score10):
                    return 11;
                case (RoulletteScore.Score25):
                    return 34;
                case (RoulletteScore.Score50):
                    return 57;
                case (RoulletteScore.Score75):
                    return 79;
                case (RoulletteScore.Score100):
                    return 101;
                case (RoulletteScore.Score125):
                    return 124;
                case (RoulletteScore.Score150):
                    return 146;
                case (RoulletteScore.Score175):
                    return 170;
            }

            return 0;
        }

        private void Update()
        {
            GameObject CenterOfGravity = BallController.GetComponent<RoulletteBall>().ObjectCenterOfGravity;

            // Draws a scene-view debug line each frame; it has no effect on play.
            Debug.DrawRay(new Vector3(BallController.transform.position.x, BallController.transform.position.y, -4.0f), 
                new Vector3(CenterOfGravity.transform.position.x, CenterOfGravity.transform.position.y, -4.0f));

            if (Input.GetMouseButtonDown(0))
            {
                Vector2 touchPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                // A zero-direction ray returns the collider under the tapped world point.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(touchPos), Vector2.zero);

                if (hit)
                {
                    GameObject hitObject = hit.collider.gameObject;
                    // Taps count only until the spin button is first hit.
                    if (!_spinButtonHit)
                    {
                        if (hitObject == RoullletteSpinButton)
                        {
                            HitSpinButton();
                        }
                    }
                }
            }

            // Runs only after the timeout fired without a spike hit, and stops once the middle has
            // opened.
            if (_forceEnd)
            {
                if (!_middleProtectionOpened)
                {
                    // The ball must first be seen away from the open spikes, which sets the flag;
                    // the first later frame with it over them opens the middle. E.g. if the ball
                    // is already over them at the timeout, the flag stays false until it moves off
                    // and comes back.
                    if (_isBallAboveMultiplierPointHit)
                    {
                        if (isBallAboveOpenMultiplier())
                        {
                            Debug.Log("OPENED-->>>");
                            // Making the middle collider a trigger removes it as an obstacle, and
                            // zeroing velocity stops the ball over the open spikes.
                            MiddleProtection.GetComponent<CircleCollider2D>().isTrigger = true;
                            BallController.GetComponent<RoulletteBall>().ObjectBody.velocity = Vector2.zero;
                            _middleProtectionOpened = true;
                        }
                    }
                    else
                    {
                        if (isBallAboveOpenMultiplier())
                        {
                            _isBallAboveMultiplierPointHit = false;
                        }
                        else _isBallAboveMultiplierPointHit = true;

                    }
                }
            }
        }

        /// <summary>
        /// Handles the one accepted tap; the wheels start only after the press animation completes,
        /// about 0.35 seconds later.
        /// </summary>
        private void HitSpinButton()
        {
            SoundManager.sharedManager().playEffect(ClickSound);
            SoundManager.sharedManager().playEffect(WheelRoll);

            _spinButtonHit = true;

            // Gives the ball 15 seconds to reach a spike before the fallback in Update starts.
            StartCoroutine(ForceEndGameRoutine(15));
            // Stops the idle pulse tweens on the button before the press animation.
            Go.killAllTweensWithTarget(RoullletteSpinButton.transform);
            GoTween spinButtonTween = new GoTween(RoullletteSpinButton.transform, 0.25f, new GoTweenConfig().addTweenProperty(new ScaleTweenProperty(new Vector3(0.9f, 0.9f, 1f), false)).setEaseType(GoEaseType.BounceOut),
                (tween) =>
                    {
                        Go.killAllTweensWithTarget(RoullletteSpinButton.transform);
                        GoTween spinButtonTween2 = new GoTween(RoullletteSpinButton.transform, 0.1f, new GoTweenConfig().addTweenProperty(new ScaleTweenProperty(new Vector3(1f, 1f, 1f), false)).setEaseType(GoEaseType.BounceOut),
                        (tween2) =>
                            {
                                StartScoreLogic();
                                StartMultiplierLogic();
                    }
                        );
                        Go.addTween(spinButtonTween2);
                    }
                );

            Go.addTween(spinButtonTween);

            PlayBallLoopSound();

            // Schedules the close 20 seconds after the tap, whether or not a spike was hit.
            End();
        }

        /// <summary>
        /// Idle pulse to 0.95 scale and back, half a second each way; each cycle starts the next
        /// from its completion callback, so the pulse has no end condition of its own.
        /// </summary>
        private void PassiveSpinButtonAnimation()
        {
            GoTween spinButtonTween = new GoTween(RoullletteSpinButton.transform, 0.5f, new GoTweenConfig().addTweenProperty(new ScaleTweenProperty(new Vector3(0.95f, 0.95f, 1f), false)).setEaseType(GoEaseType.BounceOut),
                (tween) =>
                {
                    GoTween spinButtonTween2 = new GoTween(RoullletteSpinButton.transform, 0.5f, new GoTweenConfig().addTweenProperty(new ScaleTweenProperty(new Vector3(1f, 1f, 1f), false)).setEaseType(GoEaseType.BounceOut),
                    (tween2) =>
                    {
                        PassiveSpinButtonAnimation();
                    }
                    );
                    Go.addTween(spinButtonTween2);
                }
                );

            Go.addTween(spinButtonTween);
        }

        private void End()
        {
            StartCoroutine(EndRoutine());            
        }

        /// <summary>
        /// Animates the counter from its shown value to score over one second, and first kills any
        /// earlier counter tween on this object so two tweens never compete.
        /// </summary>
        private void setScore(int score)
        {
            _score = score;

            Go.killAllTweensWithTarget(this);            
            GoTweenConfig config = new GoTweenConfig().
                setEaseType(GoEaseType.Linear).
                addTweenProperty( new IntTweenProperty("displayedScoreProp", _score, false));
            
            GoTween tween = new GoTween(this, 1, config, (tween2)=>
                {
                    // Writes the backing field only; the text is not updated here.
                    _scoreProp = _score;
                }
                );

            Go.addTween(tween);
        }

        /// <summary>
        /// Waits 20 seconds, restores the spin sound, then closes the screen and reports
        /// _scoreToWin once closing completes.
        /// </summary>
        private IEnumerator EndRoutine()
        {
            yield return new WaitForSeconds(20);
            SoundManager.sharedManager().crossInSpinSound();
            _screen.Close(()=> { _onAnimationEnd(_scoreToWin);});
            yield break;
        }

        /// <summary>
        /// Sets _forceEnd after the timeout only if no spike was hit, which hands control to the
        /// fallback in Update.
        /// </summary>
        private IEnumerator ForceEndGameRoutine(int timeout)
        {
            yield return new WaitForSeconds(timeout);
            if (!_hitSpike)
            {
                _forceEnd = true;
                Debug.Log("TO long");
            }
        }

        /// <summary>
        /// Gets the denominators, two numbers, of which multiplication equals the totalScore
        /// </summary>
        private void GetDenominators(int TotalScore, out RoulletteScore sc, out RoulletteMultiplier rm)
        {
            // Tries every score and multiplier product; the array values must match the enum
            // values because the results are cast straight into the enums.
            int[] scores = new int[8] {10, 25, 50, 75, 100, 125, 150, 175};
            int[] multipliers = new int[4] {1, 2, 3, 4};

            ArrayList Denominators = new ArrayList();

            // Defaults used when nothing matches; e.g. an amount of 7 shows 10×1, while 7 is still
            // reported at the end.
            sc = RoulletteScore.Score10;
            rm = RoulletteMultiplier.Times1;

            for (int i = 0; i < scores.Length; i++)
            {
                for (int j = 0; j < multipliers.Length; j++)
                {
                    if (scores[i]*multipliers[j] == TotalScore)
                    {
                        Denominators.Add((new int[]{scores[i], multipliers[j]}));
                    }
                }
            }

            if (Denominators.Count > 0)
            {
                // The upper bound is exclusive, so every matching pair has an equal chance.
                int randomIndex = UnityEngine.Random.Range(0, Denominators.Count);
                sc = (RoulletteScore)((int[])Denominators[randomIndex])[0];
                rm = (RoulletteMultiplier)((int[])Denominators[randomIndex])[1];
            }

            Debug.Log("TotalScore: " + TotalScore + " = " + sc + " * " + rm);
        }

        /// <summary>
        /// Casts a ray from the ball toward its center of gravity and walks the hits: a trigger
        /// polygon that is one of the chosen spikes gives true, any other trigger polygon is passed
        /// over, a solid polygon gives false, and hits without a polygon collider are skipped.
        /// </summary>
        private bool isBallAboveOpenMultiplier()
        {
            GameObject CenterOfGravity = BallController.GetComponent<RoulletteBall>().ObjectCenterOfGravity;
            RaycastHit2D[] hits = Physics2D.RaycastAll(
                new Vector2(BallController.transform.position.x, BallController.transform.position.y),
                (new Vector2(CenterOfGravity.transform.position.x, CenterOfGravity.transform.position.y) - 
                new Vector2(BallController.transform.position.x, BallController.transform.position.y)));

            foreach (RaycastHit2D hit in hits)
            {
                if (hit)
                {
                    GameObject hitObject = hit.collider.gameObject;
                    PolygonCollider2D polColl = hitObject.GetComponent<PolygonCollider2D>();

                    if (polColl != null)
                    {
                        if (hitObject.GetComponent<PolygonCollider2D>().isTrigger) 
                        {
                            switch (_rouletteMultiplier)
                            {
                                case RoulletteMultiplier.Times1:
                                    if (hitObject == SpikeX1Lower) return true;
                                    if (hitObject == SpikeX1Upper) return true;
                                    break;
                                case RoulletteMultiplier.Times2:
                                    if (hitObject == SpikeX2Lower) return true;
                                    if (hitObject == SpikeX2Upper) return true;
                                    break;
                                case RoulletteMultiplier.Times3:
                                    if (hitObject == SpikeX3Lower) return true;
                                    if (hitObject == SpikeX3Upper) return true;
                                    break;
                                case RoulletteMultiplier.Times4:
                                    if (hitObject == SpikeX4Lower) return true;
                                    if (hitObject == SpikeX4Upper) return true;
                                    break;
                            }
                            // Trigger spikes that are not the target do not block the ray.
                            continue;
                        }
                    }

                    if (polColl != null)
                    {
                        if (!hitObject.GetComponent<PolygonCollider2D>().isTrigger)
                        {
                            return false;
                        }
                    }
                }
            }

            // With no hits, or only hits without a polygon collider, the ball does not count as
            // over the target.
            return false;
        }

        /// <summary>
        /// Values equal the factor, so a cast to int yields it directly.
        /// </summary>
        public enum RoulletteMultiplier
        {
            Times1 = 1,
            Times2 = 2,
            Times3 = 3,
            Times4 = 4
        }

        /// <summary>
        /// Values equal the points shown, so GetDenominators can cast the raw numbers into this
        /// enum.
        /// </summary>
        public enum RoulletteScore
        {
            Score10 = 10,
            Score25 = 25,
            Score50 = 50,
            Score75 = 75,
            Score100 = 100,
            Score125 = 125,
            Score150 = 150,
            Score175 = 175
        }
    }
}
