/*
 * Drives a short-lived score label: Awake caches the text mesh and SetScore writes the number into
 * it. On Start, two independent tweens run together: one moves the object 150 units up over 2
 * seconds and destroys it when done, and the other fades the text to transparent over 1.5 seconds.
 */
using System;
using UnityEngine;

public class CoinScoreTextScript : MonoBehaviour
{
  private tk2dTextMesh scoreText;

  private void Awake()
  {
    // Cached in Awake rather than Start, so SetScore works when it is called right after
    // instantiation, before Start has run.
    this.scoreText = this.GetComponent<tk2dTextMesh>();
  }

  private void Start()
  {
    this.FlyUpTween();
    this.FadeOutTween();
  }

  private void FlyUpTween()
  {
    GoTweenConfig tweenConfig = new GoTweenConfig().setEaseType(GoEaseType.QuadIn);
    tweenConfig.delay = 0.0f;
    tweenConfig.addTweenProperty(new PositionTweenProperty(new Vector3(0.0f, 150f, 0.0f), true, true)).setEaseType(GoEaseType.Linear);
    GoTween goTween = new GoTween(gameObject.transform, 2f, tweenConfig, tween => DestroyObject(gameObject));
    Go.addTween(goTween);
  }

  private void FadeOutTween()
  {
    GoTweenConfig tweenConfig = new GoTweenConfig().setEaseType(GoEaseType.QuadIn);
    tweenConfig.delay = 0.0f;
    tweenConfig.addTweenProperty(new ColorTweenProperty("color", new Color(1f, 1f, 1f, 0.0f), false)).setEaseType(GoEaseType.Linear);
    GoTween goTween = new GoTween(scoreText, 1.5f, tweenConfig, tween => { });
    Go.addTween(goTween);
  }

  private void Update()
  {
  }

  public void SetScore(int score)
  {
    this.scoreText.text = score.ToString();
  }
}
