/*
 * Drives one falling reward object in the vault bonus. SetScore picks a coin or bag look for the
 * score, resizes and shifts the circle trigger to match, and starts a tween that drops and spins
 * the object. If its trigger touches a collider named "VaultsCollider", it plays the coin or bag
 * clip and adds its score through VaultController.instance; any trigger contact destroys it. Awake
 * must cache the sprite and collider before SetScore runs.
 */
namespace MelriRia.Bonuses
{
    using System;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class VaultCoinController : MonoBehaviour
    {
        public float coinRadius;
        public float coinYPosition;
        public float bagRadius;
        public float bagYPosition;
        private CircleCollider2D circleCollider;
        public AudioClip coinHit;
        public AudioClip bagHit;
        private const float minCoinDuration = 1.7f;
        private const float maxCoinDuration = 2.2f;
        private const float minBagDuration = 1.2f;
        private const float maxBagDuration = 1.7f;
        private const float minCoinRotation = 40f;
        private const float maxCoinRotation = 150f;
        private const float targetPosition = -1000f;
        private tk2dSprite sprite;
        private int score;
        private Rigidbody2D rigidBody;
        /// <summary>
        /// Set by SetBagImage or SetCoinImage, and read by OnTriggerEnter2D to choose which clip to
        /// play.
        /// </summary>
        private bool isCoin;

        private void Awake()
        {
            this.sprite = base.gameObject.GetComponent<tk2dSprite>();
            this.circleCollider = base.GetComponent<CircleCollider2D>();
            this.rigidBody = base.gameObject.GetComponent<Rigidbody2D>();
        }

        private GoTweenFlow getFallTween(GameObject gameObj, float duration)
        {
            // The relative flag is set, so the object moves 1000 units down from where it spawned
            // rather than to a fixed point.
            GoTween tween = gameObj.transform.positionTo(duration, new Vector3(0f, -1000f, 0f), true);
            // Integer Range excludes its upper bound, so the added spin is a whole number of
            // degrees from -180 to 180.
            GoTween tween2 = gameObj.transform.eulerAnglesTo(duration, new Vector3(0f, 0f, UnityEngine.Random.Range(-180, 0xb5)), true);
            GoTweenFlow flow = new GoTweenFlow();
            // Both tweens are inserted at time zero, so the fall and the spin run together over
            // the same duration.
            flow.insert(0f, tween);
            flow.insert(0f, tween2);
            return flow;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.name == "VaultsCollider")
            {
                if (this.isCoin)
                {
                    SoundManager.sharedManager().playEffect(this.coinHit);
                }
                else
                {
                    SoundManager.sharedManager().playEffect(this.bagHit);
                }
                VaultController.instance.AddScore(this.score);
            }
            // Runs for any trigger contact, so the object is removed whether or not it scored.
            UnityEngine.Object.Destroy(base.gameObject);
        }

        private void SetBagImage(int score)
        {
            bool flag = this.sprite.SetSprite("Vault_Purple_Tresure_" + score.ToString() + "_White_Shadow");
            this.circleCollider.radius = this.bagRadius;
            this.circleCollider.offset = new Vector2(this.circleCollider.offset.x, this.bagYPosition);
            // Bags fall in 1.2 to 1.7 seconds, faster than coins over the same 1000-unit drop.
            this.getFallTween(base.gameObject, UnityEngine.Random.Range((float) 1.2f, (float) 1.7f)).play();
            this.isCoin = false;
        }

        private void SetCoinImage(int score)
        {
            bool flag = this.sprite.SetSprite("Vault_Gold_Coin_" + score.ToString() + "_White_Shadow");
            this.circleCollider.radius = this.coinRadius;
            this.circleCollider.offset = new Vector2(this.circleCollider.offset.x, this.coinYPosition);
            this.getFallTween(base.gameObject, UnityEngine.Random.Range((float) 1.7f, (float) 2.2f)).play();
            this.isCoin = true;
        }

        public void SetScore(int value)
        {
            this.score = value;
            // Scores above 50 and exactly 25 become bags, scores below 50 other than 25 become
            // coins, and exactly 50 picks either at random. From the spawner's table, 1, 2, 5 and
            // 10 become coins and 25 becomes a bag.
            if ((this.score > 50) || (this.score == 0x19))
            {
                this.SetBagImage(this.score);
            }
            else if (this.score < 50)
            {
                this.SetCoinImage(this.score);
            }
            else if (UnityEngine.Random.Range(0, 2) == 0)
            {
                this.SetCoinImage(this.score);
            }
            else
            {
                this.SetBagImage(this.score);
            }
        }

        private void Start()
        {
        }

        private void Update()
        {
        }
    }
}
