/*
 * Covers skins, the camera, the swipe panel, the axis scrollbar, the Amazon ads bridge and the
 * Tamoco start. The bridge tests reset its private statics through reflection, load the menu and
 * call Init. Ad behaviour is then judged by how many times a method name appears in the recorded
 * Java calls. Engine log lines are collected with a type prefix, so warnings and plain logs can be
 * told apart. The Tamoco tests drive the age-check event on the EventBus and step time past the
 * start delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ea580274606336d;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using Object = UnityEngine.Object;

public class LooksAdsTests : GameTest
{
    /// <summary>
    /// Used to reach private static fields of the bridge, StartTamoco and EventBus.
    /// </summary>
    const BindingFlags Statics = BindingFlags.Static | BindingFlags.NonPublic;
    const string AgeCheck = "StartAgeDependentPlugins";
    /// <summary>
    /// The banner properties as the bridge receives them; canPlayAudio is absent, and the loaded
    /// test expects it to read as false.
    /// </summary>
    const string Props = "<ad><props canExpand=\"true\" canPlayVideo=\"true\" adType=\"2\"/></ad>";

    /// <summary>
    /// Returns a list that fills with every later log message, written as its type, a colon and the
    /// text, such as "Warning: ...".
    /// </summary>
    static List<string> Log()
    {
        var log = new List<string>();
        Application.logMessageReceived += (text, stack, type) => log.Add(type + ": " + text);
        return log;
    }

    /// <summary>
    /// The shared material name of the first skinned renderer under the model, which the tests
    /// treat as the worn skin.
    /// </summary>
    static string Skin(GameObject model) => model.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial.name;

    // ---- looks ----

    [Theory]
    [InlineData(2, "Terror")]
    [InlineData(9, "Classic")]
    public void PlayerWearsSavedSkinOrFirstWhenOutOfRangeAndIdles(int saved, string skin)
    {
        PlayerPrefs.SetInt("idModel", saved);
        Load(2);
        var model = GameObject.Find("PlayerModel");
        // A saved id of 2 gives the Terror skin; 9 is out of range and falls back to the first
        // skin, Classic.
        Assert.Equal(skin, Skin(model));
        Assert.True(model.GetComponent<Animation>().IsPlaying("Idle"));
    }

    [Fact]
    public void SkinWithAMaterialPerRendererGivesEachRendererItsOwn()
    {
        var body = new GameObject("Body");
        body.SetActive(false); // wakes once its skins are set, as a loaded object does
        body.AddComponent<MeshRenderer>();
        new GameObject("Head") { transform = { parent = body.transform } }.AddComponent<MeshRenderer>();
        var looks = body.AddComponent<CustomizeMaterialAbility>();
        Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name };
        looks.skinsWithRoot = new[]
        {
            new CustomizeMaterialAbility.SkinWithRoot { materials = new[] { Mat("Plain") } },
            new CustomizeMaterialAbility.SkinWithRoot { materials = new[] { Mat("Fur"), Mat("Mask") } },
        };
        // Setting the skins while the body is inactive means they are already in place when the
        // component wakes.
        body.SetActive(true);

        // With two materials, the body and the head each get their own, in renderer order.
        looks.Set(1);
        Assert.Equal(new[] { "Fur", "Mask" }, looks.renderers.Select(r => r.sharedMaterial.name));
        // A skin with a single material puts that material on both renderers.
        looks.Set(0);
        Assert.Equal(new[] { "Plain", "Plain" }, looks.renderers.Select(r => r.sharedMaterial.name));
    }

    [Fact]
    public void NewChickWearsASkinAndKeepsItsPattern()
    {
        Load(2);
        var chick = Object.Instantiate(playerController.Instance.eggPrefab.GetComponent<Egg>().chickPrefab);
        // Half a second after it is made, the chick wears one of three body skins and one of two
        // patterns.
        EngineHost.Step(0.5f);
        Assert.Contains(Skin(chick), new[] { "Yellow", "Brown", "White" });
        Assert.Contains(chick.GetComponentInChildren<SnakesChangeSkin>().smr.sharedMaterial.name, new[] { "Spots", "Stripes" });
    }

    [Fact]
    public void CameraTrailsPlayerAndEasesZoomBack()
    {
        PlayerPrefs.SetInt("tutor", 1);
        Load(2);
        var cam = Camera.main;
        Transform player = playerController.Instance.transform;
        // The player jumps 10 to the side while the zoom starts at 20. After one frame the camera
        // has moved only part of the way.
        player.position += new Vector3(10, 0, 0);
        cam.orthographicSize = 20;
        EngineHost.Frame(1f / 30f);
        Assert.InRange(cam.transform.position.x, 0.1f, 1f);
        // After 5 s the camera sits within 0.1 of the player minus its offset, and the zoom has
        // eased back to about 12.
        EngineHost.Step(5);
        Assert.True(Vector3.Distance(cam.transform.position, player.position - cam.GetComponent<FollowIzometr>().offset) < 0.1f);
        Assert.Equal(12f, cam.orthographicSize, 1);
    }

    // ---- swipe panel and scrollbar ----

    [Fact]
    public void SwipePanelFollowsPointerHorizontallyWithinBorders()
    {
        Load(0);
        var swipe = Object.FindObjectOfType<SwipePanelLevel>();
        // Moves the pointer to x on both axes and steps 2 s. Only the x position is returned,
        // since y is expected to stay at 960.
        float DragTo(float x)
        {
            EngineHost.SetMouse(new Vector3(x, x, 0), false, true, false);
            EngineHost.Step(2);
            return swipe.transform.position.x;
        }
        EngineHost.SetMouse(new Vector3(600, 500, 0), true, true, false);
        swipe.SetActiveSwipe(true);
        // Start x 540 (the right border, half the 1080 screen); the pointer travels 200 left.
        Assert.Equal(340f, DragTo(400), 1);
        Assert.Equal(960f, swipe.transform.position.y);
        // Dragging right past the border stops at 540, and dragging far left stops at 0.
        Assert.Equal(540f, DragTo(1500));
        Assert.Equal(0f, DragTo(-1000));
        // With swiping off, the panel stays at 0 whatever the pointer does.
        swipe.SetActiveSwipe(false);
        Assert.Equal(0f, DragTo(400));
    }

    [Fact]
    public void ScrollbarSetsItsAxisAndThePlayerMovesByIt()
    {
        PlayerPrefs.SetInt("tutor", 1);
        Load(2);
        var bar = Object.FindObjectOfType<InputAxisScrollbar>();
        // A bar value of 0.75 must read back as 0.5 on the axis; a value of 1 then carries the
        // player more than 0.5 along x in 1 s.
        bar.HandleInput(0.75f);
        Assert.Equal(0.5f, CrossPlatformInputManager.GetAxis(bar.axis));
        bar.HandleInput(1f);
        EngineHost.Step(1);
        Assert.True(playerController.Instance.transform.position.x > 0.5f);
    }

    // ---- Amazon ads bridge ----

    /// <summary>The menu with the bridge's static state fresh, as at app start; the bridge's object.</summary>
    static GameObject Amazon(bool android = true)
    {
        // Puts every private static field back to its default (zero for value types, null for
        // references), so each test sees the bridge as at app start.
        foreach (FieldInfo f in typeof(EasyAmazonAdsManager).GetFields(Statics))
            f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        EasyAmazonAdsManager.isReady = EasyAmazonAdsManager._isBannerShowing = false;
        if (android)
            EngineHost.SetPlatform(RuntimePlatform.Android);
        Load(0);
        EasyAmazonAdsManager.Init("key");
        return GameObject.Find("EasyAmazonAdsManager");
    }

    /// <summary>
    /// Counts recorded Java calls whose text holds ".method(", which matches the plugin method
    /// names.
    /// </summary>
    static int Calls(string method) => AndroidJavaObject.Calls.Count(c => c.Contains("." + method + "("));

    [Fact]
    public void AmazonBannerShownBeforeInitIsReplayedAndLoadedPropsRaised()
    {
        var bridge = Amazon();
        // Init records exactly one call, the initialise with the key and both flags false.
        Assert.Equal("org.burlock.amazonads.AmazonAdsPlugin.initialise(key, False, False)", AndroidJavaObject.Calls.Single());
        EasyAmazonAdsManager.ShowBanner();
        // A show before the init callback makes no call and is replayed once OnInit arrives.
        Assert.Equal(0, Calls("showBanner"));
        bridge.SendMessage("OnInit", "1.0");
        Assert.Equal(1, Calls("showBanner"));

        AmazonAdProperties props = null;
        EasyAmazonAdsManager.onBannerLoaded += p => props = p;
        bridge.SendMessage("OnBannerLoaded", Props);
        Assert.True(EasyAmazonAdsManager.isBannerShowing);
        Assert.True(props.canExpand && props.canPlayVideo && !props.canPlayAudio);
        Assert.Equal(2, (int)props.adType);
    }

    [Fact]
    public void AmazonFailedBannerRetriesUntilBannerLoadRetries()
    {
        var bridge = Amazon();
        bridge.SendMessage("OnInit", "1.0");
        EasyAmazonAdsManager.ShowBanner();
        // Two failures more than the retry limit are sent. The first show plus the retries still
        // add up to exactly bannerLoadRetries showBanner calls.
        for (int i = 0; i < EasyAmazonAdsManager.bannerLoadRetries + 2; i++)
            bridge.SendMessage("OnBannerFailedToLoad", "no fill");
        Assert.Equal(EasyAmazonAdsManager.bannerLoadRetries, Calls("showBanner"));
    }

    [Fact]
    public void AmazonHideRefreshCollapseCallPluginOnlyWhenStateAllows()
    {
        var bridge = Amazon();
        bridge.SendMessage("OnInit", "1.0");
        EasyAmazonAdsManager.HideBanner();
        EasyAmazonAdsManager.RefreshBanner();
        EasyAmazonAdsManager.CollapseAd();
        // With no banner loaded, hide, refresh and collapse add nothing after the initialise call.
        Assert.Single(AndroidJavaObject.Calls);

        bridge.SendMessage("OnBannerLoaded", Props);
        // Collapsing does nothing until the banner reports that it has expanded.
        EasyAmazonAdsManager.CollapseAd();
        Assert.Equal(0, Calls("collapseAd"));
        bridge.SendMessage("OnBannerExpanded");
        EasyAmazonAdsManager.CollapseAd();
        Assert.Equal(1, Calls("collapseAd"));

        // Once the banner has loaded, a refresh makes one showBanner call and a hide makes one
        // hideBanner call.
        EasyAmazonAdsManager.RefreshBanner();
        EasyAmazonAdsManager.HideBanner();
        Assert.Equal((1, 1), (Calls("hideBanner"), Calls("showBanner")));

        // Hidden before it loaded: the banner is hidden when it loads and not refreshed.
        EasyAmazonAdsManager.ShowBanner();
        EasyAmazonAdsManager.HideBanner();
        bridge.SendMessage("OnBannerLoaded", Props);
        Assert.False(EasyAmazonAdsManager.isBannerShowing);
        // Past the timeout there is one more hideBanner call, from the load, and no further
        // showBanner call beyond the one ShowBanner made.
        EngineHost.Step(EasyAmazonAdsManager.bannerTimeout + 1);
        Assert.Equal((2, 2), (Calls("hideBanner"), Calls("showBanner")));
    }

    [Fact]
    public void AmazonInitOffAndroidRefusesWithWarning()
    {
        var log = Log();
        Amazon(android: false);
        // The warning comes through with its "Warning:" prefix, and no Java call is made.
        Assert.Contains("Warning: AmazonAdsManager.Init: Not running on an Android device, skipping Init()", log);
        Assert.Empty(AndroidJavaObject.Calls);
    }

    [Fact]
    public void AmazonBridgeAndOneImpressionReportOutliveReturnsToTheMenu()
    {
        AdvertisingPack.Advertising.Interstitial.OnImpression = null; // as at app start
        var log = Log();
        Amazon();
        void Go(int scene)
        {
            GameController.Instance._LoadScene(scene);
            EngineHost.Step(2.5f);
        }
        // Two rounds of game scene and scene 1 leave a single bridge, the same one Instance points
        // to, and cleanup is never called.
        for (int i = 0; i < 2; i++)
        {
            Go(2);
            Go(1);
        }
        Assert.Same(EasyAmazonAdsManager.Instance, Assert.Single(Object.FindObjectsOfType<EasyAmazonAdsManager>()));
        Assert.Equal(0, Calls("cleanup"));

        Go(2);
        GameController.Instance._Pause(0);
        // A pause in the game scene after those loads writes exactly one impression line.
        Assert.Single(log, l => l.Contains("analytics: impression"));

        // The QA clear loads scene 0 with a copy of the bridge: the copy goes, the kept one stays.
        var kept = EasyAmazonAdsManager.Instance;
        NetworkController.OnClearPrefs();
        EngineHost.Step(0.1f);
        Assert.Same(kept, Assert.Single(Object.FindObjectsOfType<EasyAmazonAdsManager>()));
        Assert.Same(kept, EasyAmazonAdsManager.Instance);
        Assert.Equal(0, Calls("cleanup"));
    }

    // ---- Tamoco ----

    /// <summary>Tamoco not yet started and no listener left by objects of earlier tests.</summary>
    static void FreshTamoco()
    {
        // Clears the started flag and removes age-check listeners left by objects from earlier
        // tests. A stale listener could otherwise start Tamoco on the trigger.
        typeof(StartTamoco).GetField("isInited", Statics).SetValue(null, false);
        ((IDictionary)typeof(EventBus).GetField("events", Statics).GetValue(null)).Remove(AgeCheck);
        EngineHost.SetPlatform(RuntimePlatform.Android);
    }

    [Theory]
    [InlineData(RuntimePlatform.Android)]
    [InlineData(RuntimePlatform.LinuxPlayer)]
    public void TamocoStartsOnceDelayAfterAgeCheckThenGoes(RuntimePlatform platform)
    {
        FreshTamoco();
        EngineHost.SetPlatform(platform);
        Setting("tamocoapiid", "id");
        Setting("tamocoapisecret", "secret");
        var log = Log();
        Load(0);
        var tamoco = Object.FindObjectOfType<StartTamoco>();
        // The second trigger, 1 s before the delay ends, does not start Tamoco again, and nothing
        // has been called yet.
        EventBus.TriggerEvent(AgeCheck);
        EngineHost.Step(tamoco.delay - 1, 5);
        EventBus.TriggerEvent(AgeCheck);
        Assert.Empty(AndroidJavaObject.Calls);
        Assert.True(tamoco);

        // Once the delay has passed, the starter object is destroyed. On Android three calls
        // follow in order; elsewhere there is one log line saying there is no Java VM.
        EngineHost.Step(2, 5);
        Assert.False(tamoco);
        const string activity = "com.unity3d.player.UnityPlayer.currentActivity", sdk = "co.tamo.proximity.ProximityServiceManager.";
        if (platform == RuntimePlatform.Android)
            Assert.Equal(new[] { activity, sdk + "setApiIdAndSecret(" + activity + ", id, secret)", sdk + "onApplicationCreate(" + activity + ")" }, AndroidJavaObject.Calls);
        else
            Assert.Single(log, "Log: JNI: com.unity3d.player.UnityPlayer: there is no Java VM off an Android device");
    }

    [Fact]
    public void TamocoWithOneKeyOnlyNeverStarts()
    {
        FreshTamoco();
        Setting("tamocoapiid", "id");
        Load(0);
        var tamoco = Object.FindObjectOfType<StartTamoco>();
        EventBus.TriggerEvent(AgeCheck);
        // With only the id set, even waiting past the delay makes no call and the starter stays
        // alive.
        EngineHost.Step(tamoco.delay + 1, 5);
        Assert.Empty(AndroidJavaObject.Calls);
        Assert.True(tamoco);
    }
}
