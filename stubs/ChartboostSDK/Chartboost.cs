// Stand-in for Chartboost: no ad is ever filled; each cache or show request ends in its failure event (NoAdFound) at once, and nothing is ever visible.
// Its events' subscribers belong to one run of the app (cleared when the engine loop is reset).
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
	public enum CBImpressionError { NoAdFound, ImpressionAlreadyVisible }

	public class CBLocation
	{
		static readonly Dictionary<string, CBLocation> locations = new Dictionary<string, CBLocation>();
		readonly string name;

		CBLocation(string name) { this.name = name; }

		public static readonly CBLocation Default = locationFromName("Default");

		public static CBLocation locationFromName(string name)
		{
			name = name ?? "";
			if (!locations.TryGetValue(name, out var location)) locations[name] = location = new CBLocation(name);
			return location;
		}

		public override string ToString() { return name; }
	}

	public static class Chartboost
	{
		static Chartboost()
		{
			UnityEngine.EngineLoop.Resetting += () => { didClickInterstitial = null; didDisplayInterstitial = null; didDismissInterstitial = null; didFailToLoadInterstitial = null;
				didCacheRewardedVideo = null; didFailToLoadRewardedVideo = null; didCompleteRewardedVideo = null; onPause = null; };
		}

		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<bool> onPause;

		public static bool isImpressionVisible() { return false; }

		public static void showInterstitial(CBLocation location) { didFailToLoadInterstitial?.Invoke(location, CBImpressionError.NoAdFound); }

		/// <summary>
		/// Nothing is ever cached. Chartboost raises didCacheRewardedVideo once a video is cached
		/// and didCompleteRewardedVideo with the reward after it is watched.
		/// </summary>
		public static void cacheRewardedVideo(CBLocation location) { didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound); }
		public static void showRewardedVideo(CBLocation location) { didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound); }

		/// <summary>
		/// More Apps is never available and raises no event here, whereas Chartboost reports More
		/// Apps loads through its own events.
		/// </summary>
		public static bool hasMoreApps(CBLocation location) { return false; }
		public static void cacheMoreApps(CBLocation location) { }
		public static void showMoreApps(CBLocation location) { }
	}
}
