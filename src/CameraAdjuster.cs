/*
 * On Awake, sets the sibling tk2dCamera's orthographicPixelsPerMeter to 0.92 when Tools.IS_IPad()
 * is true, else 1.0; this also runs in edit mode.
 */
using MelriRia;
using UnityEngine;

[ExecuteInEditMode]

public class CameraAdjuster : MonoBehaviour{

	public bool is_iPad;

	float cameraSizeForiPad = 0.92f;

	

	void Awake ()
	{
		tk2dCamera camera = GetComponent<tk2dCamera>();

		if (Tools.IS_IPad())
		{
			Debug.Log("ipad camera adjust");
			camera.CameraSettings.orthographicPixelsPerMeter = cameraSizeForiPad;

		} else
		{
			camera.CameraSettings.orthographicPixelsPerMeter = 1.00f;
		}
	}

	void Update ()
	{
	}
}
