/*
 * Pages through character shop slots one at a time and fills the skill upgrade panels with the
 * visible character's skills. Start makes sure the current-character variable exists, restores the
 * saved page index, binds each slot to a character balance and then shows the page. Show saves the
 * page index on every call, so the last viewed page comes back next session. While enabled, the
 * panel reruns Show on the BUY event that a character slot raises after a purchase, so the slot
 * and skill panels pick up the new ownership.
 */
using System.Collections.Generic;

using UnityEngine;

using ea580274606336d;
using Game.Balance;

namespace Game.Balance.SkillsShop
{
    /// <summary>
    /// One character per page: pagesTotal is the number of character slots read, and the page count
    /// once Start has cut it to the character balances.
    /// </summary>
    public class CharacterShopPanel : MonoBehaviour
    {
        public int pagesTotal = 4;

        public GameObject buttonPrev;
        public GameObject buttonNext;

        public int pageIndex = 0;

        string varPageIndex = "skillsShopPageIndex";

        public SkillUpgradePanel[] skillSlots;
        public CharacterShopSlot[] characterSlots;

        public string varCurrentCharacter = "%CURRENT_CHARACTER%";

        // Use this for initialization
        void Start()
        {
            // The stored value is loaded first so that the HasVariable check below finds a saved
            // character and writes 0 only when none was stored.
            GameVariables.Instance.LoadVariable(varCurrentCharacter);

            if (!GameVariables.Instance.HasVariable(varCurrentCharacter))
            {
                GameVariables.Instance.SaveVariable(varCurrentCharacter, 0f);
            }

            if (!PlayerPrefs.HasKey(varPageIndex))
            {
                PlayerPrefs.SetInt(varPageIndex, pageIndex);
            }
            else
            {
                // This clamp uses the inspector page count, before that count is cut down to the
                // number of character balances below.
                pageIndex = Mathf.Clamp(PlayerPrefs.GetInt(varPageIndex), 0, pagesTotal - 1);
            }

            // characterSlots needs at least pagesTotal entries, and the character balances must
            // already be loaded into BalanceData.
            for (int i = 0; i < pagesTotal; i++)
            {
                if (i < BalanceData.Instance.characters.Count)
                {
                    characterSlots[i].SetCharacterBalance(BalanceData.Instance.characters[i]);
                }
                else
                {
                    characterSlots[i].gameObject.SetActive(false);
                }
            }
            // Pages go only as far as the character balances.
            pagesTotal = Mathf.Min(pagesTotal, BalanceData.Instance.characters.Count);
            // Clamps again after the cut, so a saved index of 3 with only two characters becomes
            // 1.
            pageIndex = Mathf.Clamp(pageIndex, 0, pagesTotal - 1);

            Show();

        }

        public void Show()
        {
            buttonPrev.SetActive(pageIndex > 0);
            buttonNext.SetActive(pageIndex < pagesTotal - 1);
            PlayerPrefs.SetInt(varPageIndex, pageIndex);

            for (int i = 0; i < pagesTotal; i++)
            {
                if (i == pageIndex)
                {
                    characterSlots[i].Show();

                    // Viewing an owned character makes it the current character, while viewing one
                    // not yet bought leaves the variable unchanged.
                    if (characterSlots[i].isBought)
                        GameVariables.Instance.SetVariable(varCurrentCharacter, i);

                    characterSlots[i].gameObject.SetActive(true);

                    // Skill panels follow the character's skill list in order, extra panels are
                    // hidden.
                    for (int k = 0; k < skillSlots.Length; k++)
                    {
                        // Skills are read from the balance at index i, so character slot order
                        // must match the order of the character balances.
                        List<CharacterSkill> chSkill = BalanceData.Instance.characters[i].skills;

                        if (k < chSkill.Count)
                        {
                            skillSlots[k].gameObject.SetActive(true);
                            skillSlots[k].ShowSkill(chSkill[k], k, characterSlots[i].isBought);
                        }
                        else
                        {
                            skillSlots[k].gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    characterSlots[i].gameObject.SetActive(false);
                }
            }
        }

        private void OnEnable()
        {
            EventBus.AddEventListener(GameEvents.BUY, Show);
        }

        private void OnDisable()
        {
            EventBus.RemoveEventListener(GameEvents.BUY, Show);
        }

        #region UI STUFFS

        public void PrevPage()
        {
            // The decrement changes pageIndex before the clamp, and the clamp then pulls it back
            // into range, for example 0 to -1 and back to 0.
            pageIndex = Mathf.Clamp(--pageIndex, 0, pagesTotal - 1);
            Show();
        }

        public void NextPage()
        {
            pageIndex = Mathf.Clamp(++pageIndex, 0, pagesTotal - 1);
            Show();
        }

        #endregion

        // Update is called once per frame
        void Update()
        {

        }
    }
}
