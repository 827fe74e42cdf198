/*
 * Checks that RotationAnimator turns its transform by m_RotationVector degrees per second, that
 * Instantiate copies the vector, and that only the active copy keeps turning.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EngineLoopTests : EngineTest
	{
		[Fact]
		public void RotationAnimatorTurnsItsObjectEachFrameAndItsCopyDoesToo()
		{
			var spinner = new GameObject("Spinner").AddComponent<RotationAnimator>();
			spinner.m_RotationVector = new Vector3(0f, 0f, 90f);

			EngineLoop.RunSeconds(0.5f);
			Assert.Equal(45f, spinner.transform.localEulerAngles.z, 2);

			var copy = Object.Instantiate(spinner);
			Assert.Equal(new Vector3(0f, 0f, 90f), copy.m_RotationVector);
			spinner.gameObject.SetActive(false);
			EngineLoop.RunSeconds(0.5f);

			Assert.Equal(45f, spinner.transform.localEulerAngles.z, 2);
			// The copy starts from the copied 45° and adds 45 more.
			Assert.Equal(90f, copy.transform.localEulerAngles.z, 2);
		}
	}
}
