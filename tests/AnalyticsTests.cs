/*
 * Checks the key=value fields the game reports as "analytics: " log lines. The constructor
 * collects every such line in log order, and Reported parses the latest line for one event name
 * into a dictionary. Each test seeds PlayerPrefs, loads a scene by build index, drives the game
 * through its public calls and host steps, then compares the fields as strings. Floats are
 * compared through F, so both sides are formatted with two decimals.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class AnalyticsTests : GameTest
{
    readonly List<string> lines = new List<string>();

    public AnalyticsTests()
    {
        Application.logMessageReceived += (text, stack, type) =>
        {
            if (text.StartsWith("analytics: "))
                lines.Add(text);
        };
    }

    /// <summary>The last reported event of that name, as its key=value pairs.</summary>
    Dictionary<string, string> Reported(string name)
    {
        // The trailing space keeps "reward" from matching a longer event name; Last throws when
        // nothing matches, which fails the test.
        var line = lines.Last(l => l.StartsWith("analytics: " + name + " "));
        // Example: "analytics: reward menu=GameWindow type=1" drops "analytics:" and "reward",
        // giving menu→GameWindow and type→1; a repeated key makes ToDictionary throw.
        return line.Split(' ').Skip(2).Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1]);
    }

    /// <summary>
    /// Uses the current culture's decimal separator: 0.3f gives "0.30" and -1 gives "-1.00".
    /// </summary>
    static string F(float value) => value.ToString("0.00");

    [Fact]
    public void GameEventCarriesRunParams()
    {
        PlayerPrefs.SetInt("idModel", 2);
        PlayerPrefs.SetInt("tutor", 1);
        Load(2);
        var pc = playerController.Instance;
        pc.Egg = 100; // lays an egg that hatches after 5 s beside the player
        EngineHost.Step(5.5f);
        CrossPlatformInputManager.SetAxis("Vertical", 1);
        EngineHost.Step(2);
        CrossPlatformInputManager.SetAxis("Vertical", 0); // the virtual axes outlive the engine's reset
        pc.Health -= 20;
        GameController.Instance.TapReward(0);

        var e = Reported("reward");
        Assert.Equal("GameWindow", e["menu"]);
        Assert.Equal("1", e["type"]);
        // The saved idModel is 2, yet the expected character is "3", one more than the model
        // index.
        Assert.Equal("3", e["character"]);
        Assert.Equal(Mathf.RoundToInt(GameController.Instance.levelStats.distance).ToString(), e["metres"]);
        Assert.Equal(Mathf.RoundToInt(pc.totalTime).ToString(), e["time"]);
        Assert.Equal(pc.chicks.ToString(), e["swarm_size"]);
        // A ratio, not hit points: for example 80 of 100 would be reported as "0.80".
        Assert.Equal(F(pc.Health / pc.healthMax), e["health_current"]);
        // Nothing saved: the upgrade params are at their defaults.
        foreach (var key in new[] { "attack", "descendance_attack", "speed", "descendance_speed", "eggs_growing_speed" })
            Assert.Equal(F(0), e[key]);
    }

    [Fact]
    public void MenuEventCarriesPlaceholdersAndSelectedSkin()
    {
        Load(1);
        var shop = Object.FindObjectOfType<shopManager>();
        shop._EnterInShop();
        shop._ChangeSelected(1);
        shop._BuyNewModel();

        var e = Reported("no_money");
        Assert.Equal("ShopWindow", e["menu"]);
        Assert.Equal("2", e["character"]);
        // In a menu the run fields carry -1, as strings for the ints and "-1.00" for health.
        foreach (var key in new[] { "metres", "destroyed_objects", "time", "gained", "swarm_size" })
            Assert.Equal("-1", e[key]);
        Assert.Equal(F(-1), e["health_current"]);
    }

    [Fact]
    public void UpgradeParamsFollowSavedItemValues()
    {
        // Items 0 to 4 all start at level 2; the expected values below are each level divided by
        // ten, so 2 gives 0.20 and item 0, bought up to level 3, gives 0.30.
        for (int i = 0; i < 5; i++)
            PlayerPrefs.SetInt("ItemLevel" + i, 2);
        PlayerPrefs.SetInt("money", 100);
        Load(0);
        Object.FindObjectOfType<shopManager>().BuyItem(0);

        var e = Reported("buy_upgrade");
        // The reported upgrade number is the item index plus one.
        Assert.Equal("1", e["upgrade"]);
        Assert.Equal(F(0.3f), e["level"]);
        Assert.Equal(F(0.3f), e["attack"]);
        foreach (var key in new[] { "descendance_attack", "speed", "descendance_speed", "eggs_growing_speed" })
            Assert.Equal(F(0.2f), e[key]);
        // The upgrade's ad reports its impression through AnalyticsManager.
        Assert.Contains(lines, l => l.StartsWith("analytics: impression "));
    }

    [Fact]
    public void DemoReportsThenLoadsItsScene()
    {
        Load(2);
        Object.FindObjectOfType<AnalyticsDemo_Game>().MainMenu();
        // LoadScene is only carried out at the end of a frame, so one frame must pass before the
        // active scene changes.
        EngineHost.Frame(1f / 30f);

        var e = Reported("tap_main_menu");
        Assert.Equal("GameWindow", e["menu"]);
        // In the game scene metres is a real value, not the menu's -1 placeholder.
        Assert.NotEqual("-1", e["metres"]);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    aiChaser Spawn(int kind, float x)
    {
        var prefab = GameController.Instance.chasers[kind];
        // Places the chaser 2 units along z from the player and x units sideways.
        return Object.Instantiate(prefab, playerController.Instance.transform.position + new Vector3(x, 0, 2), Quaternion.identity).GetComponent<aiChaser>();
    }

    [Fact]
    public void SuperAttackKillsReportTwoForFighterOneOtherwise()
    {
        PlayerPrefs.SetInt("idModel", 3);
        PlayerPrefs.SetInt("tutor", 1);
        Load(2);
        var police = Spawn(1, 1);
        var citizen = Spawn(0, -1);
        EngineHost.Frame(1f / 30f);
        police.Health = citizen.Health = 40;
        citizen.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 0; // stays in reach instead of wandering off
        playerController.Instance.superAttack.Act();
        EngineHost.Step(1.2f);

        // The third token is the first pair on the line, so type must be reported first; sorting
        // makes the check independent of which animal dies first.
        var kills = lines.Where(l => l.StartsWith("analytics: angry_animals_kill ")).Select(l => l.Split(' ')[2]).OrderBy(t => t);
        Assert.Equal(new[] { "type=1", "type=2" }, kills);

        // The button waits the 10 s cool-down after the blow.
        var button = playerController.Instance.superAttack.superAttackButton;
        // After Act the button is still off at 10.8 s and on at 11.2 s, which fits a 10 s
        // cool-down starting from a blow that lands between 0.8 and 1.2 s after Act.
        EngineHost.Step(9.6f);
        Assert.False(button.interactable);
        EngineHost.Step(0.4f);
        Assert.True(button.interactable);
    }

    [Fact]
    public void HuntKillReportsNonFighterAsOne()
    {
        PlayerPrefs.SetInt("idModel", 1);
        PlayerPrefs.SetInt("tutor", 1);
        Load(2);
        // With x = 0 the citizen stands straight ahead of the player, 2 units along z.
        Spawn(0, 0);
        EngineHost.Step(1.1f);
        playerController.Instance.hunt.Act();
        EngineHost.Step(1.2f);

        Assert.Equal("1", Reported("angry_animals_kill")["type"]);
    }
}
