using UnityEngine.Events;

namespace LormeTix.AdNetwork
{
    /// <summary>
    /// What AdsController asks of each of the three ad networks. A Show call returns false when the
    /// network has nothing loaded, so the caller can try the next one.
    /// </summary>
    public interface IAdNetwork
    {
        void Init();
        bool ShowIntersitial(UnityEvent onCloseEvent);
        bool IsRewardedReady();
        bool ShowRewarded(UnityEvent onCompletedEvent, UnityEvent onCloseEvent);
        bool ShowBanner();
    }
}
