// Stands in for the ad network's service object (AdsController, also reached as AdManager): Show
// logs the placement instead of playing an ad and reports the impression.
using UnityEngine;

public class AdsController : MonoBehaviour
{
    private static AdManager instance;

    /// <summary>Made on first use (again after it is destroyed) and kept across scenes.</summary>
    public static AdManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject service = new GameObject("AdManager");
                DontDestroyOnLoad(service);
                instance = service.AddComponent<AdManager>();
            }
            return instance;
        }
    }

    public void Show(string placement)
    {
        Debug.Log("Ad shown: " + placement);
        if (AdvertisingPack.Advertising.Interstitial.OnImpression != null)
            AdvertisingPack.Advertising.Interstitial.OnImpression();
    }
}

public class AdManager : AdsController
{
}
