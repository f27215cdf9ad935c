// Stand-in for the Chartboost SDK: caching marks an ad kind ready at a location a few seconds after
// the request, as a fetch takes; showing raises the events at once and uses the cache up. Nothing
// is fetched or drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        private readonly string name;

        private CBLocation(string name)
        {
            this.name = name;
        }

        public static readonly CBLocation Default = new CBLocation("Default");
        public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");
        public static readonly CBLocation LevelStart = new CBLocation("Level Start");

        public override string ToString()
        {
            return name;
        }
    }

    public enum CBImpressionError
    {
        Internal,
        InternetUnavailable,
        NoAdFound
    }

    public static class Chartboost
    {
        // The seconds a requested ad takes to arrive.
        private const float FetchTime = 2.5f;

        // Each location's requested ads, with the time each arrives (or arrived).
        private static readonly Dictionary<string, float> rewardedVideos = new Dictionary<string, float>();
        private static readonly HashSet<string> interstitials = new HashSet<string>();
        private static readonly Dictionary<string, float> moreApps = new Dictionary<string, float>();
        private static readonly List<CBLocation> fetching = new List<CBLocation>();

        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;
        public static event Action<CBLocation> didClickRewardedVideo;

        public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;
        public static event Action<CBLocation> didDismissMoreApps;
        public static event Action<CBLocation> didCloseMoreApps;

        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;

        public static void cacheRewardedVideo(CBLocation location)
        {
            if (Request(rewardedVideos, location))
            {
                fetching.Add(location);
            }
        }

        public static void cacheInterstitial(CBLocation location)
        {
            interstitials.Add(location.ToString());
        }

        public static void cacheMoreApps(CBLocation location)
        {
            Request(moreApps, location);
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return Arrived(rewardedVideos, location);
        }

        public static bool hasMoreApps(CBLocation location)
        {
            return Arrived(moreApps, location);
        }

        // A request while one is on its way or cached changes nothing.
        private static bool Request(Dictionary<string, float> cache, CBLocation location)
        {
            if (cache.ContainsKey(location.ToString()))
            {
                return false;
            }
            cache[location.ToString()] = Time.realtimeSinceStartup + FetchTime;
            return true;
        }

        private static bool Arrived(Dictionary<string, float> cache, CBLocation location)
        {
            float at;
            return cache.TryGetValue(location.ToString(), out at) && Time.realtimeSinceStartup >= at;
        }

        // Called by the engine each frame: tells of each rewarded video that has arrived.
        internal static void Update()
        {
            foreach (CBLocation location in fetching.Where(hasRewardedVideo).ToList())
            {
                fetching.Remove(location);
                Raise(didCacheRewardedVideo, location);
            }
        }

        // The cache is used up before the events, so a handler may cache the next one.
        public static void showRewardedVideo(CBLocation location)
        {
            if (!hasRewardedVideo(location) || !rewardedVideos.Remove(location.ToString()))
            {
                Raise(didFailToLoadRewardedVideo, location, CBImpressionError.NoAdFound);
                return;
            }
            Debug.Log("Chartboost: rewarded video at " + location + " watched to the end");
            Raise(didCompleteRewardedVideo, location, 100);
            Raise(didCloseRewardedVideo, location);
        }

        public static void showMoreApps(CBLocation location)
        {
            if (!hasMoreApps(location) || !moreApps.Remove(location.ToString()))
            {
                Raise(didFailToLoadMoreApps, location, CBImpressionError.NoAdFound);
                return;
            }
            Debug.Log("Chartboost: more apps page at " + location + " shown and closed");
            Raise(didCloseMoreApps, location);
        }

        // Clears the caches and the handlers, as a fresh launch of the app has none.
        internal static void Reset()
        {
            rewardedVideos.Clear();
            interstitials.Clear();
            moreApps.Clear();
            fetching.Clear();
            didCacheRewardedVideo = null;
            didFailToLoadRewardedVideo = null;
            didCompleteRewardedVideo = null;
            didDismissRewardedVideo = null;
            didCloseRewardedVideo = null;
            didClickRewardedVideo = null;
            didFailToLoadMoreApps = null;
            didDismissMoreApps = null;
            didCloseMoreApps = null;
            didDismissInterstitial = null;
            didCloseInterstitial = null;
            didClickInterstitial = null;
            didDisplayInterstitial = null;
        }

        // The SDK delivers its events apart from the caller: each handler runs on its own, and an
        // exception inside one is printed and does not reach the caller or the other handlers.
        private static void Raise(Delegate handlers, params object[] args)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Delegate handler in handlers.GetInvocationList())
            {
                try
                {
                    handler.DynamicInvoke(args);
                }
                catch (Exception e)
                {
                    Exception inner = e.InnerException ?? e;
                    Debug.Log(inner.GetType().Name + ": " + inner.Message + " (in a Chartboost handler)");
                }
            }
        }
    }
}
