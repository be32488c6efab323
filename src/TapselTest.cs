/*
 * Initialises the Tapsell ad SDK on Start, requests an ad for one zone and shows it as soon as the
 * request succeeds.
 */
using System.Timers;
using UnityEngine;
using TapsellSDK;

public class TapselTest : MonoBehaviour
{
    string _appKey = "YOUR_TAPSELL_APP_KEY";
    string _zoneKey = "YOUR_TAPSELL_ZONE_ID";

    private TapsellAd _ad;
    // Start is called before the first frame update
    void Start()
    {
        Tapsell.Initialize(_appKey);
        RequestAd();

    }

        public void ShowAd()
    {
        // Shows the stored ad with default options: rotation unlocked and all three flags false.
        Tapsell.ShowAd(_ad, new TapsellShowOptions());
    }

    public void RequestAd()
    {
        Debug.Log("Requesting Ad");
        // Only the first callback acts, storing the ad and showing it at once; the others just log
        // the outcome named in their messages.
        Tapsell.RequestAd(_zoneKey, true,
                (TapsellAd result) =>
                {
                    Debug.Log("We have ad");
                    // _ad is filled only here, so ShowAd has an ad to show once this callback has
                    // run.
                    _ad = result;
                    ShowAd();
                },
                (string zoneId) =>
                {
                    Debug.Log("no Ad Available");
                },
                (TapsellError error) =>
                {
                    Debug.Log(error.message);
                },
                (string zoneId) =>
                {
                   Debug.Log("no Network");
                },
                (TapsellAd result) =>
                {
                    Debug.Log("expiring");
                },
                 (TapsellAd result) =>
                {
                    Debug.Log("open");
                },
                 (TapsellAd result) =>
                {
                    Debug.Log("close");
                });
    }
  
}
