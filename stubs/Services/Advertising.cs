// Stands in for the ad SDK's impression callback: raised by AdsController.Show.
using System;

namespace AdvertisingPack
{
    public static class Advertising
    {
        public static class Interstitial
        {
            public static Action OnImpression;
        }
    }
}
