// Stand-in for 2D Toolkit's camera and camera anchor: the camera keeps its native resolution, pixels-per-meter setting
// and resolution override, reads the target resolution from Screen and works out the visible world extents; the
// anchor keeps its camera and pixel offset. Nothing is drawn.
using System;
using UnityEngine;

[Serializable]
public class tk2dCameraSettings
{
	public float orthographicPixelsPerMeter = 1f;
}

[Serializable]
public class tk2dCameraResolutionOverride
{
	public enum AutoScaleMode { None, FitWidth, FitHeight }
	public AutoScaleMode autoScaleMode = AutoScaleMode.None;
}

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
	static tk2dCamera instance;

	public int nativeResolutionWidth = 960;
	public int nativeResolutionHeight = 640;
	[SerializeField] tk2dCameraSettings cameraSettings = new tk2dCameraSettings();
	[SerializeField] tk2dCameraResolutionOverride resolutionOverride = new tk2dCameraResolutionOverride();

	public static tk2dCamera Instance { get { if (instance == null) instance = FindObjectOfType<tk2dCamera>(); return instance; } }

	public Camera ScreenCamera { get { return GetComponent<Camera>(); } }
	public tk2dCameraSettings CameraSettings { get { return cameraSettings; } }
	public tk2dCameraResolutionOverride CurrentResolutionOverride { get { return resolutionOverride; } }
	public Vector2 NativeResolution { get { return new Vector2(nativeResolutionWidth, nativeResolutionHeight); } }
	public Vector2 TargetResolution { get { return new Vector2(Screen.width, Screen.height); } }

	// The world rectangle that the screen shows, from the bottom-left corner, scaled by the override's fit.
	public Rect ScreenExtents
	{
		get
		{
			var target = TargetResolution;
			float scale = 1f;
			if (resolutionOverride.autoScaleMode == tk2dCameraResolutionOverride.AutoScaleMode.FitWidth) scale = target.x / nativeResolutionWidth;
			else if (resolutionOverride.autoScaleMode == tk2dCameraResolutionOverride.AutoScaleMode.FitHeight) scale = target.y / nativeResolutionHeight;
			float unitsPerPixel = 1f / (Mathf.Approximately(scale, 0f) ? 1f : scale) / cameraSettings.orthographicPixelsPerMeter;
			return new Rect(0f, 0f, target.x * unitsPerPixel, target.y * unitsPerPixel);
		}
	}

	public void UpdateCameraMatrix() { }

	void Awake() { if (instance == null) instance = this; }
	void OnDestroy() { if (instance == this) instance = null; }
}

public class tk2dCameraAnchor : MonoBehaviour
{
	Camera anchorCamera;
	[SerializeField] Vector2 anchorOffsetPixels;

	public Camera AnchorCamera { get { return anchorCamera; } set { anchorCamera = value; } }
	public Vector2 AnchorOffsetPixels { get { return anchorOffsetPixels; } set { anchorOffsetPixels = value; } }

	public void ForceUpdateTransform() { }
}
