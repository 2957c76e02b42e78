/*
 * Plays the game scene through its main paths: the tutorial and challenge choice, joystick
 * movement, damage and losing, resurrection for coins, eggs and chicks, and the skin's ability.
 * Play loads the scene with the tutorial marked as seen, so time runs. Chaser places a citizen or
 * a policeman relative to the player and runs one frame so that it starts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

/// <summary>The player's run in the game scene: moving, health and losing, eggs and chicks, abilities.</summary>
public class PlayerTests : GameTest
{
    public PlayerTests()
    {
        CrossPlatformInputManager.SetAxis("Horizontal", 0);
        CrossPlatformInputManager.SetAxis("Vertical", 0);
    }

    static GameController Gc => GameController.Instance;
    static playerController Pl => playerController.Instance;

    /// <summary>The game scene after the tutorial has been seen once.</summary>
    static void Play()
    {
        PlayerPrefs.SetInt("tutor", 1);
        Load(2);
    }

    /// <summary>A chaser from the scene's chaser prefabs (0 citizen, 1 policeman), started.</summary>
    static aiChaser Chaser(int kind, Vector3 offset)
    {
        var c = Object.Instantiate(Gc.chasers[kind], Pl.transform.position + offset, Quaternion.identity).GetComponent<aiChaser>();
        EngineHost.Frame(1f / 30f);
        return c;
    }

    [Fact]
    public void FirstRunShowsTutorialOnceAndPicksEasiestUncompletedChallenges()
    {
        // A first load with nothing saved stops time and shows the tutorial. The second load shows
        // no tutorial, so the first load marked it as seen.
        Load(2);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Gc.tutorScreen.activeSelf);
        Assert.Equal(new[] { "Run 50 m", "Survive 30 s", "Destroy a building" }, Gc.selectedChallenges.Select(c => c.name));

        // Marking "Survive 30 s" as done drops it from the pick and brings in "Wreck 3 cars" as
        // the third challenge.
        PlayerPrefs.SetInt("challenge1", 1);
        Load(2);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Gc.tutorScreen.activeSelf);
        Assert.Equal(new[] { "Run 50 m", "Destroy a building", "Wreck 3 cars" }, Gc.selectedChallenges.Select(c => c.name));
    }

    [Fact]
    public void JoystickMovesAtUpgradedSpeedAndHudShowsDistance()
    {
        PlayerPrefs.SetFloat("ItemValue2", 3);
        Play();
        var stats = Gc.levelStats;
        Vector3 start = Pl.transform.position;
        // The axes are reset in finally so that a failing step cannot leave the joystick pushed
        // for later code.
        try
        {
            CrossPlatformInputManager.SetAxis("Horizontal", 1);
            CrossPlatformInputManager.SetAxis("Vertical", 1);
            EngineHost.Step(2f);
        }
        finally
        {
            CrossPlatformInputManager.SetAxis("Horizontal", 0);
            CrossPlatformInputManager.SetAxis("Vertical", 0);
        }
        EngineHost.Frame(1f / 30f);

        Vector3 path = Pl.transform.position - start;
        // 3 m/s for 2 s, diagonal input normalised, at 10 units a metre.
        Assert.Equal(6f, stats.distance, 1);
        // The stat distance is the world path scaled by worldScale; equal x and z show that the
        // diagonal was evenly split.
        Assert.Equal(path.magnitude * stats.worldScale, stats.distance, 3);
        Assert.Equal(path.x, path.z, 3);
        // The HUD shows the distance cut to whole metres.
        Assert.Equal((int)stats.distance + " m", GameObject.Find("DistanceText").GetComponent<Text>().text);
    }

    [Fact]
    public void ChaserWearsHealthDownAndDeathShowsLosePanelWithEarnings()
    {
        // With challenges 0 to 3 done, only "Defeat 5 chasers" is left, and the five citizens
        // killed below complete it.
        for (int i = 0; i < 4; i++)
            PlayerPrefs.SetInt("challenge" + i, 1);
        // With ItemValue4 at 1000 the flock stays empty, as the flock size of 0 on the lose panel
        // shows.
        PlayerPrefs.SetFloat("ItemValue4", 1000);
        Play();
        Assert.Equal("Defeat 5 chasers", Gc.selectedChallenges.Single().name);
        var losses = 0;
        Application.logMessageReceived += (line, trace, type) => losses += line.StartsWith("analytics: lose_level") ? 1 : 0;

        // One second of forward input gives the distance of 2 that the lose panel shows.
        CrossPlatformInputManager.SetAxis("Vertical", 1);
        EngineHost.Step(1f);
        CrossPlatformInputManager.SetAxis("Vertical", 0);
        for (int i = 0; i < 5; i++)
            Chaser(0, new Vector3(20, 0, 0)).Health = 0;

        var damage = GameObject.Find("DamageFlash").GetComponent<Image>();
        var hpBar = Pl.hpBar;
        // A policeman 0.5 away takes 5 health in half a second, so the bar reads 0.95 and the
        // damage flash is visible.
        Chaser(1, new Vector3(0, 0, 0.5f));
        EngineHost.Step(0.5f);
        Assert.Equal(95f, Pl.Health);
        Assert.Equal(0.95f, hpBar.fillAmount, 3);
        Assert.True(damage.color.a > 0f);

        // Runs up to 900 frames, which is 30 s at 30 fps, stopping as soon as health reaches 0.
        for (int i = 0; i < 30 * 30 && Pl.Health > 0; i++)
            EngineHost.Frame(1f / 30f);
        Assert.Equal(0f, Pl.Health);
        float time = Pl.totalTime;
        Assert.Equal(Time.time, time, 1);
        // The lose window waits about a second after death. Once it opens, time stops, totalTime
        // stays frozen and exactly one lose event is logged.
        Assert.False(Gc.wndLose.activeSelf);
        EngineHost.Step(1.1f);

        Assert.True(Gc.wndLose.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(time, Pl.totalTime);
        Assert.Equal(1, losses);
        Assert.Equal("0", Gc.txtLoseInfoFlockSize.text);
        Assert.Equal("2", Gc.txtLoseInfoDistance.text);
        Assert.Equal(Mathf.RoundToInt(time).ToString(), Gc.txtLoseInfoTime.text);
        // Coins gained are the rounded sum of the 1 distance-derived unit and the survival time,
        // matching the panel's text.
        Assert.Equal(Mathf.RoundToInt(1 + time).ToString(), Gc.txtLoseGained.text);
        Assert.Equal(1, PlayerPrefs.GetInt("challenge4"));
        Assert.Equal(1, PlayerPrefs.GetInt("levelCompleted"));
    }

    [Fact]
    public void ResumeResurrectsFor99CoinsAndDoesNothingWhenShort()
    {
        Play();
        Pl.Health -= 1000;
        EngineHost.Step(1.1f);
        var resume = Gc.wndLose.GetComponentsInChildren<Button>(true).First(b => b.name == "ResumeButton").gameObject;

        // At 98 coins resume changes nothing. At 99 it restores full health, spends all 99, hides
        // the resume button and returns to the game window.
        Gc.Money = 98;
        Gc._Resume(resume);
        Assert.Equal(0f, Pl.Health);
        Assert.Equal(98, Gc.Money);
        Assert.True(Gc.wndLose.activeSelf);

        Gc.Money = 99;
        Gc._Resume(resume);
        Assert.Equal(Pl.healthMax, Pl.Health);
        Assert.Equal(0, Gc.Money);
        Assert.False(resume.activeSelf);
        Assert.True(Gc.wndGame.activeSelf);
    }

    [Fact]
    public void KillNearPlayerFeedsGaugeWhichLaysEggThatHatchesIntoFollowingChick()
    {
        PlayerPrefs.SetFloat("ItemValue4", 6);
        Play();
        // At 50 health, killing a citizen 3 away gives back 25 health (to 75) and adds 25 to the
        // egg gauge.
        Pl.Health = 50;
        var near = Chaser(0, new Vector3(3, 0, 0));
        float egg = Pl.Egg;
        near.Health = 0;
        Assert.Equal(75f, Pl.Health);
        Assert.Equal(egg + 25f, Pl.Egg, 3);

        // The rest (about 75 at 100 per 6 s) takes about 4.5 s.
        EngineHost.Step(4.3f);
        Assert.Empty(Object.FindObjectsOfType<Egg>());
        EngineHost.Step(0.4f);
        var laid = Object.FindObjectsOfType<Egg>().Single();
        // The egg is laid where the player stands, and the gauge drops back below 25.
        Assert.Equal(Pl.transform.position, laid.transform.position);
        Assert.True(Pl.Egg < 25f);

        // Standing on it hatches it in 5 s.
        EngineHost.Step(5.1f);
        // The egg object is destroyed on hatching, and both the current and the created chick
        // counts become 1.
        Assert.False(laid);
        var chick = Object.FindObjectOfType<Chick>();
        Assert.Equal(1, Pl.chicks);
        Assert.Equal(1, Pl.chicksCreated);

        // After the player is moved 15 away, the chick catches up to within 2 in 3 s.
        Pl.GetComponent<CharacterController>().Move(new Vector3(15, 0, 0));
        EngineHost.Step(3f);
        Assert.True((chick.transform.position - Pl.transform.position).magnitude < 2f);
    }

    [Fact]
    public void SelectedSkinsAbilityAloneIsOnAndHuntPounceKillsAndCounts()
    {
        // Skin 1 enables only the hunt ability and its button; the terror and super attack buttons
        // stay hidden.
        PlayerPrefs.SetInt("idModel", 1);
        Play();
        Assert.True(Pl.hunt.enabled);
        Assert.True(Pl.hunt.button.gameObject.activeSelf);
        Assert.False(Pl.terror.active);
        Assert.False(Pl.terror.terrorButton.gameObject.activeSelf);
        Assert.False(Pl.superAttack.active);
        Assert.False(Pl.superAttack.superAttackButton.gameObject.activeSelf);

        var target = Chaser(0, new Vector3(0, 0, 6));
        // The hunt button becomes usable within 1.1 s. One second after the pounce the target is
        // dead, counted once, and the button is off again.
        EngineHost.Step(1.1f);
        Assert.True(Pl.hunt.button.interactable);
        Pl.hunt.button.onClick.Invoke();
        EngineHost.Step(1f);

        Assert.True(target.isDie);
        Assert.Equal(1, Pl.destroyed);
        Assert.Equal(1, Gc.levelStats.chasers);
        Assert.False(Pl.hunt.button.interactable);
    }
}
