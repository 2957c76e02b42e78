using System.Collections.Generic;

namespace Game.Balance
{
    /// <summary>
    /// A skill's row of the skills table: "base", then "value1".. and "cost1".. per level.
    /// </summary>
    public class SkillBalance
    {
        public string name;
        public int baseValue;
        public List<int> values = new List<int>();
        public List<int> costs = new List<int>();

        public SkillBalance(string name, Dictionary<string, int> row)
        {
            this.name = name;
            row.TryGetValue("base", out baseValue);

            int cell;
            for (int i = 1; row.TryGetValue("value" + i, out cell); i++)
                values.Add(cell);
            for (int i = 1; row.TryGetValue("cost" + i, out cell); i++)
                costs.Add(cell);
        }
    }
}
