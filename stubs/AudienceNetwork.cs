// Stands in for the Facebook Audience Network SDK: ads load at once and call back, a shown ad plays to its end.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public enum AdSize { BANNER_HEIGHT_50 }

    public enum AdPosition { BOTTOM }

    public abstract class Ad
    {
        protected string placementId;
        protected bool loaded;

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            loaded = true;
            OnLoad();
        }

        protected abstract void OnLoad();

        protected bool Play(string kind)
        {
            if (!loaded) return false;
            loaded = false;
            Debug.Log("[ads] fan " + kind + " " + placementId);
            return true;
        }
    }

    public class InterstitialAd : Ad
    {
        public Action InterstitialAdDidLoad, InterstitialAdDidClose;

        public InterstitialAd(string placementId)
        {
            this.placementId = placementId;
        }

        protected override void OnLoad()
        {
            if (InterstitialAdDidLoad != null) InterstitialAdDidLoad();
        }

        public bool Show()
        {
            if (!Play("interstitial")) return false;
            if (InterstitialAdDidClose != null) InterstitialAdDidClose();
            return true;
        }
    }

    public class RewardedVideoAd : Ad
    {
        public Action RewardedVideoAdDidLoad, RewardedVideoAdDidClose, RewardedVideoAdComplete;

        public RewardedVideoAd(string placementId)
        {
            this.placementId = placementId;
        }

        protected override void OnLoad()
        {
            if (RewardedVideoAdDidLoad != null) RewardedVideoAdDidLoad();
        }

        public bool Show()
        {
            if (!Play("rewarded")) return false;
            if (RewardedVideoAdComplete != null) RewardedVideoAdComplete();
            if (RewardedVideoAdDidClose != null) RewardedVideoAdDidClose();
            return true;
        }
    }

    public class AdView : Ad
    {
        public Action AdViewDidLoad;

        public AdView(string placementId, AdSize size)
        {
            // The size is dropped here, unlike the real AdView, which builds a banner of that
            // size.
            this.placementId = placementId;
        }

        protected override void OnLoad()
        {
            if (AdViewDidLoad != null) AdViewDidLoad();
        }

        // A banner stays loaded while it shows.
        public bool Show(AdPosition position)
        {
            // The position argument is ignored and nothing is drawn; the real SDK places the
            // banner at that position.
            if (!loaded) return false;
            Debug.Log("[ads] fan banner " + placementId);
            return true;
        }

        public void Dispose()
        {
            loaded = false;
        }

        public static implicit operator bool(AdView view)
        {
            return (object)view != null;
        }
    }
}
