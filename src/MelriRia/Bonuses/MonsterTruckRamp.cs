/*
 * Ramp that keeps pulsing its arrow while the arrow exists. On its first trigger contact, it
 * removes the arrow and its own collider, makes the truck jump, and then either awards the next
 * result value or ends the bonus.
 */
using UnityEngine;

namespace MelriRia.Bonuses
{
    public class MonsterTruckRamp : MonoBehaviour {

        public GameObject m_Arrow;
        public string[] m_CarColors;

        bool tweening = false;
        Vector3 bigger;
        Vector3 normal;
        MonsterTruckBonusScript MTS;

        // Use this for initialization
        void Start()
        {
            this.MTS = MonsterTruckBonusScript.Instance();
            this.bigger = new Vector3(1.5f, 1.5f, 1f);
            this.normal = new Vector3(1f, 1f, 1f);
        }

        private void FixedUpdate()
        {
            if(!tweening)
            {
                if (m_Arrow != null)
                    arrowTween();
            }
           
        }

        void arrowTween()
        {
            float speed = 0.8f;

            // Set before the flow plays so that FixedUpdate cannot start overlapping pulses. The
            // completion handler clears it, which restarts the pulse every 1.6 seconds.
            this.tweening = true;

            GoTween sizeUp = m_Arrow.transform.scaleTo(speed, this.bigger);
            GoTween sizeDown = m_Arrow.transform.scaleTo(speed, this.normal);
            GoTweenFlow flow = new GoTweenFlow();

            flow.insert(0f, sizeUp);
            flow.insert(speed, sizeDown);          
            flow.setOnCompleteHandler(delegate (AbstractGoTween tween) {
                tweening = false;
            });

            flow.play();
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            Destroy(m_Arrow.gameObject);
            // Removing the collider stops later contacts from consuming more result values.
            Destroy(GetComponent<BoxCollider2D>());

            MTS.PlayJumpTruckAnimation();

            int score = MTS.GetNextValueOfPoints();

            // A negative value means the result list is used up, so the bonus is ended instead of
            // scoring.
            if(score < 0)
            {
                if(MTS.isGameOverAnimation)
                {
                    return;
                }

                MTS.EndBonus();

                return;
            }

            MTS.AddPointsToScore(score);
            MTS.ShowPointsAnimation(score);
        }
    }
}
