/*
 * Serializable per-column and per-row delays and hit sound count for cascades.
 */
namespace MelriRia 
{
	[System.Serializable]
	public class CascadeAnimationSettings
	{
		public float delayPerColumn = 0f;
		public float delayPerRow = 0.2f;
		public int numberOfCascadeHitSounds = 1;
	}
}
