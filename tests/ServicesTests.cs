/*
 * Checks menu and game services that read environment settings, saved money and QA hooks. Values
 * are set through Setting or PlayerPrefs before Load, so the scene reads them on start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ServicesTests : GameTest
{
    [Fact]
    public void MenuLoadingPanelHidesOnceAdConfigLoads()
    {
        Load(0);
        Assert.False(GameController.Instance.loadingPanel.activeSelf);
    }

    [Fact]
    public void GetRewardAddsConfiguredReward()
    {
        // A configured reward of 40 on top of 10 saved coins gives 50 in the shop's money and its
        // text.
        Setting("reward1", "40");
        PlayerPrefs.SetInt("money", 10);
        Load(0);
        GameController.Instance.GetReward(1);
        Assert.Equal(50, shopManager.Instance.Money);
        Assert.Equal("50", shopManager.Instance.moneyTexts[0].text);
    }

    [Fact]
    public void PauseShowsPauseAdAndReportsImpression()
    {
        Load(2);
        var log = new List<string>();
        Application.logMessageReceived += (text, stack, type) => log.Add(text);
        GameController.Instance._Pause(0);
        Assert.Contains("Ad shown: pause", log);
        Assert.Contains(log, l => l.StartsWith("analytics: impression "));
    }

    [Theory]
    [InlineData(null, "reward1", false)]
    [InlineData("true", "reward0,reward2", false)]
    [InlineData("true", "reward0, reward1", true)]
    public void RewardButtonShowsOnlyWithAdsAndWhitelistedReward(string ads, string whitelist, bool shown)
    {
        // A null value leaves ads unset, which hides the button. The whitelist must name reward1,
        // and a space after a comma still matches.
        Setting("ads", ads);
        Setting("whitelist", whitelist);
        Load(0);
        var button = GameObject.Find("MainWindow").GetComponentInChildren<CheckerForButton>(true);
        Assert.Equal(shown, button.gameObject.activeSelf);
    }

    [Fact]
    public void QaAddMoneyRaisesGameAndShopMoney()
    {
        Load(2);
        NetworkController.OnAddMoney(30);
        Assert.Equal(30, GameController.Instance.Money);
        Assert.All(GameController.Instance.moneyTexts, t => Assert.Equal("30", t.text));

        // The 30 coins added in the game scene carry over to the menu, so adding 20 there gives
        // 50.
        Load(0);
        HandheldController.OnAddMoney(20);
        Assert.Equal(50, shopManager.Instance.Money);
        Assert.Equal("50", shopManager.Instance.moneyTexts[0].text);
    }

    [Fact]
    public void QaClearPrefsWipesSavesAndLoadsFirstScene()
    {
        Load(2);
        PlayerPrefs.SetInt("qa", 1);
        NetworkController.OnClearPrefs();
        // One frame after the clear, the saved key is gone and scene 0 is active.
        EngineHost.Frame(1f / 30f);
        Assert.False(PlayerPrefs.HasKey("qa"));
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }
}
