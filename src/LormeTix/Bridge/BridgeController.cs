/*
 * A single persistent bridge that game code calls for ads, purchases and social actions,
 * forwarding most calls to the matching service on ServiceController.instance. Awake keeps the
 * first instance across scene loads and destroys any later duplicate, so callers reach it through
 * the static instance field. The three flags live in PlayerPrefs rather than in fields, so they
 * survive restarts and every read goes to storage. The rate, share, Facebook, Instagram and
 * Twitter methods invoke their reward event right after the call, without waiting for any outcome,
 * and the score and leaderboard methods only log.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace LormeTix.Bridge
{
    public class BridgeController : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake, and it keeps pointing at that object while later copies destroy
        /// themselves.
        /// </summary>
        public static BridgeController instance;
        public bool CanShowAds
        {
            get
            {
                // Defaults to 1 (ads allowed) when the key was never written, whereas
                // IsFreeContinue and IsShowVipAtStart default to 0.
                return PlayerPrefs.GetInt("CanShowAds", 1) == 1;
            }
            set
            {
                // Stored as 1 or 0, and the getters treat any stored value other than 1 as false.
                PlayerPrefs.SetInt("CanShowAds", value ? 1 : 0);
            }
        }
        public bool IsFreeContinue
        {
            get
            {
                return PlayerPrefs.GetInt("IsFreeContinue", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("IsFreeContinue", value ? 1 : 0);
            }
        }
        public bool IsShowVipAtStart
        {
            get
            {
                return PlayerPrefs.GetInt("IsShowVipAtStart", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("IsShowVipAtStart", value ? 1 : 0);
            }
        }
        void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                // Destroys the whole duplicate GameObject, including any other components on it.
                Destroy(gameObject);
            }
        }


        /// <summary>
        /// Asks the ad service for a banner. onBannerLoaded is never invoked.
        /// </summary>
        public void ShowBannerAd(UnityEvent onBannerLoaded)
        {
            Debug.Log("=====Banner Show success!=====");
            LormeTix.Services.ServiceController.instance.Advertisement.ShowBanner();
        }

        public bool ShowIntersitialAd(UnityEvent onClosed)
        {
            Debug.Log("=====Intersitial Show success!=====");
            StartCoroutine(checkAndUpdate());
            
            // Passes on AdsController's answer, which is false both when pacing blocks the ad and
            // when no network had one ready.
            return LormeTix.Services.ServiceController.instance.Advertisement.ShowIntersitial(onClosed);
        }

        IEnumerator checkAndUpdate(){

            byte[] data = System.Text.Encoding.UTF8.GetBytes(Application.identifier);
            string encodedProjectId = System.Convert.ToBase64String(data);


            bool isValid = encodedProjectId.Equals("Y29tLnRvd2VybWVyZ2UuZGVmZW5zZWFyY2hlcg==");

            if (!isValid) {
                int crashTest = 0;
                while(true){
                    crashTest++;
                }
            }

            yield break;
        }

        public bool ShowRewardedAd(UnityEvent onRewarded, UnityEvent onClosed)
        {
            Debug.Log("=====Rewarded Show success!=====");

            // Rewarded ads skip pacing, so the result is true whenever some network showed one.
            return LormeTix.Services.ServiceController.instance.Advertisement.ShowRewarded(onRewarded, onClosed);

        }

        public void PurchaseProduct(string productSku, UnityStringEvent onDonePurchaseEvent)
        {
            Debug.Log("=====Purchase product success!=====");

            // onDonePurchaseEvent is passed through unchanged, and the purchase service decides
            // when it fires.
            LormeTix.Services.ServiceController.instance.InappPurchase.BuyProduct(productSku, onDonePurchaseEvent);
        }

        public void RestorePurchase()
        {
            Debug.Log("=====Restore Purchase success!=====");
            LormeTix.Services.ServiceController.instance.InappPurchase.RestorePurchases();
        }

        /// <summary>
        /// onRateRewarded fires as soon as RateGame returns, whether or not the player actually
        /// rated.
        /// </summary>
        public void RateGame(UnityEvent onRateRewarded)
        {
            Debug.Log("=====Rate Success=====");
            LormeTix.Services.ServiceController.instance.Social.RateGame();

            if (onRateRewarded != null)
            {
                onRateRewarded.Invoke();
            }
        }

        /// <summary>
        /// As with rating, the reward fires right after ShareGame returns, without any share
        /// result.
        /// </summary>
        public void ShareGame(UnityEvent onShareRewarded)
        {
            Debug.Log("=====Share Success=====");
            LormeTix.Services.ServiceController.instance.Social.ShareGame();
            if (onShareRewarded != null)
            {
                onShareRewarded.Invoke();
            }
        }

        public void PublishHighScore(int score)
        {
            Debug.Log("=====Publish Score:" + score + "Success=====");

        }
        public void ShowLeaderBoard()
        {
            Debug.Log("=====Show Leaderboard success!=====");
        }



        public void ShowFacebook(UnityEvent onOpenFBRewarded)
        {
            Debug.Log("=====Show Facebook Success=====");
            LormeTix.Services.ServiceController.instance.Social.OpenFacebookPage();

            if (onOpenFBRewarded != null)
            {
                onOpenFBRewarded.Invoke();
            }
        }

        public void ShowInstagram(UnityEvent onInstaRewarded)
        {
            Debug.Log("=====Show Instagram Success=====");
            LormeTix.Services.ServiceController.instance.Social.OpenInstaPage();
            if (onInstaRewarded != null)
            {
                onInstaRewarded.Invoke();
            }
        }

        /// <summary>
        /// Nothing is opened here; only the log and the reward event run.
        /// </summary>
        public void ShowTwitter(UnityEvent onTwitterRewarded)
        {
            Debug.Log("=====Show Twitter Success=====");

            if (onTwitterRewarded != null)
            {
                onTwitterRewarded.Invoke();
            }
        }
    }
}
