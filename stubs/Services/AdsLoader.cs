// Stands in for the ad-config SDK's AdsLoader: the ad settings are read from environment variables
// named by the key asked for.
using System;
using System.Globalization;

public static class AdsLoader
{
    /// <summary>The settings are read at once, so the listener is told right away that they loaded.</summary>
    public static void AddOnLoadListener(Action<bool> listener)
    {
        listener(true);
    }

    /// <summary>Listeners are called as they are added and never kept, so there is nothing to remove.</summary>
    public static void RemoveOnLoadListener(Action<bool> listener)
    {
    }

    /// <summary>The number in the setting `key`, else 0.</summary>
    public static float GetDelay(string key, bool option)
    {
        float value;
        return float.TryParse(Environment.GetEnvironmentVariable(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
    }
}
