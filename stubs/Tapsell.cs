// Stand-in for the Tapsell ad SDK (not its code). No ad network is reached: a request answers at
// once, with an error before Initialize or for an empty zone, else with a new ad for the zone;
// showing an ad opens and closes it through that request's callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TapsellSDK
{
    public static class Tapsell
    {
        static string _key;
        static int _ads;
        static readonly Dictionary<string, (Action<TapsellAd> open, Action<TapsellAd> close)> _shown =
            new Dictionary<string, (Action<TapsellAd>, Action<TapsellAd>)>();

        public static void Initialize(string key) => _key = key;

        public static void RequestAd(string zoneId, bool cached, Action<TapsellAd> onAdAvailable, Action<string> onNoAdAvailable,
            Action<TapsellError> onError, Action<string> onNoNetwork, Action<TapsellAd> onExpiring, Action<TapsellAd> onOpen,
            Action<TapsellAd> onClose)
        {
            if (_key == null || string.IsNullOrEmpty(zoneId))
            {
                onError(new TapsellError { zoneId = zoneId, message = $"No ad for zone '{zoneId}': Tapsell is not initialized or the zone is empty" });
                return;
            }
            var ad = new TapsellAd { adId = $"ad{++_ads}", zoneId = zoneId };
            _shown[ad.adId] = (onOpen, onClose);
            onAdAvailable(ad);
        }

        public static void ShowAd(TapsellAd ad, TapsellShowOptions options)
        {
            var (open, close) = _shown[ad.adId];
            open(ad);
            close(ad);
        }

        public static void OnNativeBannerAdClicked(string zoneId, string adId) => Debug.Log($"Tapsell banner clicked: {zoneId} {adId}");

        internal static void Clear()
        {
            _key = null;
            _shown.Clear();
        }
    }
}
