/*
 * Holds inspector-assigned references to fire objects on each of four sides.
 */
using UnityEngine;

namespace MelriRia
{
	public class DragonReferenceHolder : MonoBehaviour
	{
		public GameObject bottomFire;
		public GameObject topFire;
		public GameObject leftFire;
		public GameObject rightFire;
	}
}
