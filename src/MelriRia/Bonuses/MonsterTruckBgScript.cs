/*
 * Scrolls three background parts downward while the monster truck bonus is running and wraps each
 * part back to the top, so the parts form an endless vertical strip. Start stacks the parts once
 * around part 1. FixedUpdate then moves them, but only between game start and game over.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelriRia.Bonuses
{
    public class MonsterTruckBgScript : MonoBehaviour {

        public GameObject[] m_BgParts;

        /// <summary>
        /// World units moved on each fixed step. It is copied once from the bonus in Start, so
        /// later changes to the bonus Speed are not picked up.
        /// </summary>
        float m_Speed;
        MonsterTruckBonusScript s_MonsterTruckBonusScript;
        float lowestBgYpos;
        float secondBgPartUpperBound;
        float bgYoffset;

        private void Start()
        {
            this.s_MonsterTruckBonusScript = MonsterTruckBonusScript.Instance();
            this.m_Speed = this.s_MonsterTruckBonusScript.Speed;
            setupBgPosition();
        }

        private void FixedUpdate()
        {
            if (s_MonsterTruckBonusScript.isGameStarted
                    && !s_MonsterTruckBonusScript.IsGameOver)
            {
                moveBg();
            }

        }


        void setupBgPosition()
        {
            // Every part is treated as having part 0's sprite height. With a height of 10 and part
            // 1 at y 0, part 0 goes to y 10, part 2 goes to y 20, and the wrap line is at y -10.
            this.bgYoffset = m_BgParts[0].GetComponent<SpriteRenderer>().sprite.bounds.size.y;
            float tempYpos = this.bgYoffset + m_BgParts[1].transform.position.y;

            this.secondBgPartUpperBound = tempYpos + m_BgParts[0].GetComponent<SpriteRenderer>().sprite.bounds.size.y;

            m_BgParts[0].transform.position = new Vector3(m_BgParts[1].transform.position.x,
                                                    tempYpos,
                                                    m_BgParts[1].transform.position.z);

            tempYpos = -this.bgYoffset + m_BgParts[1].transform.position.y;
            this.lowestBgYpos = tempYpos;

            m_BgParts[2].transform.position = new Vector3(m_BgParts[2].transform.position.x,
                                                    this.secondBgPartUpperBound,
                                                    m_BgParts[2].transform.position.z);
        }

        void moveBg()
        {

            foreach (var bgPart in m_BgParts)
            {

                if (bgPart.transform.position.y <= this.lowestBgYpos)
                {
                    // A part at or below the wrap line moves up by three heights, less this step's
                    // movement. From y -10 it lands at 20 minus speed, just above the current top
                    // part.
                    bgPart.transform.position = new Vector3(
                                                            bgPart.transform.position.x,
                                                            bgPart.transform.position.y + this.bgYoffset * 3 - this.m_Speed,
                                                            bgPart.transform.position.z);
                }
                else
                {
                    bgPart.transform.position = new Vector3(bgPart.transform.position.x,
                                                        bgPart.transform.position.y - m_Speed,
                                                        bgPart.transform.position.z);
                }




            }

        }
    }
}
