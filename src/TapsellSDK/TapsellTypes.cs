/*
 * Declares the data types shared with the Tapsell SDK: integer code tables for placement, banner
 * size and screen rotation, records for ads, errors and finish results, and show options. The
 * records are marked Serializable so Unity's serializer can fill their public fields.
 * TapsellNativeBannerAd also exposes getters over its fields and reports a click back through
 * Tapsell.
 */
using System;
using UnityEngine;

namespace TapsellSDK
{
    public class Gravity
    {
        public static int TOP = 1;
        public static int BOTTOM = 2;
        public static int LEFT = 3;
        public static int RIGHT = 4;
        public static int CENTER = 5;
    }

    public class BannerType
    {
        public static int BANNER_320x50 = 1;
        public static int BANNER_320x100 = 2;
        public static int BANNER_250x250 = 3;
        public static int BANNER_300x250 = 4;
    }

    [Serializable]
    public class TapsellError
    {
        public string message;
        public string zoneId;
    }

    [Serializable]
    public class TapsellAd
    {
        public string adId;
        public string zoneId;
    }

    [Serializable]
    public class TapsellNativeBannerAd
    {
        public string adId;
        public string zoneId;
        public string title;
        public string description;
        public string iconUrl;
        public string callToActionText;
        public string portraitStaticImageUrl;
        public string landscapeStaticImageUrl;
        public Texture2D portraitBannerImage;
        public Texture2D landscapeBannerImage;
        public Texture2D iconImage;

        /// <summary>
        /// The getters return the fields as stored, so each is null if it was never set.
        /// </summary>
        public string GetTitle()
        {
            return title;
        }

        public string GetDescription()
        {
            return description;
        }

        public string GetCallToAction()
        {
            return callToActionText;
        }

        public Texture2D GetPortraitBannerImage()
        {
            return portraitBannerImage;
        }

        public Texture2D GetLandscapeBannerImage()
        {
            return landscapeBannerImage;
        }

        public Texture2D GetIcon()
        {
            return iconImage;
        }

        /// <summary>
        /// Reports the click to Tapsell with this ad's zoneId and adId.
        /// </summary>
        public void Clicked()
        {
            Tapsell.OnNativeBannerAdClicked(zoneId, adId);
        }
    }

    [Serializable]
    public class TapsellAdFinishedResult
    {
        public string adId;
        public string zoneId;
        /// <summary>
        /// completed and rewarded are separate flags, so a result may have either one set without
        /// the other.
        /// </summary>
        public bool completed;
        public bool rewarded;
    }

    public class TapsellShowOptions
    {
        /// <summary>
        /// Rotation codes 1 to 5 for rotationMode.
        /// </summary>
        public static int ROTATION_LOCKED_PORTRAIT = 1;
        public static int ROTATION_LOCKED_LANDSCAPE = 2;
        public static int ROTATION_UNLOCKED = 3;
        public static int ROTATION_LOCKED_REVERSED_PORTRAIT = 4;
        public static int ROTATION_LOCKED_REVERSED_LANDSCAPE = 5;

        public bool backDisabled;
        public bool immersiveMode;
        public bool showDialog;
        /// <summary>
        /// Defaults to ROTATION_UNLOCKED, code 3; the three flags above default to false.
        /// </summary>
        public int rotationMode = ROTATION_UNLOCKED;
    }
}
