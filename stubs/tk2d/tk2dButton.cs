// Working replacement for 2D Toolkit's older tk2dButton: a press tells its ButtonPressedEvent handlers. The host and
// the tests press it with SimulateClick; an inactive or disabled button (or one whose collider is disabled) does nothing.
using System;
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandler(tk2dButton source);

	public event ButtonHandler ButtonPressedEvent;

	public void SimulateClick()
	{
		if (!isActiveAndEnabled) return;
		var collider = GetComponent<Collider>();
		if (collider != null && !collider.enabled) return;
		try
		{
			if (ButtonPressedEvent != null) ButtonPressedEvent(this);
		}
		catch (Exception e) { EngineLoop.Report(e); }
	}
}
