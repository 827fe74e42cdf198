/*
 * Floating score label that, on Start, rises by m_YOffset while growing to 1.5 scale and fading
 * its text, then destroys itself when the move ends.
 */
using TMPro;
using UnityEngine;

namespace MelriRia.Bonuses
{
    public class MonsterTruckPointsScript : MonoBehaviour
    {
        public TextMeshPro m_Points;
        public float m_YOffset;

        // Use this for initialization
        void Start()
        {

            tweenToUp();

        }

        void tweenToUp()
        {

            Vector3 playerVector = new Vector3(transform.position.x, transform.position.y + m_YOffset, transform.position.z);
            // A non-relative target, computed from the current position, so the rise is exactly
            // m_YOffset.
            PositionTweenProperty positionTweenProperty = new PositionTweenProperty(playerVector, false, false);
            ScaleTweenProperty scaleTween = new ScaleTweenProperty(new Vector3(1.5f, 1.5f, 1), false); //SCALE WHILE MOVING UP

            GoTween tweenTextColor = m_Points.Fade(1f, 0f);


            GoTweenConfig goTweenConfig = new GoTweenConfig()
                    .addTweenProperty(positionTweenProperty)
                    .addTweenProperty(scaleTween);

            // The object is destroyed when this 0.8 second move-and-scale completes. The fade is a
            // separate tween, and its end is not waited for.
            GoTween goTween = new GoTween(transform, 0.8f, goTweenConfig);

            Go.addTween(goTween);
            Go.addTween(tweenTextColor);

            goTween.setOnCompleteHandler((tween2) =>
            {
                Destroy(gameObject);
            });
        }
    }
}
