using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Static bridge to the Android plugin. The plugin calls the public On* methods on this GameObject
/// by name.
/// </summary>
public class EasyAmazonAdsManager : MonoBehaviour
{
    #region Public properties

    // Geolocation setting
    public static bool isGeolocationEnabled;
    // Used to define the age of the user
    public static int targetAge;
    // Number of seconds until the banner should reload
    public static int bannerTimeout = 30;
    // Amount of times the banner should attempt to be reloaded
    public static int bannerLoadRetries = 5;

    // Banner showing and expanded arguments for all banners
    public static bool isBannerExpanded
    {
        get
        {
            return _isBannerExpanded;
        }
    }
    public static bool isBannerShowing
    {
        get
        {
            return _isBannerShowing;
        }
    }

    // Banner arguments used to configure a new banner
    public static AmazonBannerSize bannerSize;
    public static bool isFixedSize;
    public static AmazonBannerPlacement bannerPlacement;

    #endregion


    #region Private properties

    // Banner showing and expanded arguments for all banners
    private static bool _isBannerExpanded = false;
    /// <summary>
    /// Set true only in OnBannerLoaded. Show, hide and load failure clear it.
    /// </summary>
    public static bool _isBannerShowing = false;
    private static int bannerLoadAttempts = 0;
    // A banner requested and not loaded yet, and whether it was hidden meanwhile
    private static bool isBannerLoading;
    private static bool hideBannerWhenLoaded;

    // Signals if Amazon has been initialised
    public static bool isReady;
    // Flags used to suspend banner show events if Amazon is not ready
    private static bool showBannerWhenReady;
    private static bool showInterstitialWhenReady;
    // Signals if native logging is enabled
    private static bool isLogging;

    // Amazon plugin
    private static AndroidJavaObject plugin;

    // The EasyAmazonAdsManager instance
    public static EasyAmazonAdsManager Instance = null;

    #endregion


    #region MonoBehaviour overrides

    public void Awake()
    {
        // Make sure we're the only instance of this class: a later copy goes, the kept one stays
        if (Instance != null && Instance != this)
        {
            UnityEngine.Object.Destroy(gameObject);
            return;
        }
        else
        {
            Instance = this;
        }

        // Keep the object even if we load a new scene
        UnityEngine.Object.DontDestroyOnLoad(this);

        // Set the name; must match case when using UnitySendMessage
        name = "EasyAmazonAdsManager";
    }

    #endregion


    #region Public events

    public static event System.Action<AmazonAdProperties> onBannerLoaded;
    public static event System.Action<string> onBannerFailedToLoad;
    public static event System.Action onBannerExpanded;
    public static event System.Action onBannerCollapsed;
    public static event System.Action<AmazonAdProperties> onInterstitialLoaded;
    public static event System.Action<string> onInterstitialFailedToLoad;
    public static event System.Action onInterstitialDismissed;
    public static event System.Action<string> onInit;
    public static event System.Action<string> onFailedToInit;

    #endregion


    #region Public methods

    /// Initialise Amazon Ads, this needs to be called for most functions in this manager to work
    public static void Init(string appKey, AmazonBannerSize? size = null, AmazonBannerPlacement? placement = null, bool isTesting = false, bool isLogging = false)
    {
        if (plugin != null)
        {
            Debug.LogError("AmazonAdsManager.Init: already initialised");
            return;
        }

        // Only the empty string is rejected here. A null key gets past this check.
        if (appKey == string.Empty)
        {
            Debug.LogError("AmazonAdsManager.Init: An app key is required");
            return;
        }

        if (Instance == null)
        {
            Debug.LogError("AmazonAdsManager.Init: EasyAmazonAdsManager script must be attached to an active GameObject named 'EasyAmazonAdsManager' in the scene");
            return;
        }

        // Android callbacks address the object by this name. Awake sets it, so this fails only if
        // the object is renamed afterwards.
        if (Instance.gameObject.name != "EasyAmazonAdsManager")
        {
            Debug.LogError("AmazonAdsManager.Init: EasyAmazonAdsManager script must be attached to an active GameObject named 'EasyAmazonAdsManager' in the scene");
            return;
        }

        // Returns before plugin is set. Off Android, isReady stays false and every call takes its
        // not-ready branch.
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.LogWarning("AmazonAdsManager.Init: Not running on an Android device, skipping Init()");
            return;
        }

        try
        {
            _isBannerShowing = false;
            _isBannerExpanded = false;

            // A null argument keeps whatever value the static field already holds.
            if (size != null)
            {
                bannerSize = (AmazonBannerSize)size;
            }

            if (placement != null)
            {
                bannerPlacement = (AmazonBannerPlacement)placement;
            }

            EasyAmazonAdsManager.isLogging = isLogging;

            AndroidJavaClass pluginClass = new AndroidJavaClass("org.burlock.amazonads.AmazonAdsPlugin");
            if (pluginClass != null)
            {
                // isReady is not set here. It becomes true only when Java calls OnInit, and until
                // then show requests are queued through the WhenReady flags.
                plugin = pluginClass.CallStatic<AndroidJavaObject>("initialise", appKey, isTesting, isLogging);
            }

        }
        catch (System.Exception ex)
        {
            Debug.LogError("AmazonAdsManager.Init:" + ex.Message);
        }

    }



    // Show a banner on the current Scene
    public static void ShowBanner()
    {
        if (isReady)
        {
            if (isBannerShowing == false)            
            {
                if (isLogging) Debug.Log("AmazonAdsManager.ShowBanner");

                // Stops any pending auto-refresh so it cannot fire while the new banner loads. The
                // showing flag becomes true only once OnBannerLoaded arrives.
                _isBannerShowing = false;
                _isBannerExpanded = false;
                Instance.StopAllCoroutines();
                isBannerLoading = true;
                hideBannerWhenLoaded = false;

                plugin.Call("showBanner", (int)bannerSize, (int)bannerPlacement, isGeolocationEnabled, targetAge, isFixedSize);
            }
            else
            {
                // When a banner is already showing, a show request becomes a hide-then-show
                // refresh.
                RefreshBanner();
            }
        }
        else
        {
            // Only one pending banner show is remembered, however many times this is called before
            // init.
            showBannerWhenReady = true;
            Debug.Log("AmazonAdsManager.ShowBanner: Delaying ShowBanner until Init() has completed");
        }
    }


    // Hide the current banner (regardless of which one it is)
    public static void HideBanner()
    {
        if (isReady)
        {
            // A banner still loading is hidden as soon as it loads.
            hideBannerWhenLoaded = isBannerLoading;
            if (isBannerShowing)
            {
                if (isLogging) Debug.Log("AmazonAdsManager.ShowBanner");

                _isBannerShowing = false;
                _isBannerExpanded = false;
                // Hiding resets the retry count, so the next show gets the full bannerLoadRetries.
                bannerLoadAttempts = 0;
                Instance.StopAllCoroutines();

                plugin.Call("hideBanner");
            }
        }
        else
        {
            Debug.LogError("AmazonAdsManager.AmazonHideBanner: Init() has not been called or has not completed yet");
        }
    }


    // Refresh the current banner (regardless of which one it is)
    public static void RefreshBanner()
    {
        if (isReady)
        {
            if (isBannerShowing == true)
            {
                // HideBanner clears the showing flag, so the following ShowBanner takes the load
                // branch instead of calling back into RefreshBanner.
                HideBanner();
                ShowBanner();
            }
        }
        else
        {
            Debug.LogError("AmazonAdsManager.AmazonRefreshBanner: Init() has not been called or has not completed yet");
        }
    }


    // Used to automatically refresh the banner after 'bannerTimeout' seconds
    static IEnumerator OnRefreshBanner()
    {
        // While the banner is expanded it is not refreshed. The wait restarts instead.
        yield return new WaitForSeconds(bannerTimeout);
        if (isBannerExpanded)
        {
            if (bannerTimeout > 0) Instance.StartCoroutine(OnRefreshBanner());
        }
        else
        {
            RefreshBanner();
        }
    }


    // Collapse the currently shown banner (if it's expanded)
    public static void CollapseAd()
    {
        if (isReady)
        {
            if (isBannerShowing && isBannerExpanded)
            {
                if (isLogging) Debug.Log("AmazonAdsManager.CollapseBanner");

                _isBannerExpanded = false;
                plugin.Call("collapseAd");
            }
        }
        else
        {
            Debug.LogError("AmazonAdsManager.CollapseAd: Init() has not been called or has not completed yet");
        }
    }


    // Called by android when Amazon has initialised successfully
    public void OnInit(string version)
    {
        isReady = true;
        // Pending requests replay after isReady is set, so they reach the plugin instead of being
        // queued again. A queued CacheInterstitial replays as ShowInterstitial(true).
        if (showBannerWhenReady) ShowBanner();
        if (showInterstitialWhenReady) ShowInterstitial(true);
        showBannerWhenReady = false;
        showInterstitialWhenReady = false;
        if (onInit != null) onInit(version);
    }


    // Called by android if Amazon fails to initialise
    public void OnFailedToInit(string error)
    {
        isReady = false;
        if (onFailedToInit != null) onFailedToInit(error);
    }


    // Called by android when a banner has loaded and is about ready to show
    public void OnBannerLoaded(string data)
    {
        isBannerLoading = false;
        if (hideBannerWhenLoaded)
        {
            hideBannerWhenLoaded = false;
            plugin.Call("hideBanner");
            return;
        }
        // Stops the previous timer so only one OnRefreshBanner runs per loaded banner. A new one
        // starts at the end.
        Instance.StopAllCoroutines();
        _isBannerShowing = true;
        bannerLoadAttempts = 0;
        if (onBannerLoaded != null)
        {
            AmazonAdProperties props = new AmazonAdProperties();
            XmlDocument doc = new XmlDocument();
            // With no resolver, the parser does not fetch external resources named in the data.
            doc.XmlResolver = null;
            // LoadXml and the Parse calls throw on malformed data, and nothing here catches that.
            // The refresh timer below would then not start.
            doc.LoadXml(data);
            XmlNodeList nodeArray = doc.GetElementsByTagName("props");
            // Exactly one props element is expected. With none or several, nothing is raised.
            // Attributes other than the four below are ignored.
            if ((nodeArray != null) && (nodeArray.Count == 1))
            {
                XmlNode node = nodeArray[0];
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    if (attribute.Name == "canExpand")
                    {
                        props.canExpand = bool.Parse(attribute.Value);
                    }
                    else if (attribute.Name == "canPlayAudio")
                    {
                        props.canPlayAudio = bool.Parse(attribute.Value);
                    }
                    else if (attribute.Name == "canPlayVideo")
                    {
                        props.canPlayVideo = bool.Parse(attribute.Value);
                    }
                    else if (attribute.Name == "adType")
                    {
                        props.adType = (AmazonBannerType)int.Parse(attribute.Value);
                    }
                }
                onBannerLoaded(props);
            }
            else
            {
                Debug.LogError("AmazonAdsManager.OnBannerLoaded: ad properties not provided");
            }
        }
        if (bannerTimeout > 0) Instance.StartCoroutine(OnRefreshBanner());
    }


    // Called by android if a banner has failed to load
    public void OnBannerFailedToLoad(string error)
    {
        _isBannerShowing = false;
        // Stops the refresh timer of the banner that failed.
        Instance.StopAllCoroutines();

        if (onBannerFailedToLoad != null)
        {
            onBannerFailedToLoad(error);
        }

        if (bannerTimeout > 0)
        {
            // Retries immediately. With the default of 5, failures 1 to 4 retry and the fifth
            // stops. When bannerTimeout is 0, there is no retry.
            bannerLoadAttempts += 1;
            if (bannerLoadAttempts < bannerLoadRetries)
            {
                ShowBanner();
            }
        }
    }


    // Used to automatically refresh the banner
    public static IEnumerator OnReloadBanner()
    {
        yield return new WaitForSeconds(bannerTimeout);
        ShowBanner();
    }


    // Called by android when the banner has been expanded
    public void OnBannerExpanded()
    {
        _isBannerExpanded = true;
        if (onBannerExpanded != null) onBannerExpanded();
    }


    // Called by android when the banner has been collapsed
    private void OnBannerCollapsed()
    {
        // Private, but still reachable by name from the Android callback.
        _isBannerExpanded = false;
        if (onBannerCollapsed != null) onBannerCollapsed();
    }

    #endregion


    #region Interstitial

    // Cache an interstitial (display can be immediate or on command)
    public static void CacheInterstitial(bool showImmediately = false)
    {
        if (isReady)
        {
            if (isLogging) Debug.Log("AmazonAdsManager.CacheInterstitial");
            plugin.Call("cacheInterstitial", showImmediately, isGeolocationEnabled, targetAge);
        }
        else
        {
            if (showImmediately)
            {
                showInterstitialWhenReady = true;
                Debug.Log("AmazonAdsManager.CacheInterstitial: Delaying CacheInterstitial until Init() has completed");
            }
            else
            {
                Debug.LogError("AmazonAdsManager.CacheInterstitial: Init() has not been called or has not completed yet");
            }
        }
    }

    // Show an interstitial
    public static void ShowInterstitial(bool showImmediately = false)
    {
        if (isReady)
        {
            if (isLogging) Debug.Log("AmazonAdsManager.ShowInterstitial");
            plugin.Call("showInterstitial", showImmediately, isGeolocationEnabled, targetAge);
        }
        else
        {
            if (showImmediately)
            {
                showInterstitialWhenReady = true;
                Debug.Log("AmazonAdsManager.ShowInterstitial: Delaying ShowInterstitial until Init() has completed");
            }
            else
            {
                Debug.LogError("AmazonAdsManager.ShowInterstitial: Init() has not been called or has not completed yet");
            }
        }
    }

    // Called by Android when the interstitial has been loaded and is ready to show
    public void OnInterstitialLoaded(string data)
    {
        // Shares the banner retry counter, so an interstitial load also resets banner retries.
        bannerLoadAttempts = 0;
        if (onInterstitialLoaded != null)
        {
            AmazonAdProperties props = new AmazonAdProperties();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(data);
            XmlNodeList nodeArray = doc.GetElementsByTagName("props");
            if ((nodeArray != null) && (nodeArray.Count == 1))
            {
                XmlNode node = nodeArray[0];
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    if (attribute.Name == "canExpand")
                    {
                        props.canExpand = bool.Parse(attribute.Value);
                    }
                    else if (attribute.Name == "canPlayAudio")
                    {
                        props.canPlayAudio = bool.Parse(attribute.Value);
                    }
                    else if (attribute.Name == "canPlayVideo")
                    {
                        props.canPlayVideo = bool.Parse(attribute.Value);
                    }
                    else if (attribute.Name == "adType")
                    {
                        props.adType = (AmazonBannerType)int.Parse(attribute.Value);
                    }
                }
                onInterstitialLoaded(props);
            }
            else
            {
                Debug.LogError("AmazonAdsManager.OnInterstitialLoaded: ad properties not provided");
            }
        }
    }

    // Called by Android when the interstitial could not be loaded
    public void OnInterstitialFailedToLoad(string error)
    {
        if (onInterstitialFailedToLoad != null) onInterstitialFailedToLoad(error);
    }

    // Called by Android when the interstitial has been closed
    public void OnInterstitialDismissed()
    {
        if (onInterstitialDismissed != null) onInterstitialDismissed();
    }

    #endregion


    #region Cleanup

    // Cleanup
    void OnDestroy()
    {
        // Only the kept instance stops every timer on Instance, then releases the Java side.
        if (Instance != this) return;
        Instance.StopAllCoroutines();
        if (plugin != null) plugin.Call("cleanup");
    }

    #endregion


}
