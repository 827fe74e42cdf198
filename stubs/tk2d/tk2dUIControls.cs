// Working replacement for 2D Toolkit's UI controls: a toggle button that flips on its item's click and tells its
// handlers, a progress bar holding a value in 0..1, a scrollbar whose value and thumb follow a finger on its thumb or
// bar, a scrollable area with its scroll state and event whose content follows a finger swiping its background, a
// text input holding its text and focus, a drag item driven by its item, and the UI sound item and audio manager that
// play the click sound through the AudioSource stand-in.
using System;
using UnityEngine;

[RequireComponent(typeof(tk2dUIItem))]
public class tk2dUIToggleButton : MonoBehaviour
{
	public GameObject onStateGO, offStateGO;
	[SerializeField] bool isOn;
	public event Action<tk2dUIToggleButton> OnToggle;
	tk2dUIItem item;

	public bool IsOn
	{
		get { return isOn; }
		set
		{
			if (isOn == value) return;
			isOn = value;
			ShowState();
			if (OnToggle != null) OnToggle(this);
		}
	}

	void Awake() { ShowState(); }
	void OnEnable() { item = GetComponent<tk2dUIItem>(); if (item != null) item.OnClick += Toggle; }
	void OnDisable() { if (item != null) item.OnClick -= Toggle; }
	void Toggle() { IsOn = !isOn; }

	void ShowState()
	{
		if (onStateGO != null) onStateGO.SetActive(isOn);
		if (offStateGO != null) offStateGO.SetActive(!isOn);
	}
}

public class tk2dUIProgressBar : MonoBehaviour
{
	[SerializeField] float percent;
	public float Value { get { return percent; } set { percent = Mathf.Clamp01(value); } }
}

public class tk2dUIScrollbar : MonoBehaviour
{
	public tk2dUIItem barUIItem, thumbBtn;
	public Transform thumbTransform;
	public float scrollBarLength, thumbLength;
	[SerializeField] float percent;
	float grab;
	bool dragging;

	public float Value
	{
		get { return percent; }
		set
		{
			percent = Mathf.Clamp01(value);
			if (thumbTransform == null) return;
			var p = thumbTransform.localPosition;
			p.x = percent * (scrollBarLength - thumbLength);
			thumbTransform.localPosition = p;
		}
	}

	// A finger on the thumb drags it along the (horizontal) bar, one on the bar brings the thumb's middle under it;
	// the value follows.
	void Update()
	{
		bool onThumb = thumbBtn != null && thumbBtn.isPressed;
		if (!onThumb && (barUIItem == null || !barUIItem.isPressed) || thumbTransform == null || Camera.main == null || scrollBarLength <= thumbLength) { dragging = false; return; }
		float along = thumbTransform.parent.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition)).x;
		if (!dragging) grab = onThumb ? along - percent * (scrollBarLength - thumbLength) : thumbLength / 2f;
		dragging = true;
		Value = (along - grab) / (scrollBarLength - thumbLength);
	}
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public enum Axes { XAxis, YAxis }
	[SerializeField] float contentLength = 1f, visibleAreaLength = 1f;
	public GameObject contentContainer;
	public tk2dUIItem backgroundUIItem;
	public Axes scrollAxes = Axes.YAxis;
	float percent, pressedPercent;
	Vector3 pressedAt;
	bool swiping;
	public event Action<tk2dUIScrollableArea> OnScroll;

	public float Value
	{
		get { return percent; }
		set
		{
			value = Mathf.Clamp01(value);
			if (value == percent) return;
			SetScrollPercentWithoutEvent(value);
			if (OnScroll != null) OnScroll(this);
		}
	}

	public void SetScrollPercentWithoutEvent(float value)
	{
		percent = Mathf.Clamp01(value);
		if (contentContainer == null) return;
		var p = contentContainer.transform.localPosition;
		float offset = percent * Mathf.Max(0f, contentLength - visibleAreaLength);
		if (scrollAxes == Axes.XAxis) p.x = -offset; else p.y = offset;
		contentContainer.transform.localPosition = p;
	}

	// A finger pressed on the background swipes the content along the axis (the content follows it).
	void Update()
	{
		bool pressed = backgroundUIItem != null && backgroundUIItem.isPressed;
		if (pressed && !swiping) { pressedAt = Input.mousePosition; pressedPercent = percent; }
		swiping = pressed;
		if (!swiping) return;
		var moved = Input.mousePosition - pressedAt;
		Value = pressedPercent + (scrollAxes == Axes.XAxis ? -moved.x : moved.y) / Mathf.Max(1f, contentLength - visibleAreaLength);
	}
}

public class tk2dUITextInput : MonoBehaviour
{
	public GameObject unSelectedStateGO;
	public int maxCharacterLength = 30;
	[SerializeField] string text = "";
	bool focus;

	public bool IsFocus { get { return focus; } }
	public void SetFocus(bool focus) { this.focus = focus; }

	// as tk2d's input does, a press on another item takes the focus away
	void OnEnable() { tk2dUIItem.OnAnyPress += AnyPress; }
	void OnDisable() { tk2dUIItem.OnAnyPress -= AnyPress; focus = false; }
	void AnyPress(tk2dUIItem item)
	{
		for (var t = item.transform; t != null; t = t.parent) if (t == transform) return;
		focus = false;
	}

	public string Text
	{
		get { return text; }
		set
		{
			value = value ?? "";
			text = value.Length > maxCharacterLength ? value.Substring(0, maxCharacterLength) : value;
		}
	}
}

// Follows its item: a press starts a drag; the release ends it, as a drop if the item was dragged, else as a click.
[RequireComponent(typeof(tk2dUIItem))]
public class tk2dUIDragItem : MonoBehaviour
{
	public event Action OnButtonDownStartAction, OnReleaseAction, OnClick;
	tk2dUIItem item;
	bool dragged;

	void OnEnable()
	{
		item = GetComponent<tk2dUIItem>();
		if (item == null) return;
		item.OnDown += Down;
		item.OnRelease += Release;
	}

	void OnDisable()
	{
		if (item == null) return;
		item.OnDown -= Down;
		item.OnRelease -= Release;
	}

	// Moves the pressed item to a world position, as a finger dragging it does.
	public void SimulateDrag(Vector3 worldPosition)
	{
		if (item == null || !item.isPressed) return;
		transform.position = new Vector3(worldPosition.x, worldPosition.y, transform.position.z);
		dragged = true;
	}

	void Down()
	{
		dragged = false;
		if (OnButtonDownStartAction != null) OnButtonDownStartAction();
	}

	void Release()
	{
		var handler = dragged ? OnReleaseAction : OnClick;
		dragged = false;
		if (handler != null) handler();
	}
}

[RequireComponent(typeof(tk2dUIItem))]
public class tk2dUISoundItem : MonoBehaviour
{
	public AudioClip clickButtonSound;
	tk2dUIItem item;

	void OnEnable() { item = GetComponent<tk2dUIItem>(); if (item != null) item.OnClick += PlayClick; }
	void OnDisable() { if (item != null) item.OnClick -= PlayClick; }
	void PlayClick() { if (clickButtonSound != null) tk2dUIAudioManager.Instance.Play(clickButtonSound); }
}

[RequireComponent(typeof(AudioSource))]
public class tk2dUIAudioManager : MonoBehaviour
{
	static tk2dUIAudioManager instance;

	public static tk2dUIAudioManager Instance
	{
		get
		{
			if (instance == null) instance = FindObjectOfType<tk2dUIAudioManager>();
			if (instance == null) instance = new GameObject("tk2dUIAudioManager").AddComponent<tk2dUIAudioManager>();
			return instance;
		}
	}

	public void Play(AudioClip clip)
	{
		if (clip == null) return;
		var source = GetComponent<AudioSource>();
		source.clip = clip;
		source.Play();
	}
}
