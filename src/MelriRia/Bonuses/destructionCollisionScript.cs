/*
 * Fades out and then destroys anything entering this trigger.
 */
using UnityEngine;

namespace MelriRia.Bonuses
{
	public class destructionCollisionScript : MonoBehaviour {

		void OnTriggerEnter2D(Collider2D other)
		{
			destroyItem(other.gameObject);
		}

		void destroyItem(GameObject other)
		{
			// Disabling the collider first stops the fading object from reaching other triggers;
			// entrants need a CircleCollider2D and a tk2dSprite.
			other.GetComponent<CircleCollider2D>().enabled = false;
			GoTween otherComponentTween = other.GetComponent<tk2dSprite>().Fade(0.2f,0f);
			otherComponentTween.setOnCompleteHandler(delegate(AbstractGoTween tween) {
				Destroy(other);
			});

			Go.addTween(otherComponentTween);
		}
	}
}
