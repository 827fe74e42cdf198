/*
 * Shows a pulsing downloading label and a progress bar for a stage download. StartDownloadSequence
 * reveals both sprites, zeroes the bar and starts a self-repeating scale tween; SetProgress
 * updates the bar; FinishDownloadSequence hides both and kills the label's tweens, which ends the
 * loop.
 */
using UnityEngine;

public class LegendSlotsLobbyStageDownloadProgress : MonoBehaviour
{
  public tk2dSprite        _downloadingTextSprite;
  public tk2dClippedSprite _downloadProgressSprite;

	// Use this for initialization
	void Start()
	{
    SetVisibility( false );
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}

  private void RunTextScaleAnimation( ScaleDirection direction )
  {
    ScaleDirection  newDirection      = ScaleDirection.ScaleUp;
    float						scale							= ( direction == ScaleDirection.ScaleUp ) ? 1.05f : 1.0f;

    GoTweenConfig 	tween 						= new GoTweenConfig();
    tween.addTweenProperty( new ScaleTweenProperty( new Vector3( scale, scale, 1.0f ), false ));
    tween.setEaseType( GoEaseType.SineInOut );
    GoTween rotateTypeTween = new GoTween( _downloadingTextSprite.transform, 1.0f, tween, (t) =>
      {
        // Each completed tween starts the opposite one, so the label swings between 1.05 and 1.0
        // scale every second until its tweens are killed.
        newDirection = ( direction == ScaleDirection.ScaleDown ) ? ScaleDirection.ScaleUp : ScaleDirection.ScaleDown;
        RunTextScaleAnimation( newDirection );
      });

    Go.addTween( rotateTypeTween );
  }

  private void SetVisibility( bool show )
  {
    _downloadingTextSprite.gameObject.SetActive( show );
    _downloadProgressSprite.gameObject.SetActive( show );
  }

  public void StartDownloadSequence()
  {
    SetVisibility( true );
    SetProgress( 0.0f );

    RunTextScaleAnimation( ScaleDirection.ScaleUp );
  }

  public void FinishDownloadSequence()
  {
    SetVisibility( false );
    Go.killAllTweensWithTarget( _downloadingTextSprite.transform );
  }

  public void SetProgress( float progress )
  {
    // Out-of-range input is clamped, so 1.4 draws a full bar and -0.2 an empty one.
    float finalProgress = Mathf.Clamp( progress, 0.0f, 1.0f );

    Rect clipRect = _downloadProgressSprite.ClipRect;
    clipRect.height = finalProgress;
    _downloadProgressSprite.ClipRect = clipRect;
  }

  private enum ScaleDirection
  {
    ScaleUp,
    ScaleDown
  }
}
