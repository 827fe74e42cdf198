using UnityEngine;
using UnityEngine.UI;

namespace MelriRia.Bonuses
{
    public class MonsterTruckCarScript : MonoBehaviour
    {
        public string m_DamagedCar; //First destroyed sprite
        public string m_BrokenCar; //Broken car sprite

        tk2dSprite thisCarSprite;

        MonsterTruckBonusScript MTS;


        int damageCarID, brokenCarID;

        float yOffset;


        private void Awake()
        {
            this.MTS = MonsterTruckBonusScript.Instance();

            this.thisCarSprite = GetComponent<tk2dSprite>();
            
        }

        // Use this for initialization
        void Start()
        {
            // Sprite names come from the inspector and must exist in this sprite's collection.
            damageCarID = GetComponent<tk2dSprite>().GetSpriteIdByName(m_DamagedCar);
            brokenCarID = GetComponent<tk2dSprite>().GetSpriteIdByName(m_BrokenCar);

            thisCarSprite.SetSprite(damageCarID);

            this.yOffset = MTS.Speed;
        }

        /// <summary>
        /// When the Monster Truck collides with the cars, the player is awarded points and the car collected and changes 
        /// the score, then gets destroyed.
        /// </summary>
        /// <param name="other"></param>
        private void OnTriggerEnter2D(Collider2D other)
        {
            // The collider is removed first, so later contacts cannot trigger this again and each
            // car is counted once.
            Destroy(GetComponent<BoxCollider2D>());
            Vector3 target = new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.001f); //Little offset for particle vfx display

            MTS.ShowSmokePrticles(transform.position);

            thisCarSprite.SetSprite(brokenCarID);

            int score = MTS.GetNextValueOfPoints();

            // A negative value ends the bonus instead of scoring. If the game-over animation is
            // already running, the hit only shows smoke and the broken sprite.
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
