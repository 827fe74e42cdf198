/*
 * Shows the running score as text and, at game over, slides the bar to local y 0.
 */
using UnityEngine;

public class ScoreBar : MonoBehaviour
{
	public tk2dTextMesh _scoreTextMesh;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public void SetScore(int score)
	{
		_scoreTextMesh.text = score.ToString();
	}

	public void RunGameOverAnimation(float delay)
	{
		GoTweenConfig config =
			new GoTweenConfig()
				.setEaseType(GoEaseType.ExpoInOut);
		config.delay = delay;
		config.addTweenProperty(
				new PositionTweenProperty(
					new Vector3(transform.localPosition.x, 0.0f, transform.localPosition.z), false, true));

		// This second setEaseType replaces ExpoInOut, so the slide uses SineIn after the given
		// delay.
		config.setEaseType(GoEaseType.SineIn);

		GoTween tween = new GoTween(
			gameObject.transform,
			1,
			config,
			delegate(AbstractGoTween t)
			{
			});

		Go.addTween(tween);
	}
}
