/*
 * Holds a single lazily created manager that keeps the list of open Screens and gives each new one
 * a z depth in front of the others. Screen.Start calls pushScreen, which also subscribes to the
 * screen's onClose so screenClosed removes it again. Chartboost pause events switch an
 * input-blocking screen on or off through blockInput and enableInput.
 */
namespace MelriRia {

	using UnityEngine;
	using System.Collections.Generic;
	using ChartboostSDK;
	
	public class ScreenManager {

		static ScreenManager sharedScreenManager = null;
		
		Screen inputBlocker;
		/// <summary>
		/// More negative z is treated as closer to the camera: stacked screens step by -10, and top
		/// screens sit at -190.
		/// </summary>
		const float defaultScreenDistanceFromCamera = -10f;
		const float screenStackDistance = -10f;
		const float topScreenDistance = -190f;
		
		private List<Screen> screens = new List<Screen>();
		
		private ScreenManager() {
			Chartboost.onPause += pauseReceived;
		}

		~ScreenManager() {
			Chartboost.onPause -= pauseReceived;
		}
		
		public static ScreenManager sharedManager() {
			if (sharedScreenManager == null) {
				sharedScreenManager = new ScreenManager();
			}		
			return sharedScreenManager;
		}
		
		public void pushScreen(Screen screen) {
			// With non-top screens at -10 and -20, minZ is -20 and newZ is -30; with none open,
			// newZ is -20. Top screens are skipped so they do not push the stack forward.
			float minZ = defaultScreenDistanceFromCamera;

            foreach (Screen s in screens) {
                if (!s.isTopScreen) {
				    minZ = Mathf.Min(minZ, s.gameObject.transform.position.z);
                }
			}
			float newZ = minZ + screenStackDistance;

            if (screen.isTopScreen) {
                newZ = topScreenDistance;
            }

            LogManager.sharedManager.Log( string.Format("Pushing screen \"{0}\" to z {1}", 
                screen.name, 
                newZ) );

            // If the deepest screen is at -190, the next would get -200 and is clamped to -190,
            // the same depth as top screens.
            if (newZ < topScreenDistance) {
                // We need to make sure that our distance from camera doesn't get too ridiculous
                LogManager.sharedManager.LogError("Pushing a new screen caused a screen to go too close to the camera");
                newZ = topScreenDistance;
            }
			screen.transform.localPosition = new Vector3(
				screen.transform.position.x,
				screen.transform.position.y,
                newZ);
			
			screens.Add(screen);
			// Without this subscription a closed screen would stay in the list and keep affecting
			// minZ.
			screen.onClose += new Screen.CloseDelegate(screenClosed);
		}

		/// <summary>
		/// Only one blocker exists at a time, so repeated calls do nothing until enableInput clears
		/// it.
		/// </summary>
		public void blockInput() {
			
			// Block input with an invisible full-screen sprite
			if (inputBlocker == null) {
				GameObject prefab = (GameObject) Resources.Load("Code/MelriRia/Screens/InputBlocker");
				GameObject blockerObj = GameObject.Instantiate(prefab);
				// The blocker's Screen registers itself through its own Start, like any other
				// screen.
				inputBlocker = blockerObj.GetComponent<Screen>();
			}
		}
		
		public void enableInput() {
			if (inputBlocker != null) {
				inputBlocker.Close();
				inputBlocker = null;
			}
		}
		
		private void screenClosed(Screen screen) {
			screens.Remove(screen);
		}

		private void pauseReceived(bool pause) {
			LogManager.sharedManager.Log("pauseReceived: " + pause);
			// True blocks input and false closes the blocker.
			if (pause) {
				blockInput();
			} else {
				enableInput();
			}
		}
	}
}
