namespace MelriRia
{
	// Sound effect resource names played through SoundManager.playEffect
	public static class Sfx
	{
		public const string k_coinBeingCollected = "CoinDropletLanding";
	}
}
