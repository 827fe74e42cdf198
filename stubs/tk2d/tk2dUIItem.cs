// Working replacement for 2D Toolkit's tk2dUIItem: a pressable UI item that sends its down/up/click/release events to
// its handlers and its click, by name, to its sendMessageTarget. The host and the tests press it with SimulateClick (or
// SimulateDown / SimulateUp), the way tk2d's input does; an inactive or disabled item (or one whose collider is
// disabled) does nothing. A handler's exception is logged and kept in EngineLoop.Exceptions, as the engine does.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget = null;
	public string SendMessageOnClickMethodName = "";

	public event Action OnDown, OnUp, OnClick, OnRelease;
	public event Action<tk2dUIItem> OnClickUIItem;
	// Any item going down, as tk2dUIManager's OnAnyPress.
	public static event Action<tk2dUIItem> OnAnyPress;

	bool pressed;
	public bool isPressed { get { return pressed; } }

	public bool CanBePressed
	{
		get
		{
			if (!isActiveAndEnabled) return false;
			var collider = GetComponent<Collider>();
			if (collider != null && !collider.enabled) return false;
			var collider2D = GetComponent<Collider2D>();
			return collider2D == null || collider2D.enabled;
		}
	}

	public void SimulateClick()
	{
		if (!SimulateDown()) return;
		SimulateUp();
	}

	// A finger goes down on the item; false if the item cannot be pressed.
	public bool SimulateDown()
	{
		if (!CanBePressed || pressed) return false;
		pressed = true;
		if (OnAnyPress != null) OnAnyPress(this);
		Send(OnDown, null, null);
		return true;
	}

	// The finger leaves the screen over the item: up, then click while the item is still there to take it, then release.
	public void SimulateUp()
	{
		if (!pressed) return;
		pressed = false;
		Send(OnUp, null, null);
		if (CanBePressed) Send(OnClick, OnClickUIItem, SendMessageOnClickMethodName);
		Send(OnRelease, null, null);
	}

	// Forces the item back to idle, as when the finger slides off it: no up and no click follow.
	public void Exit()
	{
		if (!pressed) return;
		pressed = false;
		Send(OnRelease, null, null);
	}

	void OnDisable() { Exit(); }

	void Send(Action handler, Action<tk2dUIItem> itemHandler, string methodName)
	{
		try
		{
			if (handler != null) handler();
			if (itemHandler != null) itemHandler(this);
			if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName))
				sendMessageTarget.SendMessage(methodName, this, SendMessageOptions.DontRequireReceiver);
		}
		catch (Exception e) { EngineLoop.Report(e); }
	}
}
