// Stand-in for the app store's billing service: a billing service, not rebuilt. It answers every
// purchase as unpaid.
using UnityEngine;

namespace Billing
{
    public static class BillingService
    {
        public static bool paid = false;

        /// <summary>
        /// Asks the store to buy the product; true when it was paid.
        /// </summary>
        public static bool Purchase(string _productId)
        {
            Debug.Log("Store: purchase of " + _productId + (paid ? " paid" : " not paid"));
            return paid;
        }
    }
}
