/*
 * Initialises the Facebook SDK when this component wakes, or reports an app activation if the SDK
 * is already initialised; both init callbacks only log.
 */
using UnityEngine;
using Facebook.Unity;

namespace LormeTix.Services
{
    public class FacebookController : MonoBehaviour
    {
        private void Awake()
        {
            if (!FB.IsInitialized)
            {
                // Initialize the Facebook SDK
                FB.Init(OnInitComplete, OnHideUnity);
            }
            else
            {
                // Already initialized, signal an app activation App Event
                FB.ActivateApp();
            }
        }

        private void OnInitComplete()
        {
            Debug.Log("OnInitComplete");
        }
        private void OnHideUnity(bool isGameShown)
        {
            Debug.Log("OnHideUnity");
        }
    }
}
