/*
 * Slides a collect panel in and out of view. SetPanelStatus(true) shows the collect label and
 * slides the panel in; SetPanelStatus(false) shows the time string, waits three seconds, then
 * slides the panel out and deactivates it. hasCompletedMove is true while either tween runs and
 * blocks further calls, and _isWaiting stops a second slide-out from being queued during the
 * delay.
 */
using UnityEngine;
using System.Collections;

public class LegendSlotsLobbyCollectPanel : MonoBehaviour
{
	public tk2dTextMesh _collectText;
	public tk2dTextMesh _collectTimeText;

	bool hasCompletedMove;
	string _originalSkillsText;
	bool _isWaiting;

	// Use this for initialization
	void Awake()
	{
		hasCompletedMove = false;
		_isWaiting = false;
		_originalSkillsText = _collectText.text;
	}

	void Start()
	{
		// The panel starts inactive, so the first SetPanelStatus(true) passes the active-state
		// check and slides in.
		gameObject.SetActive(false);
		_collectText.enabled = true;
		_collectTimeText.enabled = false;
	}

	// Update is called once per frame
	void Update()
	{

	}


	public void SetPanelStatus(bool enabled, string collectTimeString)
	{
		// A call that asks for the current state, or that arrives while a tween runs, is dropped
		// whole, so the time text is not updated either.
		if (enabled == gameObject.activeInHierarchy || hasCompletedMove == true)
		{
			return;
		}

		if (enabled)
		{
			_collectText.gameObject.SetActive(true);
			_collectTimeText.gameObject.SetActive(false);
			var position = gameObject.transform.localPosition;
			// Drops the panel by one renderer height so SlideIn starts from below its resting
			// spot.
			position.y -= gameObject.GetComponent<Renderer>().bounds.size.y;
			gameObject.transform.localPosition = position;
			SlideIn();
		}
		else
		{
			_collectText.gameObject.SetActive(false);
			_collectTimeText.gameObject.SetActive(true);
			_collectTimeText.text = collectTimeString;

			// Repeated hide calls during the three-second wait only refresh the time text.
			if (_isWaiting == false)
			{
				StartCoroutine(StartPanelSlideOutCoroutine(collectTimeString));
			}
		}
	}

	IEnumerator StartPanelSlideOutCoroutine(string collectTimeString)
	{
		_isWaiting = true;
		yield return new WaitForSeconds(3f);
		SlideOut(delegate()
		{
			_isWaiting = false;
		});
	}

	void SlideIn()
	{
		hasCompletedMove = true;
		gameObject.SetActive(true);

		GoTweenConfig _slideDownConfig = new GoTweenConfig();
		PositionTweenProperty _slideDownPosition = new PositionTweenProperty(new Vector3(0f, 61f, transform.position.z), false, true);
		_slideDownConfig.addTweenProperty(_slideDownPosition);
		_slideDownConfig.setEaseType(GoEaseType.SineInOut);
		var _slideDownTween = new GoTween(transform, 2f, _slideDownConfig, delegate (AbstractGoTween tween)
		{
			hasCompletedMove = false;
			return;
		});
		Go.addTween(_slideDownTween);
	}

	void SlideOut(System.Action onCompletion)
	{
		hasCompletedMove = true;

		GoTweenConfig _slideUpConfig = new GoTweenConfig();
		// Ends at local (0, minus one renderer height) after four seconds, and only then is the
		// object deactivated and _isWaiting cleared.
		PositionTweenProperty _slideUpPosition = new PositionTweenProperty(new Vector3(0f, -gameObject.GetComponent<Renderer>().bounds.size.y, transform.position.z), false, true);
		_slideUpConfig.addTweenProperty(_slideUpPosition);
		_slideUpConfig.setEaseType(GoEaseType.SineInOut);
		var _slideUp = new GoTween(transform, 4f, _slideUpConfig, delegate (AbstractGoTween tween)
		{
			gameObject.SetActive(false);
			hasCompletedMove = false;
			onCompletion();
		});
		Go.addTween(_slideUp);
	}
}
