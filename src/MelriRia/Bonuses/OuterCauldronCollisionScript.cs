/*
 * Plays a random side-hit sound through CauldronFillingBonus whenever something collides with this
 * body.
 */
using UnityEngine;
namespace MelriRia.Bonuses
{
	public class OuterCauldronCollisionScript : MonoBehaviour 
	{
		public GameObject bonusObject;

		void OnCollisionEnter2D(Collision2D other)
		{
			bonusObject.GetComponent<CauldronFillingBonus>().reactToSideHit();
		}
	}
}
