/*
 * Menu-scene tests for the upgrades, the item and character pagers, skill levels and costs, and
 * localized texts. UI state is read by object name: Shown takes a Text's string and Active asks
 * whether GameObject.Find still returns the object. NoMoneyDuring counts the NO_MONEY events that
 * a single action raises, so a test can tell a refused purchase from a successful one without
 * relying on the panel alone. Money comes from PlayerPrefs before Load or is set on GameController
 * afterwards.
 */
using System;
using Game.Balance;
using Game.Balance.ItemsShop;
using Game.Balance.SkillsShop;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Upgrades, the item and character shops with their skills, localized texts; all in
/// the menu scene the example builds.
/// </summary>
public class BalanceTests : GameTest
{
    static string Shown(string name) => GameObject.Find(name).GetComponent<Text>().text;

    static bool Active(string name) => GameObject.Find(name) != null;

    /// <summary>Counts NO_MONEY while the action runs.</summary>
    static int NoMoneyDuring(Action action)
    {
        int count = 0;
        Action counter = () => count++;
        // The listener is removed again right after the action, so it counts only that action's
        // events.
        EventBus.AddEventListener(GameEvents.NO_MONEY, counter);
        action();
        EventBus.RemoveEventListener(GameEvents.NO_MONEY, counter);
        return count;
    }

    [Fact]
    public void UpgradeCostsTwentyMorePerLevelSavesItsValueAndShowsNoMoneyWhenShort()
    {
        PlayerPrefs.SetInt("money", 70);
        Load(1);
        var shop = shopManager.Instance;

        // Trace: with 70 coins, level 0 costs 20, leaving 50; the value becomes 2.25 and the next
        // cost shown is 40.
        shop.BuyItem(2);

        Assert.Equal(50, GameController.Instance.Money);
        Assert.Equal(1, PlayerPrefs.GetInt("ItemLevel2"));
        Assert.Equal(2.25f, PlayerPrefs.GetFloat("ItemValue2"));
        Assert.Equal("lvl 1", Shown("UpgradeLevel2"));
        Assert.Equal("40", Shown("UpgradeCost2"));
        Assert.Equal("2.25 m/s", Shown("UpgradeValue2"));
        Assert.False(Active("NoMoneyPanel"));

        // 50 − 40 leaves 10, and the value rises by 0.25 to 2.5.
        shop.BuyItem(2);
        Assert.Equal(10, GameController.Instance.Money);
        Assert.Equal(2.5f, PlayerPrefs.GetFloat("ItemValue2"));

        // Level 3 would cost 60, more than the 10 left, so neither money nor level changes and the
        // no-money panel opens.
        shop.BuyItem(2);
        Assert.Equal(10, GameController.Instance.Money);
        Assert.Equal(2, PlayerPrefs.GetInt("ItemLevel2"));
        Assert.True(Active("NoMoneyPanel"));
    }

    [Fact]
    public void UpgradeStopsAtLevelTen()
    {
        PlayerPrefs.SetInt("money", 1000);
        PlayerPrefs.SetInt("ItemLevel3", 10);
        Load(1);

        // At level 10 nothing is spent even with 1000 coins, yet the same no-money panel is shown.
        shopManager.Instance.BuyItem(3);

        Assert.Equal(1000, GameController.Instance.Money);
        Assert.Equal(10, PlayerPrefs.GetInt("ItemLevel3"));
        Assert.True(Active("NoMoneyPanel"));
    }

    [Fact]
    public void ItemPagerMovesOneSlotPerPageAndHidesTheButtonAtEachEnd()
    {
        Load(1);
        var pager = UnityEngine.Object.FindObjectOfType<ItemShopPager>();

        // Four slots with three visible give two pages; each page moves one slot, showing 0–2
        // first and then 1–3.
        Assert.Equal(2, pager.pagesTotal);
        Assert.False(pager.buttonPrev.activeSelf);
        Assert.True(pager.buttonNext.activeSelf);
        Assert.True(Active("ItemSlot0") && Active("ItemSlot2"));
        Assert.False(Active("ItemSlot3"));

        // The second NextPage stays on the last page instead of passing it.
        pager.NextPage();
        pager.NextPage();
        Assert.Equal(1, pager.pageIndex);
        Assert.True(pager.buttonPrev.activeSelf);
        Assert.False(pager.buttonNext.activeSelf);
        Assert.False(Active("ItemSlot0"));
        Assert.True(Active("ItemSlot1") && Active("ItemSlot3"));

        pager.PrevPage();
        pager.PrevPage();
        Assert.Equal(0, pager.pageIndex);
        Assert.False(pager.buttonPrev.activeSelf);
    }

    [Theory]
    [InlineData(2, 4)]
    [InlineData(1, 3)]
    public void ItemPagerReachesTheLastSlotByAnyStepAndKeepsSlotsWithoutAnItemHidden(int step, int itemCount)
    {
        EngineHost.Start(1);
        var pager = UnityEngine.Object.FindObjectOfType<ItemShopPager>();
        // The step and the item list are changed after Start and before the first Frame, so the
        // pager's first update already sees them.
        pager.slideSlotCountToSlide = step;
        // Removes the entries from index itemCount to the end: with three items only index 3 goes,
        // with four none do.
        BalanceData.Instance.items.RemoveRange(itemCount, 4 - itemCount);
        EngineHost.Frame(1f / 30f);

        pager.NextPage();
        // A step of 2 from page 0 still lands on page 1, the last one, rather than overshooting.
        Assert.Equal(1, pager.pageIndex);
        Assert.Equal(itemCount == 4, Active("ItemSlot3"));
    }

    [Fact]
    public void CharacterPagesEndAtTheLastCharacterBalance()
    {
        EngineHost.Start(1);
        // Leaves two characters, so the pager has two pages and extra NextPage calls stop at index
        // 1.
        BalanceData.Instance.characters.RemoveRange(2, 2);
        EngineHost.Frame(1f / 30f);
        var shop = UnityEngine.Object.FindObjectOfType<CharacterShopPanel>();

        for (int i = 0; i < 3; i++)
            shop.NextPage();
        Assert.Equal(1, shop.pageIndex);
        Assert.False(shop.buttonNext.activeSelf);
        Assert.True(Active("CharacterSlot1"));
    }

    [Fact]
    public void BoughtSkinIsStillSelectedAfterARestart()
    {
        PlayerPrefs.SetInt("money", 300);
        Load(1);
        shopManager.Instance._ChangeSelected(1);
        shopManager.Instance._BuyNewModel();

        // The second Load keeps PlayerPrefs, so the bought and selected skin must come back from
        // them.
        Load(1);
        Assert.Equal(1, shopManager.Instance.idModel);
        Assert.Equal("Hunter", shopManager.Instance.customizeAbility.renderers[0].sharedMaterial.name);
    }

    [Fact]
    public void ItemsAndCharactersSpendTheRunMoneyAndAShortBalanceShowsNoMoney()
    {
        Load(1);
        // Set after Load, so only the in-memory balance holds these 300 coins.
        GameController.Instance.Money = 300;
        var pager = UnityEngine.Object.FindObjectOfType<ItemShopPager>();

        Assert.False(Active("ItemBuy0"));
        Assert.Equal("Melee", Shown("ItemDesc0"));
        Assert.Equal("SLINGSHOT", Shown("ItemTitle1"));
        Assert.Equal("100", Shown("ItemCost1"));
        Assert.Equal("DISTANCE+5", Shown("ItemDesc1"));

        // 300 − 100 for the slingshot leaves 200, and ownership is saved under the item's title.
        Assert.Equal(0, NoMoneyDuring(() => pager.items[1].BuyItem()));
        Assert.Equal(200, GameController.Instance.Money);
        Assert.False(Active("ItemBuy1"));
        Assert.Equal(1, PlayerPrefs.GetInt("hasItem_SLINGSHOT"));
        Assert.False(Active("NoMoneyPanel"));

        // Item 2 costs more than the 200 left, so the purchase is refused, its buy button stays
        // and money is untouched.
        Assert.Equal(1, NoMoneyDuring(() => pager.items[2].BuyItem()));
        Assert.Equal(200, GameController.Instance.Money);
        Assert.True(Active("ItemBuy2"));
        Assert.True(Active("NoMoneyPanel"));
        // Closing the panel lets the later checks show whether the next purchase opens it again.
        shopManager.Instance.CloseNoMoney();

        var chars = UnityEngine.Object.FindObjectOfType<CharacterShopPanel>();
        chars.NextPage();
        Assert.Equal("200", Shown("CharacterCost1"));
        // The 200-coin character takes the last 200, so the following skill upgrade is refused at
        // zero.
        Assert.Equal(0, NoMoneyDuring(() => chars.characterSlots[1].BuyCharacter()));
        Assert.Equal(0, GameController.Instance.Money);
        Assert.True(chars.characterSlots[1].isBought);
        Assert.False(Active("NoMoneyPanel"));
        Assert.Equal(1, NoMoneyDuring(() => chars.skillSlots[0].Upgrade()));
        Assert.True(Active("NoMoneyPanel"));
        shopManager.Instance.CloseNoMoney();

        chars.NextPage();
        Assert.Equal(1, NoMoneyDuring(() => chars.characterSlots[2].BuyCharacter()));
        Assert.False(chars.characterSlots[2].isBought);
        Assert.True(Active("NoMoneyPanel"));
        Assert.Equal(0, GameController.Instance.Money);
    }

    [Fact]
    public void BoughtCharacterSkillsUpgradeForTheNextLevelCostUntilMax()
    {
        PlayerPrefs.SetInt("money", 1000);
        Load(1);
        var chars = UnityEngine.Object.FindObjectOfType<CharacterShopPanel>();
        chars.NextPage();
        Assert.False(Active("SkillBuy0"));
        Assert.Equal("Health", Shown("SkillName0"));

        // 1000 − 200 leaves 800, and buying the character shows its skill buttons.
        chars.characterSlots[1].BuyCharacter();
        Assert.Equal(800, GameController.Instance.Money);
        Assert.True(Active("SkillBuy0") && Active("SkillBuy2"));
        Assert.Equal("50", Shown("SkillCost0"));

        var health = chars.skillSlots[0];
        // The first health level costs 50, leaving 750; the next level's cost of 100 is shown.
        health.Upgrade();
        Assert.Equal(750, GameController.Instance.Money);
        Assert.Equal("100", Shown("SkillCost0"));
        Assert.Equal(health.activeLevel, health.levelIndicators[0].sprite);
        Assert.Equal(health.availableLevel, health.levelIndicators[1].sprite);

        // DAMAGE has max level 1 for this character; its first level costs 60.
        var damage = chars.skillSlots[2];
        // Only the first call costs 60, leaving 690; the second finds the skill at its maximum
        // level 1, so the button is hidden and the next indicator shows the disabled sprite.
        damage.Upgrade();
        damage.Upgrade();
        Assert.Equal(690, GameController.Instance.Money);
        Assert.Equal(1, BalanceData.Instance.characters[1].skills[2].currentLevel);
        Assert.False(Active("SkillBuy2"));
        Assert.Equal(damage.disabledLevel, damage.levelIndicators[1].sprite);
    }

    [Fact]
    public void SkillValueAndCostByLevel()
    {
        Load(1);
        var data = BalanceData.Instance;

        Assert.True(data.IsInited);
        // Levels past the table give 0: value 0 at level 4, cost 0 at level 3, and 0 for a skill
        // such as FLIGHT that has no cost entry.
        Assert.Equal(100, data.GetSkillValue("HEALTH", 0));
        Assert.Equal(140, data.GetSkillValue("HEALTH", 2));
        Assert.Equal(0, data.GetSkillValue("HEALTH", 4));
        Assert.Equal(50, data.GetSkillCost("HEALTH", 0));
        Assert.Equal(150, data.GetSkillCost("HEALTH", 2));
        Assert.Equal(0, data.GetSkillCost("HEALTH", 3));
        Assert.Equal(0, data.GetSkillCost("FLIGHT", 0));
    }

    [Fact]
    public void LocalizedTextTranslatesAndShowsVariablesAgainOnUpdateGui()
    {
        PlayerPrefs.SetInt("money", 300);
        Load(1);
        Assert.Equal("300 coins", Shown("CoinsText"));

        GameController.Instance.Money = 450;
        // Changing Money alone leaves the text as it was; it is rewritten only when UPDATE_GUI is
        // triggered.
        Assert.Equal("300 coins", Shown("CoinsText"));
        EventBus.TriggerEvent(GameEvents.UPDATE_GUI);
        Assert.Equal("450 coins", Shown("CoinsText"));

        shopManager.Instance._ChangeSelected(1);
        Assert.Equal("Buy", Shown("BuyButtonText"));

        // With no language loaded the shop writes the plain text.
        LocalizationManager.Instance.languages.Clear();
        shopManager.Instance._ChangeSelected(-1);
        Assert.Equal("SELECT", Shown("BuyButtonText"));
    }
}
