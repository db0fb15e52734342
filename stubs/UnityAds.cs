// Stands in for the Unity Ads SDK (UnityEngine.Advertisements): Initialize loads the placements, a shown one plays to its end.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static readonly HashSet<string> ready = new HashSet<string>();

        public static void Initialize(string gameId, bool testMode)
        {
            ready.Clear();
            ready.UnionWith(new[] { "video", "rewardedVideo", "banner" });
        }

        public static bool IsReady(string placementId)
        {
            return ready.Contains(placementId);
        }

        public static void Show(string placementId)
        {
            Show(placementId, null);
        }

        // A shown video must be loaded again (only Initialize loads); the banner stays.
        public static void Show(string placementId, ShowOptions options)
        {
            bool shown = placementId == "banner" ? ready.Contains(placementId) : ready.Remove(placementId);
            if (shown) Debug.Log("[ads] unity " + placementId);
            if (options != null && options.resultCallback != null)
                options.resultCallback(shown ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
