/*
 * Animates a line along a path of segment points at a set speed and colour, reporting the end
 * through onAnimationComplete.
 */
namespace MelriRia
{
	using System;
	using UnityEngine;

	public interface IAnimatedLineDrawer
	{
		Action onAnimationComplete { get; set; }
		void SetMovementPoints(Vector3[] i_Segments);
		void SetMovementSpeedPerSegment(float i_Speed);
		void SetColor(Color i_Color);
		void startMoving();
		void FinishMovementNow();
		void Destroy();
	}
}
