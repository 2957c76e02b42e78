/*
 * Holds the game's balance tables in one lazily created shared instance. Item balances are built
 * from a serialized array, and skill and character balances are built from sheet tables whose rows
 * are walked by row name. IsInited becomes true only once the character table is loaded, so
 * callers that read items or skills must make sure those init calls ran first. Skill lookups scan
 * the skill list by name and fall back to 0 when the name or level is not found.
 */
using System.Collections.Generic;

using ea580274606336d;

using UnityEngine;

namespace Game.Balance
{
    [System.Serializable]
    public class ItemBalanceSerialized
    {
        public string name;

        public bool onStart = false;

        public int cost = 0;

        public int melee = 0;

        public float distance = 0;
    }

    public class BalanceData
    {
        private static BalanceData instance = null;

        public List<ItemBalance> items;
        public List<SkillBalance> skills;
        public List<CharacterBalance> characters;

        private BalanceData()
        {
            IsInited = false;
        }

        public static BalanceData Instance
        {
            get
            {

                if (instance == null)
                {
                    instance = new BalanceData();
                }

                return instance;
            }
        }

        public bool IsInited
        {
            get; private set;
        }

        /// <summary>
        /// Replaces the item list on every call and keeps the array's order, which the item pager
        /// uses as its slot order.
        /// </summary>
        public void InitItemsBalance(ItemBalanceSerialized[] balance)
        {
            items = new List<ItemBalance>();

            for (int i = 0; i < balance.Length; i++)
            {
                items.Add(new ItemBalance(balance[i]));
            }

        }

        public void InitSkillsBalnce(SheetTable<int> balance)
        {
            skills = new List<SkillBalance>();
            foreach (string sn in balance.rowNames)
            {

                skills.Add(new SkillBalance(sn, balance.GetRow(sn)));
            }
        }

        public void InitCharactersBalnce(SheetTable<int> balance)
        {

            characters = new List<CharacterBalance>();
            foreach (string sn in balance.rowNames)
            {

                characters.Add(new CharacterBalance(sn, balance.GetRow(sn)));
            }

            // Only character init sets the flag, so it reports that character data is loaded and
            // says nothing about items or skills.
            IsInited = true;
        }

        public CharacterSkill GetCharacterSkill(string characterName, string skillName)
        {
            return null;
        }

        /// <summary>
        /// A level of 0 or below returns baseValue, and level n from 1 to values.Count returns
        /// values[n-1]. For example, with values {5,8,12}, level 2 returns 8 and level 4 returns 0.
        /// An unknown skill name also returns 0.
        /// </summary>
        public int GetSkillValue(string skillName, int level)
        {
            foreach (SkillBalance sb in skills)
            {
                if (sb.name == skillName)
                {
                    if (level <= 0)
                        return sb.baseValue;

                    if (level <= sb.values.Count)
                        return sb.values[level - 1];

                    return 0;
                }
               
            }
            return 0;
        }

        /// <summary>
        /// Reads costs[level], the price of the level after `level`; e.g. costs
        /// {10,20,30}, level 1 → 20; level ≥ Count → 0.
        /// </summary>
        public int GetSkillCost(string skillName, int level)
        {
            foreach (SkillBalance sb in skills)
            {
                if (sb.name != skillName) continue;
                return  level < sb.costs.Count ? sb.costs[level] : 0;
            }

            return 0;
        }
    }
}
