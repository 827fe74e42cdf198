/*
 * Drives one beam that extends downward from its rest position, catches the first gem it touches
 * and carries it back. ShootLaser records the rest position and starts a 0.6 s outward tween. If
 * that tween ends with nothing caught, a second tween returns the beam and deactivates it. A
 * trigger hit copies the gem's sprite onto draggableGem, destroys the gem, pauses the outward
 * tween, returns over a distance-based time and then reports the gem to spaceGemController. The
 * isRunning, collected, elementDetected and collectedNear flags are shared by these callbacks and
 * decide whether a new shot or a new catch is allowed.
 */
using UnityEngine;

namespace MelriRia.Bonuses
{
	public class LaserBeam:MonoBehaviour, IShipWeapon{
		public	GameObject		draggableGem;
		public	Vector3			relativeGemPosition;
		public	Sprite			mainLazer;
		public	Sprite			strengthLazer;
		public 	GameObject 		cannon;

		private	Vector3			initialPosition;
		/// <summary>
		/// Starting value of pullSpeed, set in Awake.
		/// </summary>
		private const  float 	maxSpeed				= 2.5f;
		private const  float	speedImprovement		= 50f;
		private const  float	minSpeed				= 1f;
		/// <summary>
		/// AddStrength multiplies pullSpeed by this factor and RemoveStrength divides by it, so a
		/// matched pair restores the value: 2.5 becomes 5, then 2.5 again.
		/// </summary>
		private const  float	pullSpeedConst			= 2f;
		private	GoTween			tween;
		/// <summary>
		/// True from a shot until the beam deactivates itself; ShootLaser and LaserCannon.CanShoot
		/// rely on it.
		/// </summary>
		private bool			isRunning;
		private bool			elementDetected;
		/// <summary>
		/// Set when an empty beam starts returning, so it cannot catch gems on the way back.
		/// </summary>
		private bool			collectedNear;
		private	float			pullSpeed;
		/// <summary>
		/// Set on a catch so the outward tween's completion does not also start an empty return.
		/// </summary>
		private bool			collected;
		private tk2dSprite		draggableSprite;
		
		void Awake () {
			pullSpeed = maxSpeed;
		}
		
		public void ShootLaser(){
			if(isRunning)
				return;
			// Captured only when idle, so both return tweens aim at the true resting y and z.
			initialPosition = transform.localPosition;
			shootLaser (gameObject.transform);
		}

		public bool IsRunning(){
			return isRunning;
		}
		
		private void shootLaser(Transform otherTransform){
			if(isRunning)
				return;
			collected = false;
			isRunning = true;
			collectedNear = false;
			// Relative move down by the camera's native height over 0.6 s. The tween is stored so
			// a catch can pause it.
			tween = otherTransform.localPositionTo(0.6f,new Vector3(0, -tk2dCamera.Instance.nativeResolutionHeight,0),true);
			tween.setOnCompleteHandler((tween) => {
				Transform ltween = (Transform)((GoTween)tween).target;
				if(collected)
					return;
				
					// Absolute move to x 0 and the saved y and z, which brings the beam back to
					// its start.
					GoTween moveBackTween = ltween.localPositionTo(0.6f,new Vector3(0, initialPosition.y, initialPosition.z),false);
					collectedNear = true;
					moveBackTween.setOnCompleteHandler((tween2) =>{
						gameObject.SetActive(false);
						isRunning = false;
					});
			});
		}
		
		void OnDestroy () {
            Go.killAllTweensWithTarget(this);
		}
		
		void OnTriggerEnter2D( Collider2D other ){
			if(!CanDrag())
				return;
			// Set before the component check, so further triggers are refused until the flag is
			// cleared. It is cleared at once if the object is not a gem.
			elementDetected = true;
			GemObject gemScript = other.gameObject.GetComponent<GemObject>();
			if(gemScript==null){
				elementDetected = false;
				return;
			}

			collected = true;
			// Computed and copied before Destroy, because both read the gem object.
			float time = getCarryingTime(other.gameObject,gemScript);
			SetDraggableGem(other.gameObject);
			Destroy(other.gameObject);
			// Pausing stops the outward motion; its completion handler would also stop at the
			// collected check.
			tween.pause();
			GoTween moveBackTween = gameObject.transform.localPositionTo(time,new Vector3(0, initialPosition.y, initialPosition.z),false);
			moveBackTween.setOnCompleteHandler((tween2) =>{
				// Score is reported only once the carry-back finishes.
				spaceGemController.instance.AddPower(gemScript.GetGemInfo());
				draggableGem.SetActive(false);
				gameObject.SetActive(false);
				isRunning = false;
				elementDetected = false;
			});
		}
		
		private bool CanDrag(){
			// Refused while a gem is being carried or while an empty beam is returning.
			return !elementDetected && !collectedNear;
		}
		
		private float getCarryingTime(GameObject gem,GemObject gemScript){

			Vector3 cannonPosition = cannon.transform.position;
			Vector3 gemPosition = gem.transform.position;
			// Planar distance between cannon and gem, ignoring z.
			float distance = Mathf.Sqrt(Mathf.Pow(cannonPosition.x - gemPosition.x,2) + Mathf.Pow(cannonPosition.y - gemPosition.y,2));

			// Example: a distance of 500 gives 5 / 2.5 = 2 s; after AddStrength (pullSpeed 5) it
			// gives 1 s.
			float time = (distance/100) / pullSpeed;
			
			return time;
		}
		
		private float pullSpeedForWeight(float weight){
			// Clamped into [minSpeed, speedImprovement]; for example, 2.5 + (-3) = -0.5 becomes 1.
			float tempSpeed = pullSpeed + weight;
			
			if(tempSpeed>speedImprovement){
				tempSpeed = speedImprovement;
			}
			
			if(tempSpeed<minSpeed){
				tempSpeed = minSpeed;
			}
			
			return tempSpeed;
		}
		
		private void SetDraggableGem(GameObject gem){
			draggableSprite = draggableGem.GetComponent<tk2dSprite>();
			// The caught gem's sprite name is looked up in draggableGem's own sprite collection,
			// so that collection needs a sprite of the same name.
			string gemName = gem.GetComponent<tk2dSprite>().CurrentSprite.name;
			draggableSprite.SetSprite(gemName);
			draggableGem.transform.rotation = gem.transform.rotation;
			draggableGem.transform.localPosition = relativeGemPosition;
			draggableGem.SetActive(true);
		}

		public void AddStrength(){
			pullSpeed *= pullSpeedConst;
			gameObject.GetComponent<SpriteRenderer>().sprite = strengthLazer;
		}

		public  void RemoveStrength(){
			pullSpeed /= pullSpeedConst;
			gameObject.GetComponent<SpriteRenderer>().sprite = mainLazer;
		}
	}
}
