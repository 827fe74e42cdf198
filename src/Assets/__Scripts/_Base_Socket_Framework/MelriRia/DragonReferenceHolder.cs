using UnityEngine;

namespace MelriRia
{
	// On the scene's "Dragon" object: its four fire breath particle objects.
	public class DragonReferenceHolder : MonoBehaviour
	{
		public GameObject bottomFire;
		public GameObject topFire;
		public GameObject leftFire;
		public GameObject rightFire;
	}
}
