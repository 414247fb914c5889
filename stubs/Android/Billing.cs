// Stand-in for the billing service on the Java side: every purchase is answered as failed
// (PaymentFailure on PaymentController) unless a test's own call sets PayForTests; only what was
// bought that way counts as purchased.
using System.Collections.Generic;
using UnityEngine;

namespace Android
{
    public static class Billing
    {
        /// <summary>Set only by a test's own call: purchases then succeed.</summary>
        public static bool PayForTests = false;

        static HashSet<string> purchased = new HashSet<string>();

        public static void purchase(string sku)
        {
            Debug.Log("[Android] purchase " + sku + (PayForTests ? ": paid" : ": unpaid"));
            if (PayForTests)
            {
                purchased.Add(sku);
            }
            AndroidJavaObject.SendMessage("PaymentController", PayForTests ? "PaymentSuccess" : "PaymentFailure", PayForTests ? sku : "unpaid");
        }

        public static bool isPurchased(string sku) => purchased.Contains(sku);
    }
}
