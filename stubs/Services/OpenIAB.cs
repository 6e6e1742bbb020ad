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
        public static event Action<int, string> purchaseFailedEvent;

        internal static void RaiseSucceeded(Purchase p) { purchaseSucceededEvent?.Invoke(p); }
        internal static void RaiseFailed(int code, string message) { purchaseFailedEvent?.Invoke(code, message); }
    }

    public static class OpenIAB
    {
        public static bool testPays;

        public static void purchaseProduct(string sku, string developerPayload)
        {
            bool paid = testPays;
            Debug.Log("OpenIAB: purchase " + sku + (paid ? " paid" : " not paid"));
            if (paid) EngineHost.Defer(() => OpenIABEventManager.RaiseSucceeded(new Purchase { Sku = sku }));
            else EngineHost.Defer(() => OpenIABEventManager.RaiseFailed(1, "purchase of " + sku + " not paid"));
        }
    }
}
