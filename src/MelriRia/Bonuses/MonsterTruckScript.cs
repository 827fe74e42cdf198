/*
 * Drives the player truck. While the game runs it loops two sprite frames, and after game over it
 * shows a destroyed sprite. It also tweens lane changes with a tilt, plays a scale pulse for ramp
 * jumps, and plays a shake-and-spin crash that calls back when done. One tweening flag blocks new
 * lane changes while these tweens run. Lane moves, jumps and the crash all set the flag, but only
 * lane moves and jumps clear it.
 */
using UnityEngine;

namespace MelriRia.Bonuses
{
    public class MonsterTruckScript : MonoBehaviour
    {

        /// <summary>
        /// Animation sprites
        /// </summary>
        int[] animation;
        int normalID, currentAnimationID, destroyedSpriteID;

        tk2dSprite thisSprite;

        bool tweening = false;
        MonsterTruckBonusScript MTS;

        eTrack currTrack;

        float rotationAngle;

        Vector3 normal, bigger;

        private void Awake()
        {
            this.thisSprite = GetComponent<tk2dSprite>();
        }

        // Use this for initialization
        void Start()
        {
            this.MTS = MonsterTruckBonusScript.Instance();
            this.currTrack = eTrack.MiddleTrack;

            this.animation = new int[2];
            this.animation[0] = GetComponent<tk2dSprite>().GetSpriteIdByName("tracktop14");
            this.animation[1] = GetComponent<tk2dSprite>().GetSpriteIdByName("tracktop15");

            this.destroyedSpriteID = GetComponent<tk2dSprite>().GetSpriteIdByName("tracktop16");

            // Starting at 1 shows the second frame first. The index then alternates 1, 0, 1, and
            // so on, on each fixed step.
            this.currentAnimationID = 1;

            this.normal = new Vector3(1f, 1f, 1f);
            // The jump stretches x by 1.4 and y by 1.2, and each jump returns to the normal scale.
            this.bigger = new Vector3(1.4f, 1.2f, 1f);
        }

        private void FixedUpdate()
        {

            if (!MTS.IsGameOver && MTS.isGameStarted)
            {
                thisSprite.SetSprite(this.animation[this.currentAnimationID]);

                this.currentAnimationID = (this.currentAnimationID + 1) % this.animation.Length;
            }

            // Keeps the destroyed sprite shown on every step after game over.
            if (MTS.IsGameOver)
            {
                thisSprite.SetSprite(this.destroyedSpriteID);
                this.currentAnimationID = this.destroyedSpriteID;
            }
        }

        void tweenToPosition(Vector3 targetPosition, float angle)
        {
            if (tweening)
            {
                return;
            }

            // A lane move takes 0.4 seconds. The tilt goes to the given angle over the first 0.2
            // seconds, then turns back by that angle, relative, over the last 0.2 seconds, so the
            // z rotation ends at zero.
            float speed = 0.4f;
            this.tweening = true;


            GoTween goTween = transform.positionTo(speed, targetPosition);

            GoTween carTilt = transform.localEulerAnglesTo(speed / 2, new Vector3(0f, 0f, angle));
            GoTween carTilt2 = transform.localEulerAnglesTo(speed / 2, new Vector3(0, 0, -angle), true);
            GoTweenFlow flow = new GoTweenFlow();

            GoTweenFlow flow1 = flow.insert(0f, goTween);
            GoTweenFlow flow2 = flow.insert(0f, carTilt);
            flow.insert(speed / 2, carTilt2);

            flow.setOnCompleteHandler(delegate (AbstractGoTween tween) {
                tweening = false;
                rotationAngle = 0f;
            });

            flow.play();

        }

        public void TruckJump()
        {
            float speed = 0.5f;
            // Blocks lane changes for the whole 1 second pulse: 0.5 seconds up to the larger
            // scale, then 0.5 seconds back down.
            this.tweening = true;

            GoTween sizeUp = transform.scaleTo(speed, this.bigger);
            GoTween sizeDown = transform.scaleTo(speed, this.normal);
            GoTweenFlow flow = new GoTweenFlow();

            GoTweenFlow flow1 = flow.insert(0f, sizeUp);
            flow.insert(speed, sizeDown);

            flow.setOnCompleteHandler(delegate (AbstractGoTween tween)
            {
                tweening = false;
            });

            flow.play();
        }

        /// <summary>
        /// Ignored while the tweening flag is set. Moving left tilts +45, moving right tilts -45,
        /// and staying in the same lane gives 0. For example, going from the right lane to the
        /// middle gives +45, and going from the left lane to the middle gives -45.
        /// </summary>
        public void MoveTruckToTrack(eTrack i_Track)
        {
            //Check for booleans and stuff
            if (tweening)
            {
                return;
            }

            switch (i_Track)
            {
                case eTrack.LeftMostTrack:
                    
    
                    if(currTrack == eTrack.LeftMostTrack)
                    {
                        rotationAngle = 0;
                    }
                    else
                    {
                        rotationAngle = 45;
                    }
                    
                    currTrack = eTrack.LeftMostTrack;
                    tweenToPosition(MTS.LeftMostTruckPos.position, rotationAngle);
                    break;
                case eTrack.MiddleTrack:
                    
                    if(currTrack == eTrack.LeftMostTrack)
                    {
                        rotationAngle = -45;
                    }
                    else if(currTrack == eTrack.RightTrack)
                    {
                        rotationAngle = 45;
                    }
                    else
                    {
                        rotationAngle = 0;
                    }


                    currTrack = eTrack.MiddleTrack;
                    tweenToPosition(MTS.MiddleTruckPos.position, rotationAngle);
                    break;
                case eTrack.RightTrack:
                    
                    if (currTrack == eTrack.RightTrack)
                    {
                        this.rotationAngle = 0;
                    }
                    else
                    {
                        this.rotationAngle = -45;
                    }

                    currTrack = eTrack.RightTrack;
                    tweenToPosition(MTS.RightMostTruckPos.position, rotationAngle);
                    break;
                default:
                    break;
            }
        }

        public void CarFlippedAnimation(System.Action onAnimationEnd)
        {
            // Both tweens start 0.5 seconds into the flow. The shake lasts 1.5 seconds, and the
            // 0.75 second relative spin uses a random integer from -50 to 49 degrees. The tweening
            // flag is never cleared here, so lane changes stay blocked after a crash.
            float speed = 1.5f;
            this.tweening = true;

            GoTween tiltOut = transform.shake(speed, new Vector3(50, 1, 0), GoShakeType.Position, 1);

            GoTween carTilt2 = transform.localEulerAnglesTo(speed / 2, new Vector3(0, 0, Random.Range(-50, 50)), true);

            GoTweenFlow flow = new GoTweenFlow();

            flow.insert(0.5f, tiltOut);
            GoTweenFlow flow2 = flow.insert(0.5f, carTilt2);


            flow.setOnCompleteHandler(tween =>
            {
                // Shows the wrecked sprite before the callback, so the crash sound and the end
                // sequence start with the destroyed truck on screen.
                this.thisSprite.SetSprite(this.destroyedSpriteID);
                this.currentAnimationID = this.destroyedSpriteID;
                onAnimationEnd();
            });

            flow.play();
        }
    }
}
