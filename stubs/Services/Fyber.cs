// Stands in for the Fyber ad plugin's checks: setting `ads` ("true" = ads on) and setting
// `whitelist` (comma list of reward names).
using System;

namespace FyberPlugin
{
    public static class InterstitialAd
    {
        public static bool Ads
        {
            get { return Environment.GetEnvironmentVariable("ads") == "true"; }
        }
    }

    public static class RewardedVideo
    {
        public static bool IsWhitelistReward(string name)
        {
            string list = Environment.GetEnvironmentVariable("whitelist") ?? string.Empty;
            return Array.IndexOf(list.Split(',', StringSplitOptions.TrimEntries), name) >= 0;
        }
    }
}
