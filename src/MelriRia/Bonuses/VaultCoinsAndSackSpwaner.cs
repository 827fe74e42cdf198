/*
 * Spawns the vault bonus's falling rewards. VaultController calls BeginSpawn through the static
 * instance set in Awake. The coroutine then creates one to three copies of the coin prefab every
 * half second until the controller's time is no longer above zero. Each copy gets a score drawn
 * from a weighted table.
 */
namespace MelriRia.Bonuses
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class VaultCoinsAndSackSpwaner : MonoBehaviour
    {
        public GameObject leftBound;
        public GameObject rightBound;
        private Vector3 spawnPosition;
        public GameObject yBound;
        /// <summary>
        /// Indexed by generateBiasedChoice, so these five entries line up with the indices 0 to 4
        /// that it returns.
        /// </summary>
        private int[] baseScores = new int[] { 1, 2, 5, 10, 0x19 };
        public GameObject coin;
        public static VaultCoinsAndSackSpwaner instance;

        private void Awake()
        {
            instance = this;
        }

        public void BeginSpawn()
        {
            base.StartCoroutine(this.Spawn());
        }

        private int generateBiasedChoice()
        {
            // Rolls 0 to 100, which is 101 values. 41–100 gives index 0 (60 values), 14–40 index 1
            // (27), 7–13 index 2 (7), 3–6 index 3 (4) and 0–2 index 4 (3), so a score of 1 is most
            // likely and 25 is rarest.
            int roll = UnityEngine.Random.Range(0, 0x65);
            if (roll > 40)
            {
                return 0;
            }
            if (roll > 13)
            {
                return 1;
            }
            if (roll > 6)
            {
                return 2;
            }
            if (roll > 2)
            {
                return 3;
            }
            return 4;
        }

        private void Start()
        {
        }

        private IEnumerator Spawn()
        {
            while (VaultController.instance.time > 0f)
            {
                // The upper bound is excluded, so each wave has one to three rewards.
                int numberOfCoinsToSpawn = UnityEngine.Random.Range(1, 4);
                for (int i = 0; i < numberOfCoinsToSpawn; i++)
                {
                    // x falls between the two bound objects, and y falls between yBound and the
                    // spawner's own height.
                    this.spawnPosition = new Vector3(UnityEngine.Random.Range(this.leftBound.transform.position.x, this.rightBound.transform.position.x), UnityEngine.Random.Range(this.yBound.transform.position.y, this.gameObject.transform.position.y), this.gameObject.transform.position.z);
                    GameObject coinObject = UnityEngine.Object.Instantiate(this.coin, this.spawnPosition, Quaternion.identity);
                    VaultCoinController vaultCoinCtl = coinObject.GetComponent<VaultCoinController>();
                    int vaultScoreId = this.generateBiasedChoice();
                    vaultCoinCtl.SetScore(this.baseScores[vaultScoreId]);
                }
                yield return new WaitForSeconds(0.5f);
            }
        }

        private void Update()
        {
        }
    }
}
