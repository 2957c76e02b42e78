/*
 * Binds one shop slot to an item balance, showing its localized title, cost and description keys
 * and hiding the buy button once the item is owned. Buying takes the item's cost from the saved
 * money variable and stores ownership in PlayerPrefs.
 */
using UnityEngine;

using ea580274606336d;

namespace Game.Balance.ItemsShop
{
    public class ItemShopSlot : MonoBehaviour
    {
        public LocalizedText titleText;
        public LocalizedText costText;
        public LocalizedText descriptionText;
        public GameObject buttonBuyItem;

        private ItemBalance item;

        private bool isBought = false;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void SetItemBalance(ItemBalance itemBalance)
        {
            item = itemBalance;
            if (titleText)
                titleText.TextKey = item.name;
            if (costText)
                costText.TextKey = item.varItemCost;
            if (descriptionText)
                descriptionText.TextKey = (item.melee == 1) ? ("MELEE") : ("DISTANCE+" + item.varItemDistance);

            // A missing key reads as 0, so an item counts as bought only after BuyItem has stored
            // 1 under its ownership key.
            isBought = (PlayerPrefs.GetInt(item.varHasItem) == 0) ? false : true;

            if (buttonBuyItem)
                buttonBuyItem.SetActive(!isBought);
        }

        public void BuyItem()
        {
            if (!isBought)
            {
                int money = GameVariables.Instance.GetInt("%MONEY%");
                // Equal money is enough: 100 money against a cost of 100 buys the item and leaves
                // 0.
                if (money >= item.cost)
                {
                    GameVariables.Instance.SaveVariable("%MONEY%", money - item.cost);
                    PlayerPrefs.SetInt(item.varHasItem, 1);

                    isBought = true;
                    buttonBuyItem.SetActive(!isBought);

                }
                else
                {
                    EventBus.TriggerEvent(GameEvents.NO_MONEY);
                }
            }
        }
    }
}
