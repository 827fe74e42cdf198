/*
 * Drives the free-spins display. setFreeSpins writes the count to the text mesh; for a positive
 * count it shows the container and turns on sparkle emission, and otherwise it hides the container
 * and turns emission off. If no sparkle object was supplied, the first call instantiates one from
 * Resources and places it just in front of the container. playAddedFreeSpinsAnimation opens the
 * retrigger screen only for a positive number of added spins, setPosition does nothing, and
 * shouldHideSpinButton is always true.
 */
using UnityEngine;

namespace MelriRia
{
    public class FreeSpinsContainer : IFreeSpinsContainer
    {
        GameObject m_FreeSpinsContainer;
        GameObject m_SparkelsOnFreeSpinsContainer;
        tk2dTextMesh m_FreeSpinsAmount;

        public FreeSpinsContainer(GameObject freeSpinsContainer, GameObject SparkelsOnFreeSpinsContainer, tk2dTextMesh freeSpinsAmount)
        {
            m_FreeSpinsContainer = freeSpinsContainer;
            m_SparkelsOnFreeSpinsContainer = SparkelsOnFreeSpinsContainer;
            m_FreeSpinsAmount = freeSpinsAmount;
        }

        public void setPosition(Vector3 position)
        {
        }

        public void playAddedFreeSpinsAnimation(int freespins, string machineTag)
        {
            if (freespins > 0)
            {
                RetriggerAnimationScreen.Consturct(freespins, m_FreeSpinsAmount.gameObject, machineTag);
            }
        }

        public bool shouldHideSpinButton
        {
            get
            {
                return true;
            }
        }

        public void setFreeSpins(int freeSpins)
        {
            if (m_SparkelsOnFreeSpinsContainer == null)
            {
                // Created only once and kept in the field, so later calls reuse the same sparkle
                // object.
                m_SparkelsOnFreeSpinsContainer = GameObject.Instantiate((GameObject)Resources.Load("DefaultResources/SparkleOutbreak"));
                m_SparkelsOnFreeSpinsContainer.gameObject.transform.parent = m_FreeSpinsContainer.gameObject.transform.parent;
                // Same x and y as the container, with z lowered by 0.1, and the container's parent
                // and local scale copied.
                m_SparkelsOnFreeSpinsContainer.gameObject.transform.position = new Vector3(m_FreeSpinsContainer.gameObject.transform.position.x,
                    m_FreeSpinsContainer.gameObject.transform.position.y, m_FreeSpinsContainer.gameObject.transform.position.z - 0.1f);
                m_SparkelsOnFreeSpinsContainer.gameObject.transform.localScale = m_FreeSpinsContainer.gameObject.transform.localScale;
            }
			
            m_FreeSpinsAmount.text = freeSpins.ToString();
            // A count of zero or less hides the container and stops the sparkles.
            if (0 < freeSpins)
            {
                m_FreeSpinsContainer.SetActive(true);
                
                // Emission is switched on every child particle system, not only the root.
                foreach ( ParticleSystem ps in m_SparkelsOnFreeSpinsContainer.GetComponentsInChildren<ParticleSystem>() )
                {                    
                    ps.enableEmission = true;
                }
            }
            else
            {
                m_FreeSpinsContainer.SetActive(false);

                foreach (ParticleSystem ps in m_SparkelsOnFreeSpinsContainer.GetComponentsInChildren<ParticleSystem>())
                {
                    ps.enableEmission = false;
                }
            }
        }
    }
}
