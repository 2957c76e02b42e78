using UnityEngine;

namespace Game.Balance
{
    /// <summary>
    /// An item of the item shop. Its cost and distance are set as GameVariables under varItemCost
    /// and varItemDistance for the shop texts; ownership is the PlayerPrefs int varHasItem, set at
    /// once for onStart items.
    /// </summary>
    public class ItemBalance
    {
        public string name;
        public int cost;
        public int melee;

        public string varItemCost;
        public string varItemDistance;
        public string varHasItem;

        public ItemBalance(ItemBalanceSerialized item)
        {
            name = item.name;
            cost = item.cost;
            melee = item.melee;

            varItemCost = "%ITEM_COST_" + name + "%";
            varItemDistance = "%ITEM_DISTANCE_" + name + "%";
            varHasItem = "hasItem_" + name;

            GameVariables.Instance.SetVariable(varItemCost, cost);
            GameVariables.Instance.SetVariable(varItemDistance, item.distance);

            if (item.onStart)
                PlayerPrefs.SetInt(varHasItem, 1);
        }
    }
}
