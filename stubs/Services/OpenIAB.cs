// Stand-in for the OpenIAB in-app store plug-in (OnePF): answers unpaid unless a test sets OpenIAB.testPays.
using System;
using UnityEngine;

namespace OnePF
{
    public class Purchase
    {
        public string Sku { get; set; }
    }

    public static class OpenIABEventManager
    {
        public static event Action<Purchase> purchaseSucceededEvent;

        internal static void RaiseSucceeded(Purchase p) { purchaseSucceededEvent?.Invoke(p); }
    }

    public static class OpenIAB
    {
        public static bool testPays;

        public static void purchaseProduct(string sku, string developerPayload)
        {
            Debug.Log("OpenIAB: purchase " + sku + (testPays ? " paid" : " not paid"));
            // Unlike the plug-in, no store purchase flow opens here; success is faked, deferred,
            // only when testPays is set.
            if (testPays) EngineHost.Defer(() => OpenIABEventManager.RaiseSucceeded(new Purchase { Sku = sku }));
        }
    }
}
