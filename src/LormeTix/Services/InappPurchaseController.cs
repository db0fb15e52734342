using UnityEngine;
using Billing;

namespace LormeTix.Services
{
    /// <summary>
    /// Asks the store for each purchase. onDone hears the sku only when the store answers paid.
    /// </summary>
    public class InappPurchaseController : MonoBehaviour
    {
        public void BuyProduct(string sku, UnityStringEvent onDone)
        {
            if (Store.Buy(sku))
            {
                if (onDone != null)
                {
                    onDone.Invoke(sku);
                }
            }
            else
            {
                Debug.Log("Purchase not completed: " + sku);
            }
        }

        public void RestorePurchases()
        {
            Debug.Log("Restored purchases: " + Store.Restore().Length);
        }
    }
}
