using Game.Balance.SkillsShop;
using UnityEngine;
using Xunit;

public class SmallTypesTests : GameTest
{
    const float Dt = 1f / 30f;

    [Fact]
    public void ChangeStateShowsExactlyThatStatesPanels()
    {
        Load(2);
        var ui = Object.FindObjectOfType<UIController>();
        GamePanel game = System.Array.Find(ui.gamePanels, p => p.state == GameState.Game);
        GamePanel lose = System.Array.Find(ui.gamePanels, p => p.state == GameState.Lose);

        ui.ChangeState(GameState.Lose);
        Assert.All(lose.panels, p => Assert.True(p.activeSelf));
        Assert.All(game.panels, p => Assert.False(p.activeSelf));

        ui.ChangeState("Game");
        Assert.Equal(GameState.Game, ui.currentState);
        Assert.All(game.panels, p => Assert.True(p.activeSelf));
        Assert.All(lose.panels, p => Assert.False(p.activeSelf));
    }

    [Fact]
    public void DamageFlashFadesOverFourTenthsOfASecondAtAnyFrameRate()
    {
        PlayerPrefs.SetInt("tutor", 1); // time runs
        Load(2);
        var flash = GameObject.Find("DamageFlash").GetComponent<UnityEngine.UI.Image>();
        UIController.Instance.Damage(Time.time);
        float full = flash.color.a;
        EngineHost.Step(0.4f);
        Assert.InRange(flash.color.a, 0f, 0.25f * full);
    }

    [Fact]
    public void CharacterShopRedrawsOnBuyOnlyWhileEnabled()
    {
        Load(0);
        var shop = Object.FindObjectOfType<CharacterShopPanel>();
        Assert.False(shop.buttonPrev.activeSelf);

        shop.enabled = false;
        shop.pageIndex = 1;
        EventBus.TriggerEvent(GameEvents.BUY);
        Assert.False(shop.buttonPrev.activeSelf);

        shop.enabled = true;
        EventBus.TriggerEvent(GameEvents.BUY);
        Assert.True(shop.buttonPrev.activeSelf);
    }

    static Control NewControl(Control.Priority priority)
    {
        var control = new GameObject(priority + "Control").AddComponent<Control>();
        control.priority = priority;
        // Top-left origin: the top 500x500 corner of the 1080x1920 screen.
        control.ControlRect = new Rect(0, 0, 500, 500);
        return control;
    }

    static void Touch(int finger, float x, float y, TouchPhase phase)
    {
        EngineHost.SetTouch(finger, new Vector2(x, y), phase);
        EngineHost.Frame(Dt);
        EngineHost.Frame(Dt);
    }

    [Fact]
    public void TouchGoesToHigherPriorityControlAndStaysUntilItEnds()
    {
        Control low = NewControl(Control.Priority.Low);
        Control high = NewControl(Control.Priority.High);
        EngineHost.Frame(Dt);

        // y 1820 from the bottom is 100 from the top: inside both rects.
        Touch(1, 100, 1820, TouchPhase.Began);
        Assert.True(high.hasTouches);
        Assert.False(low.hasTouches);

        // The finger stays with its control when it moves out of the rect.
        Touch(1, 900, 100, TouchPhase.Moved);
        Assert.True(high.hasTouches);

        Touch(1, 900, 100, TouchPhase.Ended);
        Assert.False(high.hasTouches);

        // The same finger id begins again outside every rect: no control takes it.
        Touch(1, 900, 100, TouchPhase.Began);
        Assert.False(high.hasTouches);
        Assert.False(low.hasTouches);

        // The mouse is flipped by the screen's height at the time, here after a turn to landscape.
        EngineHost.SetScreen(1920, 1080);
        EngineHost.SetMouse(new Vector3(100, 1000, 0), false, true, false);
        EngineHost.Frame(Dt);
        Assert.Equal(Control.MouseState.Stay, high.mouseState);
    }
}
