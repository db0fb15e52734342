using UnityEngine;

namespace LormeTix.Services
{
    /// <summary>
    /// Persistent root of the services. Each property searches the child objects, as AdsController
    /// finds its networks, so the service components must live under this object.
    /// </summary>
    public class ServiceController : MonoBehaviour
    {
        public static ServiceController instance;

        public AdsController Advertisement
        {
            get
            {
                return GetComponentInChildren<AdsController>();
            }
        }

        public InappPurchaseController InappPurchase
        {
            get
            {
                return GetComponentInChildren<InappPurchaseController>();
            }
        }

        public SocialController Social
        {
            get
            {
                return GetComponentInChildren<SocialController>();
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
                Destroy(gameObject);
            }
        }
    }
}
