/*
 * Aims one cannon at the clicked point and fires its LaserBeam, and passes strength changes on to
 * that beam. The beam script is fetched in Start, so CanShoot and PointAndshoot need Start to have
 * run first.
 */
using UnityEngine;

namespace MelriRia.Bonuses
{
	public class LaserCannon:MonoBehaviour, IShipWeapon{
		public	GameObject  laserBeam;
		private LaserBeam 	laserBeamScript;

		
		public bool CanShoot(){
			return !laserBeamScript.IsRunning();
		}
		
		public void PointAndshoot(Vector3 mousePos){
			// pointAt the mouse position
			if(!laserBeamScript.IsRunning()){
				Vector3 screenPoint = Camera.main.WorldToScreenPoint(transform.position);
				Vector3 offset = mousePos - screenPoint;
				// Atan2 plus 90 makes 0 point straight down. A click below gives -90+90 = 0, and a
				// click level to the right gives 90.
				float angle = Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg + 90f;
				// Keeps the aim within ±65. Angles from 65 to 200 (right side and up-right, e.g.
				// 135) become 65. Angles of 200 and above come from clicks to the left or up-left
				// (e.g. 180+90 = 270) and become -65.
				angle = angle > 65f && angle<200f ? 65f : angle;
				angle = angle<-65f || angle>=200f ? -65f : angle;
				transform.eulerAngles = new Vector3(0,0,angle);
				
				laserBeam.SetActive(true);
				laserBeamScript.ShootLaser();
			}
		}
		
		// Use this for initialization
		void Start () {
			laserBeamScript = laserBeam.GetComponent<LaserBeam>();
		}
		
		// Update is called once per frame
		void Update () {
			
		}

		public void AddStrength(){
			laserBeam.GetComponent<LaserBeam>().AddStrength();
		}
		
		public  void RemoveStrength(){
			laserBeam.GetComponent<LaserBeam>().RemoveStrength();
		}
	}
}
