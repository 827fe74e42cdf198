namespace MelriRia
{
	public partial class AdNetwork
	{
		// A network takes its turn in AdManager's priority list only when it is running and has a player to report for
		public virtual bool isAdNetworkValid()
		{
			return isActiveAndEnabled && player != null;
		}

		// Interstitials are requested when shown; a network is ready for a placement unless its last request there is still running
		public virtual bool IsInterstitialReady(string placement)
		{
			// A placement never shown reports ready, since it is not being processed.
			return !IsInterstitialBeingProcessed(placement);
		}
	}
}
