/*
 * Destroys whatever enters this trigger and reports a catch to the CauldronFillingBonus on
 * bonusObject.
 */
using UnityEngine;

namespace MelriRia.Bonuses
{
	public class CauldronCollisionScript : MonoBehaviour {

		public GameObject bonusObject;

		void OnTriggerEnter2D(Collider2D other)
		{
			Destroy(other.gameObject);
			bonusObject.GetComponent<CauldronFillingBonus>().CollisionDetected();
		}
	}
}
