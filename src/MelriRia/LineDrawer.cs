/*
 * Draws and animates win lines with Vectrosity lines and fire-ball prefabs. Static lines come from
 * DrawLine, and DrawSquare either draws a closed rectangle or hands off to startSquareAnimation,
 * which spawns fire-ball objects that travel its corners. startLineAnimation spawns an animated
 * line prefab and relays its completion through onLineAnimationEndEvent. Line-win fire balls are
 * kept in a list so stopSquareAnimation can stop them together.
 */
namespace MelriRia
{
	using System.Collections.Generic;
	using UnityEngine;
	using Vectrosity;
	
	public class LineDrawer
	{
		/// <summary>
		/// Tag passed to every fire ball this drawer spawns.
		/// </summary>
		string r_resourceRequestTag;
		
		public LineDrawer(string resourceRequestTag)
		{
			r_resourceRequestTag = resourceRequestTag;
		}

		/// <summary>
		/// Holds only the four balls from the latest line-win square animation; it is cleared when
		/// a new one starts and after stopSquareAnimation.
		/// </summary>
		List<FireBallMovement> r_FireBallMovements = new List<FireBallMovement>();

		/// <summary>
		/// Minimum width: any requested width below 7 is raised to 7.
		/// </summary>
		public const int r_DefaultLineWidth = 7;

		public event AnimationComplete onLineAnimationEndEvent;

		/// <summary>
		/// Loads the additive particle material on each call and builds a continuous line with
		/// welded joins, so a closed point list such as DrawSquare's five points renders as one
		/// unbroken outline.
		/// </summary>
		public VectorLine DrawLine( Vector3[] i_Points, Color i_Color, float i_Width )
		{
			Material material = Resources.Load( "Vectrosity/Materials/Particles-Additive-Line" ) as Material;
			if ( i_Width < r_DefaultLineWidth )
				i_Width = r_DefaultLineWidth;
			var vector_line = new VectorLine("Line", i_Points, i_Color, material, i_Width, LineType.Continuous, Joins.Weld);
			vector_line.continuousTexture = true;
			vector_line.Draw3D();
			return vector_line;
		}
		
		/// <summary>
		/// Builds and draws the line exactly as DrawLine does, with the same material, width clamp
		/// and join style.
		/// </summary>
		public VectorLine DrawLineForFirstShow( Vector3[] i_Points, Color i_Color, float i_Width, float i_Duration )
		{
			Material material = Resources.Load( "Vectrosity/Materials/Particles-Additive-Line" ) as Material;
			if ( i_Width < r_DefaultLineWidth )
				i_Width = r_DefaultLineWidth;
			var vector_line = new VectorLine("Line", i_Points, i_Color, material, i_Width, LineType.Continuous, Joins.Weld);
			vector_line.continuousTexture = true;
			vector_line.Draw3D();
			return vector_line;
		}
		
		/// <summary>
		/// Completes the rectangle from two corners, taking z for both derived corners from
		/// bottomRight. When animateSquare is true, it starts a special-win fire animation with
		/// speed 0.8, one repetition and sound, and returns null, so callers must not expect a line
		/// object in that case.
		/// </summary>
		public VectorLine DrawSquare( Vector3 topLeft, Vector3 bottomRight, Color i_Color, float i_Width, bool animateSquare )
		{
			Vector3 topRight = new Vector3( bottomRight.x, topLeft.y, bottomRight.z );
			Vector3 bottomLeft = new Vector3( topLeft.x, bottomRight.y, bottomRight.z );
			
			if ( animateSquare )
			{
				startSquareAnimation( bottomLeft, topLeft, topRight, bottomRight, 0.8f, 1, true, FireLineDrawEvent.FIRE_LINE_DRAW_SPECIAL_WIN );
				return null;
			}
			
			// Five points, with the first repeated at the end, close the outline.
			return DrawLine( new [] { bottomLeft, topLeft, topRight, bottomRight, bottomLeft }, i_Color, i_Width );
		}

		/// <summary>
		/// Chooses the prefab by event type; any other type leaves it null and the method returns
		/// without spawning anything.
		/// </summary>
		public void startSquareAnimation( Vector3 bottomLeft, Vector3 topLeft, Vector3 topRight, Vector3 bottomRight, float speed, int repetitions, bool playSound, FireLineDrawEvent eventType )
		{
			GameObject fireLine = null;
			switch ( eventType )
			{
			case FireLineDrawEvent.FIRE_LINE_DRAW_LINE_WIN:
				fireLine = Resources.Load<GameObject>( "Prefabs/PreLoad/Lines/FireLines/FireLinePrefab" );
				break;
			case FireLineDrawEvent.FIRE_LINE_DRAW_SPECIAL_WIN:
				fireLine = Resources.Load<GameObject>( "Prefabs/PreLoad/Lines/FireLines/SpecialWinFireLinePrefab" );
				break;
			}
			
			if ( fireLine == null )
				return;

			// A special win spawns a single ball that is not added to r_FireBallMovements, so
			// stopSquareAnimation does not reach it.
			if ( eventType == FireLineDrawEvent.FIRE_LINE_DRAW_SPECIAL_WIN )
			{
				var lineObject = GameObject.Instantiate( fireLine );
				var ball = lineObject.GetComponent<FireBallMovement>();
				ball.setResourceRequestTag(r_resourceRequestTag);
				
				ball.LowerLeftCorner = bottomLeft;
				ball.UpperLeftCorner = topLeft;
				ball.UpperRightCorner = topRight;
				ball.LowerRightCorner = bottomRight;
				ball.Speed = speed;
				ball.Repetitions = repetitions;
				ball.PlaySound = playSound;
				ball.startMoving();
			}
			else if ( eventType == FireLineDrawEvent.FIRE_LINE_DRAW_LINE_WIN )
			{
				r_FireBallMovements.Clear();
				Vector3 lowerLeftCorner = bottomLeft;
				Vector3 upperLeftCorner = topLeft;
				Vector3 upperRightCorner = topRight;
				Vector3 lowerRightCorner = bottomRight;
				
				var lineObject = GameObject.Instantiate( fireLine );
				var ball = lineObject.GetComponent<FireBallMovement>();
				ball.setResourceRequestTag(r_resourceRequestTag);
				ball.LowerLeftCorner = lowerLeftCorner;
				ball.UpperLeftCorner = upperLeftCorner;
				ball.UpperRightCorner = upperRightCorner;
				ball.LowerRightCorner = lowerRightCorner;
				ball.Speed = speed;
				ball.Repetitions = repetitions;
				ball.PlaySound = playSound;
				ball.startMoving();
				r_FireBallMovements.Add(ball);
				
				var lineObject2 = GameObject.Instantiate( fireLine );
				var ball2 = lineObject2.GetComponent<FireBallMovement>();
				ball2.setResourceRequestTag(r_resourceRequestTag);
				ball2.LowerLeftCorner = upperLeftCorner;
				ball2.UpperLeftCorner = upperRightCorner;
				ball2.UpperRightCorner = lowerRightCorner;
				ball2.LowerRightCorner = lowerLeftCorner;
				ball2.Speed = speed;
				ball2.Repetitions = repetitions;
				ball2.PlaySound = playSound;
				ball2.startMoving();
				r_FireBallMovements.Add(ball2);
				
				var lineObject3 = GameObject.Instantiate( fireLine );
				var ball3 = lineObject3.GetComponent<FireBallMovement>();
				ball3.setResourceRequestTag(r_resourceRequestTag);
				ball3.LowerLeftCorner = upperRightCorner;
				ball3.UpperLeftCorner = lowerRightCorner;
				ball3.UpperRightCorner = lowerLeftCorner;
				ball3.LowerRightCorner = upperLeftCorner;
				ball3.Speed = speed;
				ball3.Repetitions = repetitions;
				ball3.PlaySound = playSound;
				ball3.startMoving();
				r_FireBallMovements.Add(ball3);
				
				var lineObject4 = GameObject.Instantiate( fireLine );
				var ball4 = lineObject4.GetComponent<FireBallMovement>();
				ball4.setResourceRequestTag(r_resourceRequestTag);
				ball4.LowerLeftCorner = lowerRightCorner;
				ball4.UpperLeftCorner = lowerLeftCorner;
				ball4.UpperRightCorner = upperLeftCorner;
				ball4.LowerRightCorner = upperRightCorner;
				ball4.Speed = speed;
				ball4.Repetitions = repetitions;
				ball4.PlaySound = playSound;
				ball4.startMoving();
				r_FireBallMovements.Add(ball4);
			}
		}
		
		/// <summary>
		/// The duration is split evenly across segments: a 2-second animation over 5 points gives
		/// 0.5 per segment; with a single point the divisor is zero and float division yields
		/// infinity. This method loads the prefab with its resourceRequestTag argument, not the tag
		/// given to the constructor.
		/// </summary>
		public IAnimatedLineDrawer startLineAnimation( Vector3[] points, Color color, float animationDuration, string resourceRequestTag )
		{
			float speed = animationDuration / ( points.Length - 1);
			var fireLineAnimationPrefab = ResourceManager.sharedManager.LoadPrefab("Prefabs/PreLoad/Lines/AnimatedLines/AnimatedLinePrefab", resourceRequestTag);
			var fireLineGameObject = GameObject.Instantiate( fireLineAnimationPrefab );
			var fireLine = fireLineGameObject.GetComponent(typeof(IAnimatedLineDrawer)) as IAnimatedLineDrawer;
			// Resolves to the parameterless private startLineAnimation overload, which re-raises
			// completion as onLineAnimationEndEvent.
			fireLine.onAnimationComplete += startLineAnimation;
			fireLine.SetMovementPoints( points );
			fireLine.SetMovementSpeedPerSegment( speed );
			fireLine.SetColor( color );
			fireLine.startMoving();
			return fireLine;
		}
		
		public void stopSquareAnimation()
		{
			foreach(var fired in r_FireBallMovements)
			{
				// Entries for destroyed Unity objects compare equal to null and are skipped.
				if(fired!=null)
				{
					fired.Stop();
				}
			}
			r_FireBallMovements.Clear();
		}
		
		void startLineAnimation()
		{
			if(onLineAnimationEndEvent != null)
				onLineAnimationEndEvent();
		}
		
		public void finishLineAnimationNow(IAnimatedLineDrawer fireLine)
		{
			fireLine.FinishMovementNow();
		}
	}
}
