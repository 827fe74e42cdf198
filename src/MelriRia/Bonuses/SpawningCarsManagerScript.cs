/*
 * Spawns waves of cars in the three truck lanes once StartCarWaves is called. The coroutine waits
 * startWait seconds, then loops until game over. Each wave picks a size and a starting lane, then
 * places one car per lane in consecutive lanes, adding a random x jitter. Each car is made a child
 * of this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
    public class SpawningCarsManagerScript : MonoBehaviour
    {
        public float startWait;
        public float m_Ypos;
        public float m_XOffset;
        public float m_TimeBetweenCars;
        public float m_TimeBetweenWaves;
        public GameObject[] m_Cars; //How much objects


        float[] m_Track;
        float speed;

        float lowerCarSpawnBound;
        float upperCarSpawnBound;
        MonsterTruckBonusScript MTS;

        // Use this for initialization
        void Start()
        {
            this.MTS = MonsterTruckBonusScript.Instance();

            // Lane x positions are read only once, in Start, so lane transforms that move later
            // are not followed.
            this.m_Track = new float[3];
            this.m_Track[0] = MTS.LeftMostTruckPos.position.x;
            this.m_Track[1] = MTS.MiddleTruckPos.position.x;
            this.m_Track[2] = MTS.RightMostTruckPos.position.x;

            if (m_Cars.Length == 0)
            {
                Debug.Log("Misaligned AddOnSpawnerScript");
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Coroutine used for spawning cars.
        /// </summary>
        /// <returns></returns>
        IEnumerator SpawnCarWaves()
        {
            yield return new WaitForSeconds(this.startWait); //Time delay to start spawning

            while (!MTS.IsGameOver)
            {
                if (MTS.isGameStarted)
                {
                    // Integer Random.Range excludes its maximum, so a wave has 1 to 3 cars and
                    // starts in lane 0, 1 or 2. For example, starting in lane 2 with 3 cars uses
                    // lanes 2, 0 and 1, so no lane is used twice in one wave.
                    int carsAmount = Random.Range(1, m_Track.Length + 1);
                    int trackPosition = Random.Range(0, m_Track.Length);

                    for (int iCar = 0; iCar < carsAmount; iCar++)
                    {
                        Vector3 target = new Vector3(Random.Range(-m_XOffset, m_XOffset) + m_Track[(trackPosition + iCar) % m_Track.Length], m_Ypos, transform.position.z); //Target position of the car.

                        GameObject dynamicObject = Instantiate(m_Cars[Random.Range(0, m_Cars.Length)], target, Quaternion.identity);

                        dynamicObject.transform.parent = transform;

                        // This wait happens inside the wave, so a game over mid-wave still lets
                        // the wave finish before the loop condition is checked again.
                        yield return new WaitForSeconds(m_TimeBetweenCars); //Time delay between cars pos
                    }

                    yield return new WaitForSeconds(m_TimeBetweenWaves); //Time delay between carwaves
                }
                else
                {
                    // Before the game starts, this checks once per frame and spawns nothing.
                    yield return null;
                }
            }

        }

        /// <summary>
        /// Start the coroutine for Car Spawning.
        /// </summary>
        public void StartCarWaves()
        {
            Coroutine method1;
            // Each call starts another independent spawning coroutine.
            method1 = StartCoroutine(SpawnCarWaves());
        }
    }
}
