using UnityEngine;
using Xunit;

/// <summary>The run's challenges: their rules, the skip bought in the menu, the reward.</summary>
public class ChallengeTests : GameTest
{
    [Fact]
    public void TimeCountsFromLoadBoughtSkipPassesOnceAndRewardPaysOnce()
    {
        PlayerPrefs.SetInt("tutor", 1);
        PlayerPrefs.SetInt("challenge0", 1);
        Load(1);
        EngineHost.Step(20f, 5);
        PlayerPrefs.SetInt("skipChallenge", 3); // bought in the menu: "Wreck 3 cars"
        Load(2);
        var gc = GameController.Instance;
        var stats = gc.levelStats;
        var pl = playerController.Instance;
        pl.healthMax = 1e4f; // outlives the fighters' blows
        pl.Health = 1e4f;
        Assert.Equal(-1, PlayerPrefs.GetInt("skipChallenge"));
        Challenge survive = gc.selectedChallenges[0], building = gc.selectedChallenges[1], cars = gc.selectedChallenges[2];
        Assert.Equal("Wreck 3 cars", cars.name);
        Assert.True(cars.IsCompleted(stats));
        Assert.False(building.IsCompleted(stats));

        // 40 s since the start, but 20 since the game scene loaded.
        EngineHost.Step(20f);
        Assert.False(survive.IsCompleted(stats));
        EngineHost.Step(10.5f);
        Assert.True(survive.IsCompleted(stats));

        int money = gc.Money;
        gc.CompleteChallenge(2);
        gc.CompleteChallenge(2);
        Assert.Equal(money + 20, gc.Money);

        Load(2);
        Assert.False(GameController.Instance.selectedChallenges[2].IsCompleted(GameController.Instance.levelStats));
    }
}
