/*
 * Shows one purchasable character, binding its localized title and cost keys from a character
 * balance and reading ownership from PlayerPrefs. BuyCharacter takes the cost from the saved money
 * variable, stores ownership and raises BUY so the panel refreshes. Show publishes the numeric
 * cost under the cost variable name. SetCharacterBalance must run before BuyCharacter or Show,
 * because both read the bound balance.
 */
using UnityEngine;

using ea580274606336d;


namespace Game.Balance.SkillsShop
{
    public class CharacterShopSlot : MonoBehaviour
    {

        public LocalizedText titleText;
        public LocalizedText costText;
        public GameObject buttonBuyItem;

        CharacterBalance character;

        public bool isBought
        {
            get;
            private set;
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        internal void SetCharacterBalance(CharacterBalance characterBalance)
        {
            character = characterBalance;

            titleText.TextKey = character.name;
            costText.TextKey = character.varCost;

            // A missing ownership key reads as 0, so a character counts as owned only after a
            // purchase has stored 1.
            isBought = (PlayerPrefs.GetInt(character.varHasCharacter) == 0) ? false : true;

            buttonBuyItem.SetActive(!isBought);
        }

        public void BuyCharacter()
        {
            if (!isBought)
            {
                int money = GameVariables.Instance.GetInt("%MONEY%");
                if (money >= character.cost)
                {
                    GameVariables.Instance.SaveVariable("%MONEY%", money - character.cost);
                    PlayerPrefs.SetInt(character.varHasCharacter, 1);

                    isBought = true;
                    buttonBuyItem.SetActive(!isBought);
                    EventBus.TriggerEvent(GameEvents.BUY);
                }
                else
                {
                    EventBus.TriggerEvent(GameEvents.NO_MONEY);
                }
            }
        }

        public void Show ()
        {
            // Writes the cost under the same variable name that the cost text uses as its key.
            GameVariables.Instance.SetVariable(character.varCost, character.cost);
        }

    }
}
