/*
 * Wraps the Google Mobile Ads SDK behind IAdNetwork. Init starts the SDK, requests the first
 * interstitial, and hooks the rewarded-video singleton before loading it, while InitBanner builds
 * a bottom smart banner on demand. Each Show method stores the caller's UnityEvents in fields,
 * shows the ad only if one is loaded, and returns whether it did. The SDK close handlers request a
 * replacement ad and then fire the stored events, so each closed ad is followed by a new load.
 * Until Init has run, the interstitial and rewarded references stay null and their Show calls
 * return false.
 */
using UnityEngine;
using UnityEngine.Events;
using GoogleMobileAds.Api;
using System;

namespace LormeTix.AdNetwork
{
    public class AdmobController : MonoBehaviour, IAdNetwork
    {

        BannerView bannerView;
        InterstitialAd interstitialAd;

        /// <summary>
        /// Set from the SDK singleton in Init and null before that, which IsRewardedReady treats as
        /// not ready.
        /// </summary>
        RewardBasedVideoAd rewardBasedVideo;

        /// <summary>
        /// These hold the events from the most recent Show call, and each call overwrites them even
        /// when nothing is shown, so a later close reports to the latest caller.
        /// </summary>
        UnityEvent onRewardedComplete;
        UnityEvent onRewardClose;
        UnityEvent onIntersitialClose;

        /// <summary>
        /// appID goes to MobileAds.Initialize, and the three unit IDs go to the matching ad
        /// constructors or requests.
        /// </summary>
        string appID = "YOUR_ADMOB_APP_ID";
        string bannerID = "YOUR_ADMOB_BANNER_ID";
        string intersitialID = "YOUR_ADMOB_INTERSTITIAL_ID";
        string rewardedID = "YOUR_ADMOB_REWARDED_ID";

        public void Init()
        {
            MobileAds.Initialize(appID);
            AdmobRequestInterstitial();
            // Get singleton reward based video ad reference.
            this.rewardBasedVideo = RewardBasedVideoAd.Instance;
            // RewardBasedVideoAd is a singleton, so handlers should only be registered once.
            this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
            // The reload is driven by OnAdClosed, so without this handler the rewarded video would
            // be shown once and never requested again.
            this.rewardBasedVideo.OnAdClosed += this.RewardBasedVideo_OnAdClosed;
            AdmobRequestRewardBasedVideo();
        }
        public void InitBanner()
        {
            AdmobRequestBanner();
        }
        public bool ShowIntersitial(UnityEvent onCloseEvent)
        {
            // The event is stored before the readiness check, so even a call that returns false
            // replaces the previous caller's close event.
            this.onIntersitialClose = onCloseEvent;
            if (this.interstitialAd != null && this.interstitialAd.IsLoaded())
            {
                this.interstitialAd.Show();
                return true;
            }
            return false;
        }

        public bool IsRewardedReady()
        {
            return this.rewardBasedVideo != null && this.rewardBasedVideo.IsLoaded();
        }

        public bool ShowRewarded(UnityEvent onCompletedEvent, UnityEvent onCloseEvent)
        {
            this.onRewardedComplete = onCompletedEvent;
            this.onRewardClose = onCloseEvent;

            if (this.IsRewardedReady())
            {
                this.rewardBasedVideo.Show();
                return true;
            }
            return false;

        }

        /// <summary>
        /// Only shows a view already built by InitBanner and never loads one, so it returns false
        /// until InitBanner has run at least once.
        /// </summary>
        public bool ShowBanner()
        {
            if (this.bannerView != null)
            {
                this.bannerView.Show();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each call creates a new BannerView and overwrites the reference. Any earlier view is
        /// destroyed first.
        /// </summary>
        private void AdmobRequestBanner()
        {
            if (this.bannerView != null)
            {
                this.bannerView.Destroy();
            }
            this.bannerView = new BannerView(bannerID, AdSize.SmartBanner, AdPosition.Bottom);

            AdRequest request = new AdRequest.Builder().Build();
            // Load the banner with the request.
            this.bannerView.LoadAd(request);
        }

        private void AdmobRequestInterstitial()
        {
            // Initialize an InterstitialAd.
            this.interstitialAd = new InterstitialAd(intersitialID);
            // Each new InterstitialAd gets its own close handler, and that handler is what
            // triggers the next request.
            this.interstitialAd.OnAdClosed += this.InterstitialAd_OnAdClosed;

            AdRequest request = new AdRequest.Builder().Build();
            this.interstitialAd.LoadAd(request);
        }

        /// <summary>
        /// The closed ad is destroyed and the next one requested before the caller is notified.
        /// This way the following ShowIntersitial call has a load already under way.
        /// </summary>
        private void InterstitialAd_OnAdClosed(object sender, System.EventArgs e)
        {
            this.interstitialAd.Destroy();
            AdmobRequestInterstitial();
            if (this.onIntersitialClose != null)
            {
                this.onIntersitialClose.Invoke();
            }
        }
        private void AdmobRequestRewardBasedVideo()
        {
            AdRequest request = new AdRequest.Builder().Build();
            // The singleton is reloaded in place with the same unit ID, so the handlers attached
            // once in Init keep working across loads.
            this.rewardBasedVideo.LoadAd(request, rewardedID);
        }
        /// <summary>
        /// The reward event arrives separately from the close event, so a caller can receive both,
        /// or only the close if the video was not earned.
        /// </summary>
        public void HandleRewardBasedVideoRewarded(object sender, GoogleMobileAds.Api.Reward args)
        {
            if (this.onRewardedComplete != null)
            {
                this.onRewardedComplete.Invoke();
            }
        }

        private void RewardBasedVideo_OnAdClosed(object sender, System.EventArgs e)
        {
            // Reload first, then notify, in the same order as the interstitial close path.
            AdmobRequestRewardBasedVideo();
            if (this.onRewardClose != null)
            {
                this.onRewardClose.Invoke();
            }
        }
    }
}
