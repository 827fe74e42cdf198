/*
 * Base class for the ad network adapters. It holds per-placement interstitial status and the
 * callbacks that the rest of the game listens to. A subclass's ShowInterstitial calls the base
 * version, which records the placement and resets its flags, and the subclass's SDK callbacks then
 * set displayed or load-failed. Callers poll the three Is... queries, and each returns false for a
 * placement that was never shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    
	public partial class AdNetwork : MonoBehaviour
	{
		protected AdManager.AdNetworkId adNetworkId;
		public AdManager.AdNetworkId AdNetworkId
		{
			get {
				return adNetworkId;
			}
		}

		protected class InterstitialDisplayStatus 
		{
			public bool interstitialDisplayed;
			public bool interstitialLoadFailed;

			/// <summary>
			/// True from the reset in ShowInterstitial until either flag is set; right after
			/// ShowInterstitial("menu"), IsInterstitialBeingProcessed("menu") is true, and after a
			/// load failure it is false.
			/// </summary>
			public bool isBeingProcessed
			{
				get {
					return !interstitialDisplayed && !interstitialLoadFailed;
				}
			}
		}

		public bool IsInterstitialDisplayed(string placement)
		{
			if (interstitialsStatusDictionary.ContainsKey (placement)) {
				InterstitialDisplayStatus status = interstitialsStatusDictionary [placement];
				if (status != null) {
					return status.interstitialDisplayed;
				}
			}
			return false;
		}

		public bool IsInterstitialLoadFailed(string placement)
		{
			if(interstitialsStatusDictionary.ContainsKey(placement))
			{
				InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
				if (status != null) {
					return status.interstitialLoadFailed;
				}
			}
			return false;
		}

		public bool IsInterstitialBeingProcessed(string placement)
		{
			if(interstitialsStatusDictionary.ContainsKey(placement))
			{
				InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
				if (status != null) {
					return status.isBeingProcessed;
				}
			}
			return false;
		}

		protected Dictionary<string, InterstitialDisplayStatus> interstitialsStatusDictionary = new Dictionary<string, InterstitialDisplayStatus>();
		protected IPlayer player;
		protected string resourceRequestTag;
		/// <summary>
		/// Placement of the most recent ShowInterstitial, used by networks whose events carry no
		/// placement of their own.
		/// </summary>
		protected string lastInterstitialPlacement;

		public Action<AdManager.AdNetworkId, string> onInterstitialShow;
		public Action<AdManager.AdNetworkId, string> onInterstitialClosed;
		public Action<AdManager.AdNetworkId, string> onInterstitialLoadFailed;
				
		public virtual void SetPlayer(IPlayer player)
		{
			this.player = player;
		}

		public void SetResourceRequestTag(string resourceRequestTag)
		{
			this.resourceRequestTag = resourceRequestTag;
		}

		public virtual void ShowInterstitial(string placement)
		{	
			lastInterstitialPlacement = placement;
			
			// Each placement gets one entry that is reused afterwards, so its flags describe only
			// its latest request.
			if (!interstitialsStatusDictionary.ContainsKey(placement)) {
				interstitialsStatusDictionary.Add(placement, new InterstitialDisplayStatus {interstitialDisplayed = false, interstitialLoadFailed = false});
			}
			
			InterstitialDisplayStatus interstitialStatus = interstitialsStatusDictionary [placement];
			if (interstitialStatus != null) {	
				interstitialStatus.interstitialDisplayed = false;
				interstitialStatus.interstitialLoadFailed = false;
			}
		}
	}

}
