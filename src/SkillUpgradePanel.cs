/*
 * Shows one character skill's upgrade state. ShowSkill must run first: it binds the skill, its
 * balance entry by index and a per-index cost variable, then UpdateLevels toggles the buy
 * controls, publishes the next level's cost and sets each level indicator's sprite. Upgrade takes
 * that cost from the saved money when affordable, upgrades the skill and raises BUY, otherwise
 * raises NO_MONEY, then refreshes the display.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Balance;

public class SkillUpgradePanel : MonoBehaviour {

    public Sprite activeLevel;

    public Sprite availableLevel;

    public Sprite disabledLevel;

    public Image[] levelIndicators;

    public LocalizedText descriptionText;

    public LocalizedText costText;

    public GameObject buyButton;

    public GameObject costObject;

    private CharacterSkill skill;

    private SkillBalance balance;

    private string varCost;

    private string varDescription;

    private bool upgradeable;

    private void Start() {
    }

    private void Update() {
    }

    public void ShowSkill(CharacterSkill characterSkill, int index, bool canUpgrade) {
        upgradeable = canUpgrade;
        skill = characterSkill;
        balance = BalanceData.Instance.skills[index];
        // For index 2 this builds "%SKILL_COST_2%", so each skill's cost lives in its own
        // variable.
        varCost = string.Concat("%SKILL_COST_", index, "%");
        varDescription = skill.skillName;
        descriptionText.TextKey = varDescription;
        UpdateLevels();
    }

    private void UpdateLevels() {
        buyButton.SetActive(skill.currentLevel < skill.maxLevel && upgradeable);
        costObject.SetActive(skill.currentLevel < skill.maxLevel && upgradeable);
        if (skill.currentLevel < skill.maxLevel) {
            // costs is indexed by the current level, so this is the price of the next level;
            // skipped once the skill is maxed.
            GameVariables.Instance.SetVariable(varCost, balance.costs[skill.currentLevel]);
            costText.TextKey = varCost;
        }
        // With currentLevel 2 and maxLevel 4, indicators 0–1 are active, 2–3 available and any
        // beyond disabled.
        for (int i = 0; i < levelIndicators.Length; i++) {
            if (i < skill.currentLevel) {
                levelIndicators[i].sprite = activeLevel;
            } else if (i < skill.maxLevel) {
                levelIndicators[i].sprite = availableLevel;
            } else {
                levelIndicators[i].sprite = disabledLevel;
            }
        }
    }

    public void Upgrade() {
        if (skill.currentLevel < skill.maxLevel) {
            int money = GameVariables.Instance.GetInt("%MONEY%");
            int cost = balance.costs[skill.currentLevel];
            if (money >= cost) {
                GameVariables.Instance.SaveVariable("%MONEY%", money - cost);
                skill.Upgrade();
                EventBus.TriggerEvent(GameEvents.BUY);
            } else {
                EventBus.TriggerEvent(GameEvents.NO_MONEY);
            }
        }
        UpdateLevels();
    }
}
