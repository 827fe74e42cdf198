/*
 * Animates a decorative airship. In Start it begins an endless rocking tween, computes off-screen
 * start points on each side from its renderer width, parks at the right one and, after 10 seconds,
 * starts flying. Each 30-second linear crossing ends by starting the reverse crossing from the
 * opposite edge, swapping the sprite and the active particle group, so flights continue
 * indefinitely.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia.GUI
{
  public class LegendSlotsLobbyMoreGamesAirship : MonoBehaviour
  {
    public GameObject _leftParticlesGroup;
    public GameObject _rightParticlesGroup;


    private Vector3 _rightPosition;
    private Vector3 _leftPosition;
    
    tk2dSprite _airshipSprite;
    
    //=======================================
    //===  PreDefindes
    //=======================================
    private void Start()
    {
      _airshipSprite   = GetComponent< tk2dSprite >();
      
      StartRotateTween( RotationDirection.CW );
      
      _rightPosition = transform.position;
      // The right point is 1024 plus the sprite's width and the left point is its negative width,
      // so a sprite 100 wide travels between x 1124 and x -100.
      _rightPosition.x = 1024 + GetComponent< Renderer >().bounds.size.x;
      
      _leftPosition = transform.position;
      _leftPosition.x = -(GetComponent< Renderer >().bounds.size.x);  

      transform.position = _rightPosition;


      StartCoroutine( AirshipFlightCoroutine() );
    }

    private void Update()
    {
			
    }

    private void StartRotateTween( RotationDirection direction )
    {
      // Each 5-second tween rotates toward plus or minus 5 on z, and its completion starts the
      // opposite one, so the airship rocks back and forth.
      float             rotateTarget  = ( direction == RotationDirection.CW ) ? 5.0f : -5.0f;

      GoTweenConfig rotateTween = new GoTweenConfig();
      rotateTween.addTweenProperty( new RotationTweenProperty( new Vector3( 0, 0, rotateTarget ), false, true ));
      rotateTween.setEaseType( GoEaseType.SineInOut );
      GoTween rotateTypeTween = new GoTween( this.transform, 5.0f, rotateTween, (t) =>
        {
          RotationDirection newDirection = ( direction == RotationDirection.CCW ) ? RotationDirection.CW : RotationDirection.CCW;
          StartRotateTween( newDirection );
        });

      Go.addTween( rotateTypeTween );
    }

    IEnumerator AirshipFlightCoroutine()
    {
      yield return new WaitForSeconds( 10.0f );

      MoveInDirection( MotionDirection.RightToLeft, 30.0f );
    }

    enum MotionDirection
    {
      LeftToRight,
      RightToLeft,
    }

    enum RotationDirection
    {
      CW,
      CCW,
    }
    
    private void Move( MotionDirection direction, float duration )
    {
      MotionDirection newDirection = (direction == MotionDirection.LeftToRight) ? MotionDirection.RightToLeft : MotionDirection.LeftToRight;
      MoveInDirection( newDirection, duration );
    }
    
    private void MoveInDirection( MotionDirection direction, float duration )
    {
      Vector3 to;

      if( direction == MotionDirection.LeftToRight )
      {
        // Each leg snaps to its starting edge before the tween begins, so the position never
        // drifts between crossings.
        transform.position = _leftPosition;
        to = _rightPosition;
        
        _airshipSprite.SetSprite( "OtherGamesDirigibleFront" );
        
        // Exactly one particle group is active per direction: right-bound flights show the right
        // group and left-bound flights the left group.
        _leftParticlesGroup.SetActive( false );
        _rightParticlesGroup.SetActive( true );
      }
      else
      {
        transform.position = _rightPosition;
        to = _leftPosition;
        
        _airshipSprite.SetSprite( "OtherGamesDirigibleBack" );
        
        _leftParticlesGroup.SetActive( true );
        _rightParticlesGroup.SetActive( false );
      }

      GoTweenConfig mainTween = new GoTweenConfig();
      mainTween.addTweenProperty( new PositionTweenProperty( to, false ));
      mainTween.setEaseType( GoEaseType.Linear );
      GoTween airShipTween = new GoTween( this.transform, duration, mainTween, (t) =>
        {
          // Completion reverses the direction and keeps the same duration, chaining crossings
          // without end.
          MotionDirection newDirection = ( direction == MotionDirection.LeftToRight ) ? MotionDirection.RightToLeft : MotionDirection.LeftToRight;
          MoveInDirection( newDirection, duration );
        } );

      Go.addTween( airShipTween );
    }
  }
}
