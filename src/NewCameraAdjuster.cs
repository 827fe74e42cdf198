/*
 * Picks FitWidth or FitHeight for the tk2dCamera's current resolution override by comparing target
 * and native resolutions. It rechecks on Awake, Start, OnEnable and every Update, in edit mode
 * too. The camera matrix is rebuilt only when the mode actually changes.
 */
using MelriRia;
using UnityEngine;

[RequireComponent (typeof(tk2dCamera))]
[ExecuteInEditMode]

public class NewCameraAdjuster : MonoBehaviour
{
	
	tk2dCamera camera;
	void Awake()
	{
		camera = GetComponent<tk2dCamera>();
		AdjustCamera();
	}
	
	// Use this for initialization
	void Start () {
		AdjustCamera();
	}
	
	void OnEnable()
	{
		AdjustCamera();
	}
	
	void AdjustCamera()
	{
		
		var widthDiff = 1f - camera.TargetResolution.x/camera.NativeResolution.x;
		var hightDiff = 1f - camera.TargetResolution.y/camera.NativeResolution.y;
		
		var autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitWidth;
		
		// When the target is smaller on both axes, the ratios are inverted. For native 1136x768
		// and target 1024x640, width gives 1-1136/1024=-0.109 and height gives 1-768/640=-0.2, so
		// FitWidth is chosen.
		if(camera.TargetResolution.x < camera.NativeResolution.x && camera.TargetResolution.y < camera.NativeResolution.y)
		{
			widthDiff = 1f -camera.NativeResolution.x / camera.TargetResolution.x;
			hightDiff = 1f -camera.NativeResolution.y / camera.TargetResolution.y;

			if(widthDiff < hightDiff)
			{
				autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitHeight;
			}
			else
			{
				autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitWidth;
			}
		}
		else
		{
			if(widthDiff < hightDiff)
			{
				autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitWidth;
			}
			else
			{
				autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitHeight;
			}
		}
		
		if(camera.CurrentResolutionOverride.autoScaleMode != autoScaleMode)
		{
			camera.CurrentResolutionOverride.autoScaleMode = autoScaleMode;
			camera.UpdateCameraMatrix();
		}
	}
	
	// Update is called once per frame
	void Update () {
		AdjustCamera();
	}
}
