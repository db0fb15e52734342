/*
 * Sets up Firebase Cloud Messaging listeners and fetches Remote Config when the component starts,
 * and removes the listeners when it is destroyed. The fetch uses a zero cache expiration. On
 * success it activates the fetched values and passes a positive show_ads_duration to the ad
 * service as the interstitial gap in seconds. Every other outcome is only logged.
 */
using UnityEngine;
using Firebase.Messaging;
using Firebase.RemoteConfig;

namespace LormeTix.Services
{
    public class FirebaseController : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            Init();
        }
        public void Init()
        {
            FirebaseMessaging.TokenRegistrationOnInitEnabled = true;
            // These are static events, and OnDestroy removes the same handlers, so calling Init
            // twice would subscribe them twice.
            FirebaseMessaging.TokenReceived += OnTokenReceived;
            FirebaseMessaging.MessageReceived += OnMessageReceived;
            FetchData();
        }

        void OnDestroy()
        {
            FirebaseMessaging.TokenReceived -= OnTokenReceived;
            FirebaseMessaging.MessageReceived -= OnMessageReceived;
        }

        // This function is called when the registration token is received from FCM.
        public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
        {
            Debug.Log("Received Registration Token: " + token.Token);
        }

        // This function is called when a new FCM messages is received.
        public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            Debug.Log("Received a new message from: " + e.Message.From);
        }

        private void FetchData()
        {
            Debug.Log("Fetching data...");
            // TimeSpan.Zero as the cache expiration asks for fresh values rather than a cached
            // fetch.
            System.Threading.Tasks.Task fetchTask = FirebaseRemoteConfig.FetchAsync(System.TimeSpan.Zero);
            // FetchComplete runs once the task ends, whether it succeeded, faulted or was
            // cancelled, and it then reads the outcome from FirebaseRemoteConfig.Info.
            fetchTask.ContinueWith(FetchComplete);
        }

        private void FetchComplete(System.Threading.Tasks.Task fetchTask)
        {
            if (fetchTask.IsCanceled)
            {
                Debug.Log("Fetch canceled.");
            }
            else if (fetchTask.IsFaulted)
            {
                Debug.Log("Fetch encountered an error.");
            }
            else if (fetchTask.IsCompleted)
            {
                Debug.Log("Fetch completed successfully!");
            }

            var info = FirebaseRemoteConfig.Info;
            switch (info.LastFetchStatus)
            {
                case Firebase.RemoteConfig.LastFetchStatus.Success:
                    // Fetched values take effect only after ActivateFetched, which is why GetValue
                    // below sees the new data.
                    FirebaseRemoteConfig.ActivateFetched();
                    Debug.Log(string.Format("Remote data loaded and ready (last fetch time {0}).",
                                           info.FetchTime));

                    string showAdsDurationStr = FirebaseRemoteConfig.GetValue("show_ads_duration").StringValue;
                    if (!string.IsNullOrEmpty(showAdsDurationStr))
                    {
                        // The value must be a whole number in int range, otherwise int.Parse
                        // throws. For example "45" sets a 45-second gap, while 0 or a negative
                        // number leaves the current pacing unchanged.
                        int showAdsDuration = int.Parse(showAdsDurationStr);
                        if (showAdsDuration > 0)
                        {
                            // This overrides AdsController's default and the JSON config value,
                            // whichever of the two arrived last.
                            ServiceController.instance.Advertisement.SetTimeShowAds(showAdsDuration);
                        }
                    }
                    break;
                case Firebase.RemoteConfig.LastFetchStatus.Failure:
                    switch (info.LastFetchFailureReason)
                    {
                        case Firebase.RemoteConfig.FetchFailureReason.Error:
                            Debug.Log("Fetch failed for unknown reason");
                            break;
                        case Firebase.RemoteConfig.FetchFailureReason.Throttled:
                            Debug.Log("Fetch throttled until " + info.ThrottledEndTime);
                            break;
                    }
                    break;
                case Firebase.RemoteConfig.LastFetchStatus.Pending:
                    Debug.Log("Latest Fetch call still pending.");
                    break;
            }
        }
    }
}
