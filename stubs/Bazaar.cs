// Stand-in for the Cafe Bazaar in-app billing plug-in (not its code). No store is reached: it
// answers on a later frame, and unpaid, so every purchase fails, unless a test's own call has set
// Paying. A consume succeeds only for a sku bought and not yet consumed.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using StandIn;

[assembly: InternalsVisibleTo("Tests")]

namespace BazaarPlugin
{
    public class BazaarPurchase
    {
        public string ProductId;
    }

    public static class IABEventManager
    {
        public static event Action<BazaarPurchase> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;
        public static event Action<BazaarPurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void Purchased(string sku, bool paid)
        {
            if (paid)
                purchaseSucceededEvent?.Invoke(new BazaarPurchase { ProductId = sku });
            else
                purchaseFailedEvent?.Invoke($"{sku}: not paid");
        }

        internal static void Consumed(string sku, bool bought)
        {
            if (bought)
                consumePurchaseSucceededEvent?.Invoke(new BazaarPurchase { ProductId = sku });
            else
                consumePurchaseFailedEvent?.Invoke($"{sku}: not bought");
        }

        internal static void Clear()
        {
            purchaseSucceededEvent = null;
            purchaseFailedEvent = null;
            consumePurchaseSucceededEvent = null;
            consumePurchaseFailedEvent = null;
        }
    }

    public static class BazaarIAB
    {
        static readonly List<string> _bought = new List<string>();

        /// <summary>
        /// Only a test's own call sets this; nothing in the game, the host or a setting can.
        /// </summary>
        internal static bool Paying;

        public static void init(string publicKey)
        {
        }

        public static void purchaseProduct(string sku)
        {
            var paid = Paying;
            if (paid)
                _bought.Add(sku);
            Engine.later.Add(() => IABEventManager.Purchased(sku, paid));
        }

        public static void consumeProduct(string sku)
        {
            var bought = _bought.Remove(sku);
            Engine.later.Add(() => IABEventManager.Consumed(sku, bought));
        }

        internal static void Clear()
        {
            Paying = false;
            _bought.Clear();
            IABEventManager.Clear();
        }
    }
}
