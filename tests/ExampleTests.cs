using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The start's input lines driving the example's own scenes.</summary>
public class ExampleTests : GameTest
{
    static string Shown(string name) => GameObject.Find(name).GetComponent<Text>().text;

    [Fact]
    public void SessionRunsFromMenuToLosePanelShowingTheRunsNumbers()
    {
        Load(0);
        // An egg gauge that never fills keeps the flock at 0 whatever the chasers do.
        PlayerPrefs.SetFloat("ItemValue4", 10000);
        foreach (string line in new[] { "send GameController _LoadScene 2", "wait 2.1", "send GameController Game",
            "axis Vertical 1", "wait 1", "axis Vertical 0" })
            Commands.Run(line);
        for (int i = 0; i < 40 && !GameObject.Find("LosePanel"); i++)
            Commands.Run("wait 5");

        var pl = playerController.Instance;
        Assert.Equal(0f, pl.Health);
        Assert.Null(GameObject.Find("GamePanel"));
        Assert.Equal("0", Shown("LoseFlockSize"));
        Assert.Equal("2", Shown("LoseDistance"));
        Assert.Equal(Mathf.RoundToInt(pl.totalTime).ToString(), Shown("LoseTime"));
        Assert.Equal(Mathf.RoundToInt(1 + pl.totalTime).ToString(), Shown("LoseGained"));
    }
}
