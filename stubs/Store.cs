// Stands in for the app store's billing service behind in-app purchases: it answers unpaid and restores nothing.
using UnityEngine;

namespace Billing
{
    public static class Store
    {
        // Set only by a test's own call; no game code or example sets it.
        public static bool answerPaid;

        public static bool Buy(string sku)
        {
            Debug.Log("[store] " + sku + (answerPaid ? " paid" : " not paid"));
            return answerPaid;
        }

        public static string[] Restore()
        {
            Debug.Log("[store] restore: nothing to restore");
            return new string[0];
        }
    }
}
