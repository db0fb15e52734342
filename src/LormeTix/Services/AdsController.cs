/*
 * Chooses which ad network serves each banner, interstitial and rewarded request, and applies a
 * time gap between interstitials. Start requests a remote JSON config and, without waiting for it,
 * initialises the Admob, Audience Network and Unity Ads controllers found on this object or its
 * children. When the config arrives, it replaces the preferred network for each ad kind and the
 * pacing values. Interstitials run only once timeShowAds seconds have passed since the last ad of
 * either kind. Both Show methods try the preferred network first and then fall back to the other
 * two in a fixed order, except that Mediation uses Admob alone and Off shows nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using SimpleJSON;
using LormeTix.AdNetwork;



namespace LormeTix.Services
{

    public class AdsController : MonoBehaviour
    {
        private enum AdType
        {
            Mediation,
            Admob,
            AudienceNetwork,
            UnityAds,
            Off
        }

        /// <summary>
        /// Time.time of the last successful interstitial or rewarded show. Because it starts at 0
        /// and the default gap is 60, the first interstitial can appear only once the game has run
        /// 60 seconds.
        /// </summary>
        float lastTimeShowAds=0;
        /// <summary>
        /// Minimum gap in seconds between interstitials, replaced by the remote config, by
        /// SetTimeShowAds, or by the Firebase value, whichever comes last.
        /// </summary>
        float timeShowAds = 60f;
        float timeShowAdsPurchase = 90f;
        string getURL = "https://ads-config.example/GameAndroid/ads-config.txt";

        /// <summary>
        /// These defaults apply until the remote config loads, and they stay in place if it never
        /// does.
        /// </summary>
        private AdType bannerAdType = AdType.Admob;
        private AdType interAdType = AdType.Admob;
        private AdType rewardAdType = AdType.UnityAds;

        private UnityEvent onCompleteEvent;
        /// <summary>
        /// Backed by PlayerPrefs, so the value written from the last config survives restarts, with
        /// 0 when never set.
        /// </summary>
        private int OpenAdsOnAwake
        {
            get
            {
                return PlayerPrefs.GetInt("OpenAdsOnAwake", 0);
            }
            set
            {
                PlayerPrefs.SetInt("OpenAdsOnAwake", value);
            }
        }
        /// <summary>
        /// Each access runs GetComponentInChildren again, so the controller is looked up every time
        /// rather than cached.
        /// </summary>
        AdmobController Admob
        {
            get
            {
                return GetComponentInChildren<LormeTix.AdNetwork.AdmobController>();
            }
        }
        AudienceNetworkController FacebookAudienceNetwork
        {
            get
            {
                return GetComponentInChildren<LormeTix.AdNetwork.AudienceNetworkController>();
            }
        }

        UnityAdsController UnityAds
        {
            get
            {
                return GetComponentInChildren<LormeTix.AdNetwork.UnityAdsController>();
            }
        }

        void Start()
        {
            // The callback runs only after the download finishes, so the three Init calls below
            // always run before any config is applied.
            this.LoadAdsConfig(getURL, (string result) =>
            {
                if (!string.IsNullOrEmpty(result))
                {
                    Debug.Log(result);

                    JSONNode node = JSONNode.Parse(result);

                    // Any string other than the four names GetAdType knows becomes Mediation.
                    this.bannerAdType = this.GetAdType(node["banner"].Value);
                    this.interAdType = this.GetAdType(node["intersitial"].Value);
                    this.rewardAdType = this.GetAdType(node["rewarded"].Value);
                    // A missing key keeps the current pacing; a pacing of 0 turns interstitial
                    // pacing off.
                    if (node.HasKey("timeIntersitialDefault")) this.timeShowAds = node["timeIntersitialDefault"].AsInt;
                    this.timeShowAdsPurchase = node["timeIntersitialPurchase"].AsInt;
                    this.OpenAdsOnAwake = node["firstTime"].AsInt;    //Open Ads when first time open game
                }
            });

            Admob.Init();
            FacebookAudienceNetwork.Init();
            UnityAds.Init();
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so for example "admob" or "Admob" falls through to
        /// Mediation.
        /// </summary>
        AdType GetAdType(string input)
        {
            if (input.Equals("ADMOB"))
            {
                return AdType.Admob;
            }
            else if (input.Equals("FAN"))
            {
                return AdType.AudienceNetwork;
            }
            else if (input.Equals("UNITY"))
            {
                return AdType.UnityAds;
            }
            else if (input.Equals("OFF"))
            {
                return AdType.Off;
            }
            else
            {
                return AdType.Mediation;
            }
        }

        /// <summary>
        /// Accepts any value; with 0 or less the pacing check always passes, because Time.time
        /// minus an earlier Time.time is never negative.
        /// </summary>
        public void SetTimeShowAds(float duration)
        {
            this.timeShowAds = duration;
        }

        /// <summary>
        /// For Admob or Audience Network, each call replaces the previous banner with a newly
        /// loaded one, while Unity Ads shows only if its banner placement is ready.
        /// </summary>
        public void ShowBanner()
        {
            switch (this.bannerAdType)
            {
                case AdType.Mediation:
                    Admob.InitBanner();
                    break;
                case AdType.Admob:
                    Admob.InitBanner();
                    break;
                case AdType.AudienceNetwork:
                    FacebookAudienceNetwork.InitBanner();
                    break;
                case AdType.UnityAds:
                    UnityAds.ShowBanner();
                    break;
                case AdType.Off:
                    break;
            }
        }

        public bool ShowIntersitial(UnityEvent onClosed)
        {
            // Example: with timeShowAds at 60 and the last ad at Time.time 100, a call at 150
            // gives 50 and returns false without trying any network, while a call at 160 goes
            // ahead.
            if (Time.time - lastTimeShowAds >= timeShowAds)
            {
                switch (this.interAdType)
                {
                    case AdType.Mediation:
                        {
                            // Mediation tries Admob alone, with no fallback.
                            if (Admob.ShowIntersitial(onClosed))
                            {
                                lastTimeShowAds = Time.time;
                                return true;
                            }
                        }
                        break;
                    case AdType.Admob:
                        {
                            // After Admob, the fallback order is Audience Network, then Unity Ads.
                            // Each failed attempt still stores onClosed in that controller.
                            if (Admob.ShowIntersitial(onClosed))
                            {
                                lastTimeShowAds = Time.time;
                                return true;
                            }
                            
                            if (FacebookAudienceNetwork.ShowIntersitial(onClosed))
                            {
                                lastTimeShowAds = Time.time;
                                return true;
                            }
                            if (UnityAds.ShowIntersitial(onClosed))
                            {
                                lastTimeShowAds = Time.time;
                                return true;
                            }
                        }
                        break;
                    case AdType.AudienceNetwork:
                        {
                            if (FacebookAudienceNetwork.ShowIntersitial(onClosed))
                            {
                                lastTimeShowAds = Time.time;
                                return true;
                            }
                            if (Admob.ShowIntersitial(onClosed))
                            {
                                lastTimeShowAds = Time.time;
                                return true;
                            }
                            if (UnityAds.ShowIntersitial(onClosed))
                            {
                                lastTimeShowAds = Time.time;
                                return true;
                            }
                        }
                        break;
                    case AdType.UnityAds:
                        {
                            if (UnityAds.ShowIntersitial(onClosed))
                            {
                                lastTimeShowAds = Time.time;
                                return true;
                            }
                            if (Admob.ShowIntersitial(onClosed))
                            {
                                lastTimeShowAds = Time.time;
                                return true;
                            }
                            if (FacebookAudienceNetwork.ShowIntersitial(onClosed))
                            {
                                lastTimeShowAds = Time.time;
                                return true;
                            }
                        }
                        break;
                }
                // Reached when no network in the chain had an ad ready, or when the type is Off.
                // The timer is not reset, so the next call can try again at once.
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Rewarded ads skip the pacing check, but a successful one resets the interstitial timer.
        /// </summary>
        public bool ShowRewarded(UnityEvent onCompletedEvent, UnityEvent onClosed)
        {
            // Uses the same preferred-then-fallback order as interstitials, and both Off and
            // having no ready network return false.
            switch (this.rewardAdType)
            {
                case AdType.Mediation:
                    {
                        if (Admob.ShowRewarded(onCompletedEvent, onClosed))
                        {
                            lastTimeShowAds = Time.time;
                            return true;
                        }
                    }
                    break;
                case AdType.Admob:
                    {
                        if (Admob.ShowRewarded(onCompletedEvent, onClosed))
                        {
                            lastTimeShowAds = Time.time;
                            return true;
                        }
                        if (FacebookAudienceNetwork.ShowRewarded(onCompletedEvent, onClosed))
                        {
                            lastTimeShowAds = Time.time;
                            return true;
                        }
                        if(UnityAds.ShowRewarded(onCompletedEvent, onClosed))
                        {
                            lastTimeShowAds = Time.time;
                            return true;
                        }
                    }
                    break;
                case AdType.AudienceNetwork:
                    {
                        if (FacebookAudienceNetwork.ShowRewarded(onCompletedEvent, onClosed))
                        {
                            lastTimeShowAds = Time.time;
                            return true;
                        }

                        if (Admob.ShowRewarded(onCompletedEvent, onClosed))
                        {
                            lastTimeShowAds = Time.time;
                            return true;
                        }
                        if (UnityAds.ShowRewarded(onCompletedEvent, onClosed))
                        {
                            lastTimeShowAds = Time.time;
                            return true;
                        }
                    }
                    break;
                    
                case AdType.UnityAds:
                    {
                        if (UnityAds.ShowRewarded(onCompletedEvent, onClosed))
                        {
                            lastTimeShowAds = Time.time;
                            return true;
                        }
                        if (Admob.ShowRewarded(onCompletedEvent, onClosed))
                        {
                            lastTimeShowAds = Time.time;
                            return true;
                        }
                        if (FacebookAudienceNetwork.ShowRewarded(onCompletedEvent, onClosed))
                        {
                            lastTimeShowAds = Time.time;
                            return true;
                        }
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// The callback gets the response text only when the request succeeds. On failure or an
        /// empty url it is never called, so Start keeps its defaults.
        /// </summary>
        private void LoadAdsConfig(string url, System.Action<string> callback)
        {
            StartCoroutine(loadFileFromURL(url, (WWW www) =>
            {
                if (callback != null)
                {
                    callback.Invoke(www.text);
                }
            }));
        }

        private IEnumerator loadFileFromURL(string url, System.Action<WWW> callback)
        {
            if (!string.IsNullOrEmpty(url))
            {
                // The using block disposes the WWW once the callback returns, so the callback must
                // read what it needs synchronously.
                using (WWW www = new WWW(url))
                {
                    yield return www;
                    // The null check runs after isDone has already been read, so it adds nothing.
                    // A failed request's body is no config.
                    if (www.isDone && www != null && string.IsNullOrEmpty(www.error))
                    {
                        callback(www);
                    }
                }
            }
        }
    }
}
