/*
 * Checks chick growth and biting and the terror ability in the game scene. Each test sets saved
 * values before Load, so the scene starts with them. Fighters come from Spawn, which pins them in
 * place so their distances to the chick or the player stay as set.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>Chicks growing and biting, and the terror skin frightening fighters.</summary>
public class FlockTests : GameTest
{
    static playerController Pl => playerController.Instance;

    static aiChaser Spawn(int kind, Vector3 at)
    {
        var c = Object.Instantiate(GameController.Instance.chasers[kind], at, Quaternion.identity).GetComponent<aiChaser>();
        c.GetComponent<NavMeshAgent>().speed = 0; // stays where it is put
        return c;
    }

    [Fact]
    public void ChickGrowsOnItsTimerThenBitesChaserEnteringItsReach()
    {
        PlayerPrefs.SetInt("tutor", 1);
        PlayerPrefs.SetFloat("ItemValue3", 0.5f);
        PlayerPrefs.SetFloat("ItemValue1", 5);
        Load(2);
        // Hatched as an egg hatches it.
        var chick = Object.Instantiate(Pl.eggPrefab.GetComponent<Egg>().chickPrefab, new Vector3(1, 0, 0), Quaternion.identity).GetComponent<Chick>();
        // Each 0.6 s step moves the chick one stage: its scale is .64 at stage 1 and .8 at stage
        // 2.
        EngineHost.Step(0.6f);
        Assert.Equal(1, chick.stage);
        Assert.Equal(.64f, chick.model.localScale.x);
        EngineHost.Step(0.6f);
        Assert.Equal(2, chick.stage);
        Assert.Equal(.8f, chick.model.localScale.x);

        // Placed 1.5 to the chick's side, the chaser becomes the chick's target within one frame.
        var prey = Spawn(0, chick.transform.position + new Vector3(1.5f, 0, 0));
        EngineHost.Frame(1f / 30f);
        Assert.Equal(prey, chick.targetAttack);
        Assert.Equal(100f, prey.Health);
        // After 1.5 s the prey has lost 10 health, and the chick has not grown past stage 2.
        EngineHost.Step(1.5f);
        Assert.Equal(90f, prey.Health);
        Assert.Equal(2, chick.stage);
    }

    [Fact]
    public void TerrorFrightensFightersInRadiusFor5sAndButtonWaitsForCoolDown()
    {
        PlayerPrefs.SetInt("tutor", 1);
        PlayerPrefs.SetInt("idModel", 2); // the player's terrorSkin
        Load(2);
        Pl.healthMax = 1e4f; // outlives the fighters' blows
        Pl.Health = 1e4f;
        // Only the fighter at 6 falls inside the terror radius; the one at 13 keeps wanting to
        // fight.
        aiChaser near = Spawn(1, new Vector3(0, 0, 6)), far = Spawn(1, new Vector3(0, 0, 13));
        EngineHost.Frame(0.02f);
        var button = Pl.terror.terrorButton;
        button.onClick.Invoke();
        Assert.False(near.wantFight);
        Assert.True(far.wantFight);
        Assert.False(button.interactable);

        // The fright holds at 4.9 s after the click and has worn off by 5.1 s.
        EngineHost.Step(4.9f, 50);
        Assert.False(near.wantFight);
        EngineHost.Step(0.2f, 50);
        Assert.True(near.wantFight);
        // Counted from the click, the button is still off at 9.8 s and back on at 10.1 s.
        EngineHost.Step(4.7f); // the cool-down counts seconds at any frame rate
        Assert.False(button.interactable);
        EngineHost.Step(0.3f);
        Assert.True(button.interactable);
    }
}
