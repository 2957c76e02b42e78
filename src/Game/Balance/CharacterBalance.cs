using System.Collections.Generic;

namespace Game.Balance
{
    /// <summary>
    /// A character's row of the characters table: "cost", and per skill of BalanceData.skills a
    /// column of that skill's name holding its max level. Skills must be loaded first.
    /// </summary>
    public class CharacterBalance
    {
        public string name;
        public int cost;

        public string varCost;
        public string varHasCharacter;

        public List<CharacterSkill> skills = new List<CharacterSkill>();

        public CharacterBalance(string name, Dictionary<string, int> row)
        {
            this.name = name;
            row.TryGetValue("cost", out cost);

            varCost = "%CHARACTER_COST_" + name + "%";
            varHasCharacter = "hasCharacter_" + name;

            foreach (SkillBalance skill in BalanceData.Instance.skills)
            {
                int maxLevel;
                row.TryGetValue(skill.name, out maxLevel);
                skills.Add(new CharacterSkill(name, skill.name, maxLevel));
            }
        }
    }
}
