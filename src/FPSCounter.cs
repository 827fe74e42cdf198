/*
 * Shows a frames-per-second readout on a tk2dTextMesh. Start keeps a single instance, optionally
 * wires a button to open the memory usage screen, and places the text half its size in from the
 * left edge and down from the top of the camera's screen extents.
 */
using MelriRia;
using UnityEngine;

public class FPSCounter : MonoBehaviour {

	private const float UPDATE_FPS_INTERVAL = 0.5f;
	
	public tk2dTextMesh textMesh;
	public tk2dUIItem memoryUsageButton;
	
	int frameCount = 0;
	float timeLeft = 0f;

	void Start () {

		// Finding more than one FPSCounter means this one is a duplicate, so it removes itself
		// before registering any click handler.
		if(FindObjectsOfType<FPSCounter>().Length>1)
		{
			Destroy(gameObject);
			return;
		}

		if(memoryUsageButton != null)
			memoryUsageButton.OnClick += MemoryUsageScreen.instantiateMemoryUsageScreen;
		
		var cam = FindObjectOfType<tk2dCamera>();
		var screenRect = cam.ScreenExtents;
		
		var pos = gameObject.transform.position;
		pos.x = textMesh.GetComponent<Renderer>().bounds.extents.x;
		pos.y = screenRect.height - textMesh.GetComponent<Renderer>().bounds.extents.y;
		gameObject.transform.position = pos;
	}

	void Update () {
		// Frames are counted only at normal time scale; any other scale, including a pause, shows
		// 0 and leaves the counters untouched.
		if(Time.timeScale == 1f)
		{
			frameCount++;
			timeLeft += Time.deltaTime;

			if(timeLeft >= UPDATE_FPS_INTERVAL)
			{
				// Frames are averaged over the elapsed time. Subtracting the interval instead of
				// zeroing it carries leftover time forward: 30 frames in 0.52s shows 58 and keeps
				// 0.02s.
				float fps = frameCount / timeLeft;
				frameCount = 0;
				timeLeft -= UPDATE_FPS_INTERVAL;
				textMesh.text = "FPS: " + Mathf.Round(fps);
			}
		}
		else
		{
			textMesh.text = "FPS: 0";
		}
	}
}
