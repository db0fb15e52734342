/*
 * Drives Unity Ads through the static Advertisement API. Init starts the SDK with the game ID, and
 * each Show method checks a named placement ("video", "rewardedVideo" or "banner") for readiness
 * before showing it. Instead of SDK close delegates, the interstitial and rewarded shows pass a
 * ShowOptions result callback that turns Finished, Skipped or Failed into the stored UnityEvents.
 * There is no reload step, so readiness is whatever the SDK reports for the placement at call
 * time.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Advertisements;


namespace LormeTix.AdNetwork
{
    public class UnityAdsController : MonoBehaviour, IAdNetwork
    {

        UnityEvent onRewardedComplete;
        UnityEvent onRewardClose;
        UnityEvent onIntersitialClose;

        string unityGameID = "YOUR_UNITY_GAME_ID";

        public void Init()
        {
            // The second argument is the SDK's test-mode flag, passed as false.
            Advertisement.Initialize(unityGameID, false);
        }
        public bool ShowIntersitial(UnityEvent onCloseEvent)
        {
            onIntersitialClose = onCloseEvent;
            if (Advertisement.IsReady("video"))
            {
                var options = new ShowOptions
                {
                    resultCallback = result =>
                    {
                        switch (result)
                        {
                            // Finished, Skipped and Failed all count as a close, so a caller
                            // waiting on it is always resumed.
                            case ShowResult.Finished:
                                if (onIntersitialClose != null)
                                {
                                    onIntersitialClose.Invoke();
                                }
                                break;
                            case ShowResult.Skipped:
                                if (onIntersitialClose != null)
                                {
                                    onIntersitialClose.Invoke();
                                }
                                break;
                            case ShowResult.Failed:
                                Debug.LogError("The ad failed to be shown.");
                                goto case ShowResult.Skipped;
                        }
                    }
                };
                Advertisement.Show("video", options);
                return true;
            }
            return false;
        }
        public bool IsRewardedReady()
        {
            // Checks the same placement name that ShowRewarded uses, so true here means
            // ShowRewarded would show, unless the SDK state changes in between.
            return Advertisement.IsReady("rewardedVideo");
        }
        public bool ShowRewarded(UnityEvent onCompletedEvent, UnityEvent onCloseEvent)
        {
            this.onRewardedComplete = onCompletedEvent;
            this.onRewardClose = onCloseEvent;
            if (Advertisement.IsReady("rewardedVideo"))
            {
                var options = new ShowOptions
                {
                    resultCallback = result =>
                    {
                        // As on the other networks, Finished fires the completion event and then
                        // the close event; Skipped and Failed fire only the close event.
                        switch (result)
                        {
                            case ShowResult.Finished:
                                // Like the interstitial callback, this reads the fields at result
                                // time, so events from a later ShowRewarded call replace these.
                                if (this.onRewardedComplete != null)
                                {
                                    this.onRewardedComplete.Invoke();
                                }
                                if (this.onRewardClose != null)
                                {
                                    this.onRewardClose.Invoke();
                                }
                                break;
                            case ShowResult.Skipped:
                                if (this.onRewardClose != null)
                                {
                                    this.onRewardClose.Invoke();
                                }
                                break;
                            case ShowResult.Failed:
                                Debug.LogError("The ad failed to be shown.");
                                goto case ShowResult.Skipped;
                        }
                    }
                };
                Advertisement.Show("rewardedVideo", options);
                return true;
            }
            return false;
        }

        public bool ShowBanner()
        {
            if (Advertisement.IsReady("banner"))
            {
                // Shown without options, so no result ever comes back to the caller.
                Advertisement.Show("banner");
                return true;
            }
            return false;
        }
    }
}
