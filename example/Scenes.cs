/*
 * Builds the build's three scenes in code and registers their builders with EngineHost by index: 0
 * and 1 share Menu, and 2 is Game. The helpers create GameObjects, chain component additions and
 * fill public fields directly, or private serialized ones by reflection through Set. Game first
 * creates an inactive "Prefabs" holder in the static field prefabs, then the prefab roots under
 * it, and only then the live scene that points at them. The static prefab fields (coinPrefab,
 * dust, ruins, carPrefab, copCarPrefab, attackCar) are state shared with Wreck and Block, so they
 * must be assigned before those helpers run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AnalyticsPack;
using ea580274606336d;
using Game.Balance;
using Game.Balance.ItemsShop;
using Game.Balance.SkillsShop;
using Logic.Inventory.Items;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The build's scenes, made in code with the inspector data a designer would have set: 0 and 1 the
/// menu, 2 the game. Art is blank placeholders.
/// </summary>
public static class Scenes
{
    // Prefabs are roots kept under an inactive "Prefabs" holder: like assets they never wake or
    // collide, and since their own active flag is on, Instantiate gives live clones (the engine
    // copies a prefab root's active flag, not its holder's).
    static Transform prefabs;

    public static void Register()
    {
        // The loading scene and the menu differ only in the loadingScene flag passed to Menu,
        // which adds three manager objects in scene 0 alone.
        EngineHost.RegisterScene(0, "Loading", () => Menu(true));
        EngineHost.RegisterScene(1, "Menu", () => Menu(false));
        EngineHost.RegisterScene(2, "Game", Game);
    }

    // ---- helpers ----

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        // With no parent the object sits at the scene root, where the local position is also the
        // world position.
        var go = new GameObject(name);
        // SetParent with worldPositionStays false keeps the object's local placement under the
        // parent, so the localPosition set next is measured from the parent.
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>A private [SerializeField] field, as the inspector sets it.</summary>
    static void Set(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

    /// <summary>
    /// An extension method, so building reads as one chain, for example Make(name,
    /// parent).Add&lt;Text&gt;().
    /// </summary>
    static T Add<T>(this GameObject go) where T : Component => go.AddComponent<T>();

    /// <summary>
    /// Returns the same object so deactivation fits inside an expression, as in shop.wndChal =
    /// Off(Make(...)).
    /// </summary>
    static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Relies on the static prefabs field. Until Game assigns it, prefabs is null and Make would
    /// put the object at the scene root as a live object, so Prefab, and Model without a parent,
    /// may only run after the holder exists.
    /// </summary>
    static GameObject Prefab(string name) => Make(name, prefabs);

    static GameObject Tagged(GameObject go, string tag)
    {
        go.tag = tag;
        return go;
    }

    /// <summary>
    /// The text defaults to empty. The returned Text is what the components' fields hold.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "")
    {
        var t = Make(name, parent).Add<Text>();
        t.text = text;
        return t;
    }

    static LocalizedText Localized(string name, Transform parent)
    {
        // The Text is added before the LocalizedText, so the object already carries a Text when
        // LocalizedText is attached. Callers set TextKey on the returned component.
        var go = Make(name, parent);
        go.Add<Text>();
        return go.Add<LocalizedText>();
    }

    static Image Img(string name, Transform parent) => Make(name, parent).Add<Image>();

    static Button Btn(string name, Transform parent) => Make(name, parent).Add<Button>();

    /// <summary>
    /// Every material uses the Standard shader and differs only by name; the art is placeholder.
    /// </summary>
    static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name };

    /// <summary>
    /// An empty sprite carrying only a name, used wherever an icon or level image is needed.
    /// </summary>
    static Sprite Icon(string name) => new Sprite { name = name };

    static BoxCollider Box(GameObject go, float sx, float sy, float sz, bool trigger = false, float cz = 0)
    {
        var c = go.Add<BoxCollider>();
        c.size = new Vector3(sx, sy, sz);
        // The centre is raised by half the height so the box rests on the object's origin. A
        // building with sy 30 gets centre y 15 and spans 0 to 30. With cz 4, a car's 3-long
        // trigger spans z 2.5 to 5.5, just ahead of its 4-long body, which spans -2 to 2.
        c.center = new Vector3(0, sy / 2, cz);
        c.isTrigger = trigger;
        return c;
    }

    /// <summary>A model: an Animator and a skinned "Body" below it.</summary>
    static GameObject Model(string name, Transform parent = null)
    {
        // Without a parent the model becomes an inactive prefab root; with one, it is built
        // straight into the scene under that parent.
        var go = parent == null ? Prefab(name) : Make(name, parent);
        go.Add<Animator>();
        Make("Body", go.transform).Add<SkinnedMeshRenderer>();
        return go;
    }

    /// <summary>
    /// Each skin's skinNumber is its index in names and it holds one material of the same name, so
    /// SkinNames gives Classic 0, Hunter 1, Terror 2 and Berserk 3.
    /// </summary>
    static CustomizeMaterialAbility Skins(GameObject model, params string[] names)
    {
        var c = model.Add<CustomizeMaterialAbility>();
        var skins = new CustomizeMaterialAbility.SkinWithRoot[names.Length];
        for (int i = 0; i < names.Length; i++)
            skins[i] = new CustomizeMaterialAbility.SkinWithRoot { name = names[i], skinNumber = i, materials = new[] { Mat(names[i]) } };
        c.skinsWithRoot = skins;
        return c;
    }

    /// <summary>
    /// Gives a displayed model an Animation and a modelController; both the menu model and the
    /// player's model get it.
    /// </summary>
    static void Idle(GameObject model)
    {
        model.Add<Animation>();
        model.Add<modelController>();
    }

    /// <summary>
    /// Four skins. This count matches modelsPrice and boughtModels, both of length 4, and the
    /// skinNumbers 0 to 3 in abilityInfoArray.
    /// </summary>
    static readonly string[] SkinNames = { "Classic", "Hunter", "Terror", "Berserk" };

    // ---- menu (0 and 1) ----

    /// <summary>The menu; the loading scene (0) also makes the objects the game makes once.</summary>
    static void Menu(bool loadingScene)
    {
        Make("Analytics").Add<Analytics>();
        var loc = Make("LocalizationManager").Add<LocalizationManager>();
        var english = new LocalizationManager.Language { name = "English" };
        // Keys sit at even indices and values at the next odd index. The loop steps by 2, so the
        // last step, i = 12, adds COINS → "%MONEY% coins". An odd count would make texts[i + 1]
        // run past the end.
        string[] texts = { "BUY", "Buy", "SELECT", "Select", "MELEE", "Melee", "HEALTH", "Health", "SPEED", "Speed", "DAMAGE", "Damage", "COINS", "%MONEY% coins" };
        for (int i = 0; i < texts.Length; i += 2)
            english.texts.Add(new LocalizationManager.Entry { key = texts[i], value = texts[i + 1] });
        loc.languages.Add(english);

        var balance = Make("Balance").Add<BalanceLoader>();
        balance.items = new[]
        {
            new ItemBalanceSerialized { name = "CLAWS", onStart = true, melee = 1 },
            new ItemBalanceSerialized { name = "SLINGSHOT", cost = 100, distance = 5 },
            new ItemBalanceSerialized { name = "BOW", cost = 250, distance = 10 },
            new ItemBalanceSerialized { name = "CANNON", cost = 600, distance = 20 },
        };
        // Reads the CSV from a Data folder under the application's base directory. If the file is
        // missing, File.ReadAllText throws and the scene build stops there.
        balance.skillsTable = Table("skills.csv");
        balance.charactersTable = Table("characters.csv");

        var canvas = Make("Canvas").transform;
        var loading = Img("LoadingPanel", canvas).gameObject;
        var money = Label("MoneyText", canvas);
        Localized("CoinsText", canvas).TextKey = "COINS";

        // Sets isInMenu true here; the game scene's GameController leaves it unset.
        var gc = Make("GameController").Add<GameController>();
        gc.isInMenu = true;
        gc.loadingPanel = loading;
        // The same MoneyText instance is also handed to the shop's moneyTexts below.
        gc.moneyTexts = new[] { money };

        var main = Make("MainWindow", canvas).transform;
        var skinShop = Make("SkinShop", canvas).transform;
        // The shop's model is built inside the SkinShop window rather than as a prefab, because a
        // parent is given.
        var model = Model("MenuModel", skinShop);
        Idle(model);
        var price = Make("Price", skinShop);
        Label("PriceText", price.transform);
        // The price display starts hidden, and so does the ability button below.
        Off(price);
        var buyText = Localized("BuyButtonText", skinShop);
        buyText.TextKey = "SELECT";
        var abilityButton = Btn("AbilityButton", skinShop);
        var abilityIcon = Img("AbilityButtonIcon", abilityButton.transform);
        Off(abilityButton.gameObject);
        var noMoney = Off(Label("NoMoneyPanel", canvas, "Not enough coins").gameObject);

        var panel = Make("AbilityPanel", canvas).Add<AbilityPanel>();
        // The ability texts and icon are children of the window, which starts inactive.
        panel.window = Off(Make("AbilityWindow", panel.transform));
        panel.AbilityNameText = Label("AbilityName", panel.window.transform);
        panel.AbilityDescText = Label("AbilityDesc", panel.window.transform);
        panel.AbilityIcon = Img("AbilityIcon", panel.window.transform);

        var shop = Make("ShopManager").Add<shopManager>();
        // The skins go on the menu model, so customizeAbility works on that object.
        shop.customizeAbility = Skins(model, SkinNames);
        shop.price = price;
        shop.wndChal = Off(Make("ChallengesWindow", canvas));
        shop.wndShop1 = skinShop.gameObject;
        shop.wndShop2 = main.gameObject;
        // Price per skin index: Classic 0, Hunter 200, Terror 400, Berserk 800. boughtModels
        // starts all false.
        shop.modelsPrice = new[] { 0, 200, 400, 800 };
        shop.boughtModels = new bool[4];
        shop.moneyTexts = new[] { money };
        shop.topScoreText = Label("TopScore", main);
        shop.btnBuyText = buyText;
        // Set finds the field by exact name. If noMoneyPanel were renamed, GetField would return
        // null and SetValue would throw NullReferenceException.
        Set(shop, "noMoneyPanel", noMoney);
        // Five parallel upgrade arrays; index i in each belongs to the same upgrade, and the loop
        // below fills the UI arrays at those same indices.
        shop.itemCost = new float[] { 20, 20, 20, 20, 20 };
        shop.itemLevel = new int[5];
        shop.itemLevelMax = new[] { 10, 10, 10, 10, 10 };
        shop.valueItem = new float[] { 10, 1, 2, 30, 15 };
        shop.btnItem = new Button[5];
        shop.txtItem = new Text[5];
        shop.levelTxtItem = new Text[5];
        shop.txtItemCost = new Text[5];
        shop.objectItemCost = new GameObject[5];
        var upgrades = Make("Upgrades", main).transform;
        for (int i = 0; i < 5; i++)
        {
            shop.btnItem[i] = Btn("UpgradeButton" + i, upgrades);
            shop.txtItem[i] = Label("UpgradeValue" + i, upgrades, shop.valueItem[i].ToString());
            shop.levelTxtItem[i] = Label("UpgradeLevel" + i, upgrades, "lvl 0");
            shop.objectItemCost[i] = Make("UpgradePrice" + i, upgrades);
            shop.txtItemCost[i] = Label("UpgradeCost" + i, shop.objectItemCost[i].transform, "20");
        }
        shop.recordsSnakes = Label("RecordChicks", main);
        shop.recordsDistance = Label("RecordDistance", main);
        shop.recordsTime = Label("RecordTime", main);
        shop.abilityPanel = panel;
        shop.abilityButton = abilityButton;
        shop.abilityIcon = abilityIcon;
        // Each skinNumber matches a skin index from SkinNames, pairing an ability with the skin at
        // that position.
        shop.abilityInfoArray = new[]
        {
            new AbilityInfo { name = "None", skinNumber = 0 },
            new AbilityInfo { name = "Hunt", skinNumber = 1, description = "Pounce on the nearest chaser", icon = Icon("HuntIcon") },
            new AbilityInfo { name = "Terror", skinNumber = 2, description = "Frighten the fighters around you", icon = Icon("TerrorIcon") },
            new AbilityInfo { name = "Super attack", skinNumber = 3, description = "Hit everyone close a second later", icon = Icon("SuperAttackIcon") },
        };

        // Character shop before the item shop, whose first page raises UPDATE_GUI for every text.
        var chars = Make("CharacterShop", main).Add<CharacterShopPanel>();
        chars.buttonPrev = Btn("CharacterShopPrev", chars.transform).gameObject;
        chars.buttonNext = Btn("CharacterShopNext", chars.transform).gameObject;
        chars.characterSlots = new CharacterShopSlot[4];
        for (int i = 0; i < 4; i++)
        {
            // Four character slots, each with localized title and cost texts and a buy button.
            var slot = chars.characterSlots[i] = Make("CharacterSlot" + i, chars.transform).Add<CharacterShopSlot>();
            slot.titleText = Localized("CharacterTitle" + i, slot.transform);
            slot.costText = Localized("CharacterCost" + i, slot.transform);
            slot.buttonBuyItem = Btn("CharacterBuy" + i, slot.transform).gameObject;
        }
        // Three skill panels, each with three level indicator images and the three sprites for the
        // active, available and disabled states.
        chars.skillSlots = new SkillUpgradePanel[3];
        for (int i = 0; i < 3; i++)
        {
            var skill = chars.skillSlots[i] = Make("SkillPanel" + i, chars.transform).Add<SkillUpgradePanel>();
            skill.activeLevel = Icon("LevelActive");
            skill.availableLevel = Icon("LevelAvailable");
            skill.disabledLevel = Icon("LevelDisabled");
            skill.levelIndicators = new[] { Img("Skill" + i + "Level0", skill.transform), Img("Skill" + i + "Level1", skill.transform), Img("Skill" + i + "Level2", skill.transform) };
            skill.descriptionText = Localized("SkillName" + i, skill.transform);
            skill.costObject = Make("SkillPrice" + i, skill.transform);
            skill.costText = Localized("SkillCost" + i, skill.costObject.transform);
            skill.buyButton = Btn("SkillBuy" + i, skill.transform).gameObject;
        }

        var items = Make("ItemShop", main).Add<ItemShopPager>();
        // slotCountTotal equals the four ItemShopSlot objects made below and the four entries in
        // balance.items.
        items.slotCountTotal = 4;
        items.buttonPrev = Btn("ItemShopPrev", items.transform).gameObject;
        items.buttonNext = Btn("ItemShopNext", items.transform).gameObject;
        items.items = new ItemShopSlot[4];
        for (int i = 0; i < 4; i++)
        {
            var slot = items.items[i] = Make("ItemSlot" + i, items.transform).Add<ItemShopSlot>();
            slot.titleText = Localized("ItemTitle" + i, slot.transform);
            slot.costText = Localized("ItemCost" + i, slot.transform);
            slot.descriptionText = Localized("ItemDesc" + i, slot.transform);
            slot.buttonBuyItem = Btn("ItemBuy" + i, slot.transform).gameObject;
        }

        // The position is local to MainWindow, since main is its parent.
        var swipe = Make("LevelSwipe", main, 540, 960).Add<SwipePanelLevel>();
        swipe.speed = 5;
        if (loadingScene)
        {
            // Only the loading scene adds these three manager objects, so they are made once
            // rather than each time the menu is built.
            Make("AnalyticsManager").Add<AnalyticsManager>();
            Make("EasyAmazonAdsManager").Add<EasyAmazonAdsManager>();
            Make("Tamoco").Add<StartTamoco>();
        }
        // Both scenes get a RewardButton whose CheckerForButton carries the reward name "reward1".
        Btn("RewardButton", main).gameObject.Add<CheckerForButton>().reward = "reward1";
    }

    static TextAsset Table(string file) => new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file)));

    // ---- game (2) ----

    static GameObject coinPrefab, dust, ruins, carPrefab, copCarPrefab, attackCar;

    /// <summary>
    /// Builds scene 2: prefabs first, then the UI, the player, the camera, the controllers and the
    /// city.
    /// </summary>
    static void Game()
    {
        // This must be the first step: every later Prefab call parents to this inactive holder.
        prefabs = Off(Make("Prefabs")).transform;
        Make("Analytics").Add<Analytics>();
        Make("AnalyticsDemo").Add<AnalyticsDemo_Game>();

        // Prefabs: effects, sounds, models.
        coinPrefab = Tagged(Prefab("Coin"), "coin");
        // The coin prefab is tagged "coin" and has a trigger box, not a solid one.
        coinPrefab.Add<coin>();
        Box(coinPrefab, 1, 1, 1, true);
        dust = Prefab("Dust");
        dust.Add<ParticleSystem>();
        ruins = Prefab("Ruins");
        Make("Body", ruins.transform).Add<MeshRenderer>();
        var blood = Prefab("Blood");
        blood.Add<ParticleSystem>();
        GameObject Scream(string name)
        {
            var go = Prefab(name);
            var scream = go.Add<Scream>();
            // Each scream prefab holds two inactive children, each carrying its own AudioSource.
            scream.sounds = new[] { Off(Make("Sound0", go.transform)), Off(Make("Sound1", go.transform)) };
            foreach (var sound in scream.sounds)
                sound.Add<AudioSource>();
            return go;
        }
        GameObject male = Scream("ScreamMale"), female = Scream("ScreamFemale"), dog = Scream("ScreamDog");
        // copModel is shared by the CopCar and PoliceCar prefabs.
        GameObject carModel = Model("CarModel"), copModel = Model("cop_seperate_mesh");

        aiChaser Chaser(string name, string kind, bool fight, float speed, params GameObject[] models)
        {
            var go = Tagged(Prefab(name), "enemy");
            // Chasers move by NavMeshAgent and detect contact through a trigger box.
            go.Add<NavMeshAgent>().speed = speed;
            Box(go, 1.5f, 2, 1.5f, true);
            var c = go.Add<aiChaser>();
            c.nameBot = kind;
            c.wantFight = fight;
            // Fighting chasers get their models as modelsAgressive; the others get them as models.
            if (fight)
                c.modelsAgressive = models;
            else
                c.models = models;
            // The health canvas floats 2.5 units above the chaser's origin.
            c.HealthCanvas = Make("HealthCanvas", go.transform, 0, 2.5f);
            c.healthBar = Img("HealthBar", c.HealthCanvas.transform);
            c.deathParticles = dust;
            c.deathParticles2 = blood;
            c.screamMale = male;
            c.screamFemale = female;
            c.screamDog = dog;
            return c;
        }
        // Speeds rise from citizen 4 to police 7 to dog 9. Only the citizen does not fight, and it
        // has two models.
        var citizen = Chaser("Citizen", "Man", false, 4, Model("ManModel"), Model("WomanModel"));
        var police = Chaser("Policeman", "Man", true, 7, Model("PoliceModel"));
        var hound = Chaser("Dog", "Dog", true, 9, Model("DogModel"));

        var rocket = Prefab("Rocket");
        rocket.Add<Rigidbody>();
        var bullet = Prefab("HeliBullet");
        bullet.Add<heliBullet>();
        var heliPrefab = Prefab("Helicopter");
        var heliAi = heliPrefab.Add<AiHelicopter>();
        heliAi.attackReload = 3;
        // The helicopter's rocket field gets the HeliBullet prefab; the Rocket prefab with its
        // Rigidbody goes to the attack car.
        heliAi.rocket = bullet;
        Make("Body", heliPrefab.transform).Add<MeshRenderer>();
        // The rotor sits 2 units up, with rotTo set to Vector3.up.
        Make("Rotor", heliPrefab.transform, 0, 2).Add<heli>().rotTo = Vector3.up;

        GameObject Car(string name, GameObject model)
        {
            var go = Tagged(Prefab(name), "car");
            // A solid 2×1.5×4 body plus a 2×1×3 trigger placed ahead of it on z.
            Box(go, 2, 1.5f, 4);
            Box(go, 2, 1, 3, true, 4);
            var ai = go.Add<aiPasiveCar>();
            ai.models = new[] { model };
            // Wreck reads the static dust and ruins fields, which are already assigned at this
            // point.
            Wreck(go, ObjectType.Car, 2);
            return go;
        }
        // These statics must be set before any Block call, since Block copies them into carPasive.
        carPrefab = Car("Car", carModel);
        copCarPrefab = Car("CopCar", copModel);
        // The attack car has only a solid box (no trigger) and a visible Body, and it fires the
        // Rocket prefab from up to 15 units.
        attackCar = Tagged(Prefab("AttackCar"), "car");
        Box(attackCar, 2, 1.5f, 4);
        var shooter = attackCar.Add<aiCar>();
        shooter.distanceMax = 15;
        shooter.attackReload = 3;
        shooter.rocket = rocket;
        Wreck(attackCar, ObjectType.Car, 2);
        Make("Body", attackCar.transform).Add<MeshRenderer>();

        // The patrol car has a trigger box only, a NavMeshAgent at speed 12 and the shared cop
        // model.
        var policeCar = Tagged(Prefab("PoliceCar"), "car");
        policeCar.Add<NavMeshAgent>().speed = 12;
        Box(policeCar, 2, 1.5f, 4, true);
        policeCar.Add<CarMove>().models = new[] { copModel };

        var chick = Prefab("Chick");
        chick.Add<NavMeshAgent>().speed = 25;
        Box(chick, 2, 1, 2, true);
        var chickAi = chick.Add<Chick>();
        var chickModel = Model("ChickModel", chick.transform);
        chickAi.model = chickModel.transform;
        // Zero-filled arrays: two stage times and three attack damages.
        chickAi.stageTime = new float[2];
        chickAi.attackDamage = new float[3];
        // The skin colours the body; the pattern is a layer of its own, so the skin doesn't cover it.
        Skins(chickModel, "Yellow", "Brown", "White").RootForFind = chickModel.GetComponentInChildren<SkinnedMeshRenderer>(true).transform;
        // The Pattern child is created after this lookup. GetComponentInChildren checks the model
        // itself, then its children in order, so RootForFind resolves to Body and not Pattern.
        var snake = chickModel.Add<SnakesChangeSkin>();
        snake.smr = Make("Pattern", chickModel.transform).Add<SkinnedMeshRenderer>();
        snake.materials = new[] { Mat("Spots"), Mat("Stripes") };

        // The egg holds the chick prefab and shows a progress bar on a canvas 2 units above it.
        var egg = Prefab("Egg");
        Box(egg, 2, 2, 2, true);
        var eggAi = egg.Add<Egg>();
        eggAi.chickPrefab = chick;
        eggAi.progressBar = Img("EggBar", Make("EggCanvas", egg.transform, 0, 2).transform);

        // Two block layouts, each growing the other around the player.
        var blockA = Block("BlockA", prefabs, Vector3.zero, false);
        // Blocks stores each generator's parent, the block root, and not the Generator child. Both
        // layout roots sit under the inactive holder.
        var blockB = Block("BlockB", prefabs, Vector3.zero, true);
        blockA.Blocks = new[] { blockB.transform.parent.gameObject };
        blockB.Blocks = new[] { blockA.transform.parent.gameObject };

        // The scene.
        var canvas = Make("Canvas").transform;
        // The in-game HUD; every text and image here is handed to a controller below.
        var wndGame = Make("GamePanel", canvas).transform;
        var distance = Label("DistanceText", wndGame, "0 m");
        var time = Label("TimeText", wndGame);
        var money = Label("MoneyText", wndGame);
        var score = Label("ScoreText", wndGame, "0");
        var hpBar = Img("HealthBar", wndGame);
        var heart = Img("HeartBeat", wndGame).gameObject.Add<heartBeat>();
        heart.endColor = new Color(1, 0, 0, 1);
        heart.hpBar = hpBar;
        var joystick = Img("Joystick", wndGame);
        // 1420 + 500 = 1920, so the control area reaches the bottom of a 1920-high screen when
        // measured from the top.
        joystick.gameObject.Add<Control>().ControlRect = new Rect(0, 1420, 540, 500); // lower left, top-left origin
        Make("AxisScrollbar", wndGame).Add<InputAxisScrollbar>().axis = "Horizontal";
        // The out parameter writes the cooldown image straight into the ability's buttonCD field
        // at the call site.
        Button Ability(string name, out Image cooldown)
        {
            var b = Btn(name, wndGame);
            cooldown = Img(name + "Cooldown", b.transform);
            return b;
        }
        var damage = Img("DamageFlash", canvas);
        // The flash starts fully transparent; UIController gets a damage colour of the same red at
        // alpha 0.5.
        damage.color = new Color(1, 0, 0, 0);
        // The lose panel starts inactive, and so do the tutorial and loading screens.
        var wndLose = Off(Make("LosePanel", canvas)).transform;
        var flock = Label("LoseFlockSize", wndLose);
        var loseDistance = Label("LoseDistance", wndLose);
        var loseTime = Label("LoseTime", wndLose);
        var gained = Label("LoseGained", wndLose);
        Btn("ResumeButton", wndLose);
        var reward = Btn("RewardButton", wndLose).gameObject;
        reward.Add<CheckerForButton>().reward = "resurrect";
        var replay = Btn("ReplayButton", wndLose);
        Btn("MenuButton", wndLose);
        var tutor = Off(Img("TutorScreen", canvas).gameObject);
        var loading = Off(Img("LoadingPanel", canvas).gameObject);

        // The player is a root object tagged "Player", with a CharacterController whose centre is
        // raised one unit.
        var player = Tagged(Make("player"), "Player");
        player.Add<CharacterController>().center = Vector3.up;
        var pc = player.Add<playerController>();
        pc.hpBar = hpBar;
        pc.eggPrefab = egg;
        // Hunt sits on the player itself, alongside the playerController that references all three
        // abilities.
        var hunt = pc.hunt = player.Add<huntAbility>();
        hunt.button = Ability("HuntButton", out hunt.buttonCD);
        hunt.trail = player.Add<TrailRenderer>();
        hunt.particle = Make("HuntParticles", player.transform).Add<ParticleSystem>();
        // The player's visible model gets the same four skins as the menu model, plus the idle
        // components.
        var look = Model("PlayerModel", player.transform);
        Skins(look, SkinNames);
        Idle(look);
        // Terror and super attack sit on children, so a tap reaches one ability's Act alone.
        var terror = pc.terror = Make("TerrorZone", player.transform).Add<terrorAbility>();
        // The terror ability sits on an empty child, with no collider of its own.
        terror.terrorButton = Ability("TerrorButton", out terror.buttonCD);
        var zone = Make("SuperAttackZone", player.transform);
        // The super attack's trigger is a 6×6 box around the player.
        Box(zone, 6, 2, 6, true);
        var super = pc.superAttack = zone.Add<superAttackAbility>();
        super.superAttackButton = Ability("SuperAttackButton", out super.buttonCD);
        super.trail = zone.Add<TrailRenderer>();
        super.particle = Make("SuperAttackParticles", zone.transform).Add<ParticleSystem>();

        // From (0, 40, -40), a 45° downward pitch points along (0, -1, 1), so the view centre
        // reaches the origin after 40 units on each axis.
        var cam = Tagged(Make("MainCamera", null, 0, 40, -40), "MainCamera");
        cam.transform.rotation = Quaternion.Euler(45, 0, 0);
        cam.Add<Camera>().orthographicSize = 12;
        var follow = cam.Add<FollowIzometr>();
        follow.target = player.transform;
        follow.lerp = true;

        var gc = Make("GameController").Add<GameController>();
        // maxCars is the only LevelStats value set here.
        gc.levelStats = new LevelStats { maxCars = 4 };
        gc.challenges = new[]
        {
            new Challenge { name = "Run 50 m", difficulty = 0, neededDistance = 50 },
            new Challenge { name = "Survive 30 s", difficulty = 0, neededTime = 30 },
            new Challenge { name = "Destroy a building", difficulty = 1, neededBuildings = 1 },
            new Challenge { name = "Wreck 3 cars", difficulty = 1, neededCars = 3 },
            new Challenge { name = "Defeat 5 chasers", difficulty = 2, neededChasers = 5, completeReward = 50 },
        };
        // Each challenge's index equals its position in the array.
        for (int i = 0; i < gc.challenges.Length; i++)
            gc.challenges[i].index = i;
        gc.moneyTexts = new[] { money };
        gc.scoreText = score;
        gc.txtLoseInfoFlockSize = flock;
        gc.txtLoseInfoDistance = loseDistance;
        gc.txtLoseInfoTime = loseTime;
        gc.txtLoseGained = gained;
        gc.reward = reward;
        gc.wndLose = wndLose.gameObject;
        gc.wndGame = wndGame.gameObject;
        gc.pl = pc;
        // The chaser entries are the prefab GameObjects from Chaser, not scene instances.
        gc.chasers = new[] { citizen.gameObject, police.gameObject, hound.gameObject };
        gc.soundSouce = gc.gameObject.Add<AudioSource>();
        gc.soundClip = new[] { new AudioClip { name = "Coin" }, new AudioClip { name = "Crash" }, new AudioClip { name = "Rocket" } };
        gc.tutorScreen = tutor;
        gc.explodedMaterial = Mat("Exploded");
        gc.coinPrefab = coinPrefab;
        gc.loadingPanel = loading;

        var ui = Make("UIController").Add<UIController>();
        // Each GameState maps to the panels shown in that state.
        ui.gamePanels = new[]
        {
            new GamePanel { name = "Game", state = GameState.Game, panels = new[] { wndGame.gameObject } },
            new GamePanel { name = "Lose", state = GameState.Lose, panels = new[] { wndLose.gameObject } },
        };
        // These private fields are set by name through reflection, so a renamed field makes Set
        // throw.
        Set(ui, "timeText", time);
        Set(ui, "distanceText", distance);
        Set(ui, "damageColor", new Color(1, 0, 0, 0.5f));
        Set(ui, "damageImage", damage);
        Set(ui, "controlButtonsImages", new[] { joystick });
        Set(ui, "replayButton", replay);

        var bots = Make("BotController").Add<BotController>();
        // The rates add up to 1: 0.5 + 0.25 + 0.25. Each type starts with an empty active list of
        // its own.
        bots.botsByType = new[]
        {
            new Bots { type = BotType.CITIZEN, rate = 0.5f, botPrefabs = new[] { citizen }, botsActiveList = new List<aiChaser>() },
            new Bots { type = BotType.POLICEMAN, rate = 0.25f, botPrefabs = new[] { police }, botsActiveList = new List<aiChaser>() },
            new Bots { type = BotType.DOG, rate = 0.25f, botPrefabs = new[] { hound }, botsActiveList = new List<aiChaser>() },
        };

        var enemies = Make("Enemies");
        // The spawner is a child of the player, so its two spawn points, 150 units to each side
        // and 30 up, move with the player.
        var heliSpawner = Make("HeliSpawner", player.transform).Add<spawnBots>();
        heliSpawner.enemyBox = enemies.transform;
        heliSpawner.helicopter = new[] { heliPrefab };
        heliSpawner.heliSpawnPos = new[] { Make("HeliSpawn0", heliSpawner.transform, 150, 30).transform, Make("HeliSpawn1", heliSpawner.transform, -150, 30).transform };
        heliSpawner.heliSpawnTimer = 5;

        // Police patrol: a car from the spawner drives the rectangle of waypoints.
        var patrol = Make("PatrolSpawner", null, 60).Add<SpawnCar>();
        // The spawner stands at (60, 0, 0), the same place as WP0.
        patrol.car = policeCar;
        // Each row is an (x, z) pair. WP0 to WP3 trace the rectangle x = ±60, z = 0 to 60, all
        // tagged "WP".
        float[,] corners = { { 60, 0 }, { 60, 60 }, { -60, 60 }, { -60, 0 } };
        for (int i = 0; i < 4; i++)
            Tagged(Make("WP" + i, null, corners[i, 0], 0, corners[i, 1]), "WP");

        // The only live block, at the scene root. It references both inactive layout roots.
        var city = Block("Block", null, Vector3.zero, false);
        city.Blocks = new[] { blockA.transform.parent.gameObject, blockB.transform.parent.gameObject };
    }

    /// <summary>A destructible: buildings sink, cars and props fall; each leaves chasers or coins.</summary>
    static build Wreck(GameObject go, ObjectType type, int chasers)
    {
        // Cars get 1 health and everything else 2. Every destructible drops 2 coins and uses the
        // shared dust and ruins prefabs.
        var b = go.Add<build>();
        b.type = type;
        b.health = type == ObjectType.Car ? 1 : 2;
        b.chasersToSpawn = chasers;
        b.coinsToSpawn = 2;
        b.crashPart = dust;
        b.buildCrashed = ruins;
        return b;
    }

    /// <summary>A city block 130 units wide: buildings, props, traffic, bot spawners and spawn points.</summary>
    static GenerationBlock Block(string name, Transform parent, Vector3 at, bool parkLayout)
    {
        // The generator's trigger covers the whole 130×130 block, 10 units high.
        var root = Make(name, parent, at.x, at.y, at.z).transform;
        var gen = Make("Generator", root).Add<GenerationBlock>();
        Box(gen.gameObject, 130, 10, 130, true);
        gen.gameObject.layer = 2; // Ignore Raycast: cars' rays pass the block's border
        // carPrefab appears twice next to copCarPrefab once.
        gen.carPasive = new[] { carPrefab, carPrefab, copCarPrefab };
        gen.carBot = new[] { attackCar };
        gen.carSpawnPos = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // The four corners are i = 0 (-20, -20), 1 (20, -20), 2 (-20, 20) and 3 (20, 20).
            // Houses go out ×2.2 to ±44. Spawn points go ×1.5 with z negated, so i = 0 gives (-30,
            // 0, 30).
            float x = i % 2 == 0 ? -20 : 20, z = i < 2 ? -20 : 20;
            gen.carSpawnPos[i] = Make("CarSpawn" + i, root, x, 0, z).transform;
            // Only the park layout swaps corner 3's building for a kiosk; both keep the same box
            // and wreck settings.
            var house = Tagged(Make((parkLayout && i == 3 ? "Kiosk" : "Building") + i, root, x * 2.2f, 0, z * 2.2f), "building");
            Box(house, 16, 30, 16);
            Make("Body", house.transform).Add<MeshRenderer>();
            var b = Wreck(house, ObjectType.Building, 4);
            b.haveCoin = true;
            // The coin position is 32 units up, just above the building's 30-high box.
            b.coinPos = Make("CoinPos", house.transform, 0, 32).transform;
            b.coinObj = coinPrefab;
            Tagged(Make("SpawnPoint" + i, root, x * 1.5f, 0, -z * 1.5f), "SpawnPoint");
        }
        var bench = Make("Bench", root, 8, 0, -30);
        Box(bench, 3, 1, 1);
        // The bench is an Object and the hydrant a SolidObject; each releases one chaser.
        Wreck(bench, ObjectType.Object, 1);
        var hydrant = Make("Hydrant", root, -8, 0, 30);
        Box(hydrant, 1, 1, 1);
        Wreck(hydrant, ObjectType.SolidObject, 1);
        // Bot spawners on a 130/3 grid, so wherever the player stands some are 30-50 units away.
        for (int i = 0; i < 9; i++)
            Make("BotSpawner" + i, root, (i % 3 - 1) * 130 / 3f, 0, (i / 3 - 1) * 130 / 3f).Add<SpawnBot>();
        // A loose coin placed directly in the block, with a coin component only: no tag and no
        // box, unlike coinPrefab.
        Make("Coin", root, 10, 1, 10).Add<coin>();
        return gen;
    }
}
