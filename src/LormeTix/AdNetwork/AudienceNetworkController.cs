/*
 * Wraps the Audience Network SDK behind IAdNetwork with the same contract as the other network
 * controllers: store the caller's events, show only when ready, and return whether the ad was
 * shown. Init creates the interstitial and rewarded units, registers them on this GameObject,
 * attaches load, close and completion delegates, then starts both loads. The close delegates clear
 * the ready flag, start the next load and fire the stored close event. InitBanner disposes any
 * current banner and builds a new one that shows itself at the bottom as soon as it loads.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LormeTix.AdNetwork
{
    /// <summary>
    /// The ready flags are set only by the SDK's load callbacks and cleared on close (the banner's
    /// when a new banner is made). They are the only readiness test the Show methods use.
    /// </summary>
    public class AudienceNetworkController : MonoBehaviour, IAdNetwork
    {
        AudienceNetwork.InterstitialAd interstitialAdFAN;
        AudienceNetwork.RewardedVideoAd rewardedVideoAdFAN;
        AudienceNetwork.AdView bannerAdFAN;

        bool isFANInterLoaded = false;
        bool isFANRewardLoaded = false;
        bool isFANBannerLoaded = false;

        UnityEvent onRewardedComplete;
        UnityEvent onRewardClose;
        UnityEvent onIntersitialClose;

        string FANIntersitial = "YOUR_FAN_INTERSTITIAL_PLACEMENT_ID";
        string FANRewarded = "YOUR_FAN_REWARDED_PLACEMENT_ID";
        string FANBanner = "YOUR_FAN_BANNER_PLACEMENT_ID";

        public void Init()
        {
            // Create the interstitial unit
            interstitialAdFAN = new AudienceNetwork.InterstitialAd(FANIntersitial);
            interstitialAdFAN.Register(gameObject);

            // Set delegates to get notified on changes or when the user interacts with the ad.
            interstitialAdFAN.InterstitialAdDidLoad = delegate ()
            {
                isFANInterLoaded = true;
            };

            interstitialAdFAN.InterstitialAdDidClose = delegate ()
            {
                isFANInterLoaded = false;
                // Reloading inside the close delegate keeps an interstitial coming, and the flag
                // becomes true again only when InterstitialAdDidLoad fires for that load.
                interstitialAdFAN.LoadAd();

                if (onIntersitialClose != null)
                {
                    onIntersitialClose.Invoke();
                }
            };
            interstitialAdFAN.LoadAd();

            rewardedVideoAdFAN = new AudienceNetwork.RewardedVideoAd(FANRewarded);
            rewardedVideoAdFAN.Register(gameObject);

            rewardedVideoAdFAN.RewardedVideoAdDidLoad = delegate ()
            {
                isFANRewardLoaded = true;
            };

            rewardedVideoAdFAN.RewardedVideoAdDidClose = delegate ()
            {
                isFANRewardLoaded = false;
                rewardedVideoAdFAN.LoadAd();
                if (onRewardClose != null)
                {
                    onRewardClose.Invoke();
                }
            };
            // Completion is reported apart from close: onRewardedComplete fires only on this SDK
            // signal, while onRewardClose fires from the close delegate either way.
            rewardedVideoAdFAN.RewardedVideoAdComplete = delegate ()
            {
                if (onRewardedComplete != null)
                {
                    onRewardedComplete.Invoke();
                }
            };
            rewardedVideoAdFAN.LoadAd();
        }

        public void InitBanner()
        {
            if (this.bannerAdFAN)
            {
                this.bannerAdFAN.Dispose();
            }
            // Cleared before the new banner exists, so ShowBanner cannot act on the disposed view
            // while the new one loads.
            isFANBannerLoaded = false;
            bannerAdFAN = new AudienceNetwork.AdView(FANBanner, AudienceNetwork.AdSize.BANNER_HEIGHT_50);
            bannerAdFAN.Register(gameObject);


            bannerAdFAN.AdViewDidLoad = delegate ()
            {
                isFANBannerLoaded = true;
                // Shows itself on load, so a banner started by InitBanner appears without a
                // separate ShowBanner call.
                this.ShowBanner();
            };
            bannerAdFAN.LoadAd();
        }
        public bool ShowIntersitial(UnityEvent onCloseEvent)
        {
            // Stored even when nothing is shown, replacing the previous caller's close event.
            onIntersitialClose = onCloseEvent;
            if (isFANInterLoaded)
            {
                interstitialAdFAN.Show();
                return true;
            }
            return false;
        }

        public bool IsRewardedReady()
        {
            // Reflects only the last load or close callback; the SDK is not queried here.
            return isFANRewardLoaded;
        }

        public bool ShowRewarded(UnityEvent onCompletedEvent, UnityEvent onCloseEvent)
        {
            this.onRewardedComplete = onCompletedEvent;
            this.onRewardClose = onCloseEvent;
            if (isFANRewardLoaded)
            {
                rewardedVideoAdFAN.Show();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false until the current banner's load finishes.
        /// </summary>
        public bool ShowBanner()
        {
            if (isFANBannerLoaded)
            {
                bannerAdFAN.Show(AudienceNetwork.AdPosition.BOTTOM);
                return true;
            }
            return false;
        }
    }
}
