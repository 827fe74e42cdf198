using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// Monster truck bonus. The player taps one of three tracks to steer the truck, and each ramp
    /// hit takes the next value from the pre-generated results. The bonus ends when the results run
    /// out.
    /// </summary>
    public class MonsterTruckBonusScript : AbstractBonus{

        public int m_MaxCarsToCollect; //Number of cars. How many cars to spawn.
        public float m_Speed; //Speed of the moving track
        public float m_PointsYoffset; //Y offset for the point animation translation

        public float CLOSE_WINDOW_DELAY; //Close screen time after game over
        public float MAX_SCALE_FOR_WIN_UI; //scale param for UI scaling 

        public float DELAY_BEFORE_WIN_ANIMATION; //time delay
        public float DELAY_AFTER_WIN_ANIMATION; //time delay

        public Transform m_RightBound; //Limit for tap to move to track. Right
        public Transform m_LeftBound; //Limit for tap to move to track. Left

        public Screen m_Screen;
        public GameObject m_Truck;
        public GameObject m_ScoreTextGameObject;
        public GameObject m_Instructions; //Text to start the game
        public GameObject m_SpawningCarsManager;
        public GameObject m_Points; //Score text object
        public GameObject m_ParticleFX; //Smoke

        public AudioClip bonusgame_MONSTERTRUCK; //AUDIO
        public AudioClip crash_sound; //AUDIO
        public AudioClip engine_sound; //AUDIO
        public AudioClip exhaust_sound; //AUDIO
        public AudioClip gameover_BONUSGAME; //AUDIO
        public AudioClip go_sound; //AUDIO
        public AudioClip hillclimb_sound; //AUDIO
        public AudioClip pointscore_sound; //AUDIO
        public AudioClip rev_sound;  //AUDIO
        
        public Transform m_LeftMostTruckPos; //Spawning positions
        public Transform m_MiddleTruckPos; //Spawning positions
        public Transform m_RightMostTruckPos; //Spawning positions

        public tk2dUIItem m_GoButton; //GO!

        //writing to ui eventually
        TextMeshPro pointsText;
        AudioSource enginePlayer;
        MonsterTruckScript MTS;
        float trackOffset;
        int score;
        bool isGameOver = false;
        bool m_isGameStarted = false;
        bool isStripComplete = false;
        bool tweenedOut = false;

        int lastpointevent = 0;

        /// <summary>
        /// Set in Awake so ramps can fetch it from their own Start. Awake runs before Start for
        /// objects active at load.
        /// </summary>
        private static MonsterTruckBonusScript instance; //Singleton

        private Action<int> onBonusEnd;
        int amountWon;

        List<BonusResultEntry> bonusResults;

        /// <summary>
        /// Used for the game over animation of the car;
        /// </summary>
        public bool isGameOverAnimation
        {
            get { return isStripComplete; }
        }

        /// <summary>
        /// Used for checking if the game has started.
        /// </summary>
        public bool isGameStarted
        {
            get { return m_isGameStarted; }
        }

        public int Score
        {
            get { return this.score; }
        }

        public float Speed
        {
            get { return m_Speed; }
        }

        public Transform LeftMostTruckPos
        {
            get { return this.m_LeftMostTruckPos; }
        }
        public Transform MiddleTruckPos
        {
            get { return this.m_MiddleTruckPos; }
        }
        public Transform RightMostTruckPos
        {
            get { return this.m_RightMostTruckPos; }
        }

        public bool IsGameOver
        {
            get { return this.isGameOver; }
            set { this.isGameOver = value; }
        }



        private void Awake()
        {
            instance = this;

            // Subscribed in Awake so the button is live before the first frame. Input in Update
            // stays ignored until startGame sets the started flag.
            m_GoButton.OnClick += startGame; //Start the game with a tap on probe

            this.score = 0;

            this.isGameOver = false;

            this.m_isGameStarted = false;
        }

        private void Start()
        {
            pointsText = this.m_ScoreTextGameObject.GetComponent<TextMeshPro>();

            if (pointsText == null)
            {
                Debug.Log("SmallObjSpawnMngrScript::Start was not able to get \"ScoreText\"");
            }

            // Full width between the bounds; each track is one third of it. With left x=-3 and
            // right x=3, the offset is 6. Clicks with x > 1 go to the right track, clicks between
            // -1 and 1 go to the middle, and the rest go to the left.
            this.trackOffset = m_RightBound.position.x - m_LeftBound.position.x;

            MTS = m_Truck.GetComponent<MonsterTruckScript>();
            SoundManager.sharedManager().crossInBackgroundMusic(bonusgame_MONSTERTRUCK); //BackgroundMusic for Monster Truck
        }

        private void Update()
        {
            // Runs every frame. pointsText must be non-null; Start only logs when it is missing.
            pointsText.text = score.ToString();

            // Taps move the truck only between startGame and the flip callback in EndBonus.
            if (m_isGameStarted && !isGameOver) //Is game started - no touch events 
            {
                if (Input.GetMouseButtonDown(0)) //Left Click check.
                {
                    // Only the x of the world point is used to pick a track.
                    Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                    moveTrucktoTrackByPos(pos);
                }

            }

        }

        private void moveTrucktoTrackByPos(Vector3 mousePos)
        {
            if (isGameOver)
            {
                return;
            }

            SoundManager.sharedManager().playEffect(rev_sound);

            eTrack currentTrack;

            float xPos = mousePos.x;
            // A click right of the right bound still counts as the right track; one left of the
            // left bound falls to the left track.
            if (xPos > m_RightBound.position.x - this.trackOffset/ 3f) //Detect which track is clicked and switch based on that.
            {
                //RIGHTMOST TRACK
                currentTrack = eTrack.RightTrack;
            }
            else if (xPos > m_LeftBound.position.x + this.trackOffset/3f && xPos < m_LeftBound.position.x + 2 * this.trackOffset / 3f)
            {
                //MIDDLE TRACK
                currentTrack = eTrack.MiddleTrack;
            }
            else
            {
                //LEFTMOST TRACK
                currentTrack = eTrack.LeftMostTrack;
            }


            MTS.MoveTruckToTrack(currentTrack);

        }

        public static MonsterTruckBonusScript Instance()
        {
            return instance;
        }

        public void AddPointsToScore(int i_Points)
        {
            this.score += i_Points;
        }

        /// <summary>
        /// Hands out result values in order and returns -1 once they are exhausted. The counter
        /// keeps climbing, so every later call also returns -1. StartBonus must have run first so
        /// bonusResults exists.
        /// </summary>
        public int GetNextValueOfPoints()
        {
            int value = -1;

            if(this.lastpointevent < this.bonusResults.Count)
            {
                value = (int)this.bonusResults[this.lastpointevent].EntryValue;
            }

            this.lastpointevent++;

            return value;
        }

        private void startGame()
        {
            SoundManager.sharedManager().playEffect(go_sound);

            this.m_Instructions.SetActive(false);

            this.m_isGameStarted = true;

            this.m_SpawningCarsManager.GetComponent<SpawningCarsManagerScript>().StartCarWaves(); //Start the spawning of the cars


            // The looped source is kept so EndBonus can stop it when the end tween begins.
            enginePlayer = SoundManager.sharedManager().PlayEffectLooped(engine_sound);
        }

        /// <summary>
        /// Use this to start your bonus.
        /// </summary>
        /// <param name="scoreAmount">How much money won before the bonus.</param>
        /// <param name="onBonusEnd">Function to call when bonus has completed.</param>
        public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
        {
            this.amountWon = scoreAmount;

            this.onBonusEnd = onBonusEnd;

            // The cast throws if the factory returns another generator type for LimitedLength.
            LimitedLengthBonusResultsGenerator generator = (LimitedLengthBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength);

            //Minimum strip length of 8
            generator.isMinLengthStripRequest = true;
            generator.MinimumLengthStrip = 8;

            // LOWEST_BONUS_DENOMINATOR comes from AbstractBonus.
            this.bonusResults = generator.GenerateBonusResults(scoreAmount, this.m_MaxCarsToCollect, LOWEST_BONUS_DENOMINATOR);
        }

        public void ShowPointsAnimation(int i_Value)
        {
            SoundManager.sharedManager().playEffect(pointscore_sound);

            Vector3 target = new Vector3(this.m_Truck.transform.position.x,
                                            this.m_Truck.transform.position.y + this.m_PointsYoffset,
                                            this.m_Truck.transform.position.z);

            // The m_Points prefab must carry a MonsterTruckPointsScript, or the next line throws.
            GameObject dynamicObject = Instantiate(m_Points, target, Quaternion.identity);

            dynamicObject.GetComponent<MonsterTruckPointsScript>().m_Points.text = "+" + i_Value;

        }

        public void ShowSmokePrticles(Vector3 i_Target)
        {
            SoundManager.sharedManager().playEffect(exhaust_sound);

            GameObject dynamicObject = Instantiate(this.m_ParticleFX, i_Target, Quaternion.identity);

            // Turned 180 degrees about Y so the smoke faces the other way from the prefab.
            dynamicObject.transform.Rotate(new Vector3(0.0f, 180.0f, 0.0f));
        }

        public void PlayJumpTruckAnimation()
        {
            
            SoundManager.sharedManager().playEffect(hillclimb_sound);

            MTS.TruckJump();

        }


        /// <summary>
        /// Used to finish your bonus and go back to home screen and animate the score.
        /// </summary>
        public void EndBonus()
        {
            // Several ramps can call EndBonus once results are exhausted; only the first call
            // builds and plays the end sequence.
            if(tweenedOut)
            {
                return;
            }

            tweenedOut = true;


            // The window to scale and center is the parent of the score text.
            GameObject m_Window = m_ScoreTextGameObject.transform.parent.gameObject; //Game object used for tween.

            //Tween to scale up to emphasize that the game is over
            GoTweenFlow goTweenFlow = new GoTweenFlow();
            // Inside the flow, the 1-second move to the center starts at 0 and the 0.7-second
            // scale-up starts at 1.05. The flow therefore lasts 1.75 seconds.
            goTweenFlow.insert(1.05f, m_Window.transform.scaleTo(0.7f, MAX_SCALE_FOR_WIN_UI));
            GoTween goTween = m_Window.transform.localPositionTo(1, new Vector3(0, 0, m_Window.transform.position.z)); //Center the window.
            goTweenFlow.insert(0, goTween);

            // Fires when the flow starts, after DELAY_BEFORE_WIN_ANIMATION, so the engine loop
            // keeps playing through that first delay.
            goTweenFlow.setOnBeginHandler(delegate (AbstractGoTween t) {
                SoundManager.sharedManager().StopEffectLooped(enginePlayer);
                SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
                SoundManager.sharedManager().playEffect(gameover_BONUSGAME);
            });

            GoTweenChain tweenChain = new GoTweenChain();
            // Chain order: delay, then the scale and center flow, then DELAY_AFTER_WIN_ANIMATION,
            // then the complete handler.
            GoTweenChain delayBeforeWinAnimation = tweenChain.appendDelay(DELAY_BEFORE_WIN_ANIMATION);//Do not tween out immediately

            GoTweenChain tweenmw = tweenChain.append(goTweenFlow); //Tween the m_window to scale up

            tweenChain.appendDelay(DELAY_AFTER_WIN_ANIMATION);

            tweenChain.setOnCompleteHandler(delegate (AbstractGoTween tween)
            {
                
                tweenChain.destroy();
                m_Screen.Close(); //Close the gamescreen - Open Bonusscreen

                // Reports the amount passed into StartBonus, not the score collected in this game.
                this.onBonusEnd(this.amountWon);

            });

            // The chain plays only after the flip animation reports back. Game over is set in that
            // callback, so taps still move the truck until then.
            this.MTS.CarFlippedAnimation(delegate
            {
                SoundManager.sharedManager().playEffect(crash_sound);
                this.isGameOver = true;

                tweenChain.play();
            });

        }

        /// <summary>
        /// Runs the action after CLOSE_WINDOW_DELAY seconds; it has to be started with
        /// StartCoroutine.
        /// </summary>
        IEnumerator pause(Action i_action)
        {
            yield return new WaitForSeconds(CLOSE_WINDOW_DELAY);
            i_action();
        }
    }
}
