/*
 * Keeps one character's level in one skill in PlayerPrefs, keyed by both names; it reads 0 until
 * first saved.
 */
using UnityEngine;

namespace Game.Balance
{
    /// <summary>
    /// A character's level in one skill, kept in PlayerPrefs per character and skill.
    /// </summary>
    public class CharacterSkill
    {
        public string skillName;
        public int maxLevel;

        private readonly string varLevel;

        public CharacterSkill(string characterName, string skillName, int maxLevel)
        {
            this.skillName = skillName;
            this.maxLevel = maxLevel;
            varLevel = "skillLevel_" + characterName + "_" + skillName;
        }

        public int currentLevel
        {
            get { return PlayerPrefs.GetInt(varLevel, 0); }
        }

        public void Upgrade()
        {
            // Level 2 of maxLevel 3 becomes 3; at 3 nothing is written, and maxLevel 0 blocks
            // every upgrade.
            if (currentLevel < maxLevel)
                PlayerPrefs.SetInt(varLevel, currentLevel + 1);
        }
    }
}
