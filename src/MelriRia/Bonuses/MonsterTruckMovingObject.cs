/*
 * Moves its object straight down by the bonus speed on each fixed step while the game runs, and
 * destroys the object once it reaches y -180 or lower.
 */
using UnityEngine;

namespace MelriRia.Bonuses
{
    public class MonsterTruckMovingObject : MonoBehaviour {

        float speed;
        MonsterTruckBonusScript MTS;

        private void Awake()
        {
            this.MTS = MonsterTruckBonusScript.Instance();
        }

        // Use this for initialization
        void Start () {
            // Copied once, so the distance per step stays fixed for this object's whole life.
            this.speed = MTS.Speed;
	    }

        private void FixedUpdate()
        {
            //Move this thing
            if (!MonsterTruckBonusScript.Instance().IsGameOver &&
                MonsterTruckBonusScript.Instance().isGameStarted)
            {
                moveObject();
            }
        }

        void moveObject() {
            // The object is checked against the threshold before it moves, so it is destroyed on
            // the step after it first falls to -180 or below.
            if (gameObject.transform.position.y > -180) {
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y-speed, gameObject.transform.position.z);
            } else {
                Destroy(gameObject);
            }
        }
    }
}
