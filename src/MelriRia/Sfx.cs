/*
 * Name of the sound played when a coin is being collected.
 */
namespace MelriRia
{
	public static class Sfx
	{
		public const string k_coinBeingCollected = "CoinDropletLanding";
	}
}
