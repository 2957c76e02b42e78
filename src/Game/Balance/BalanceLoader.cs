using UnityEngine;

namespace Game.Balance
{
    /// <summary>
    /// Feeds BalanceData on Awake: the items set here, then the skills table, then the characters
    /// table (whose max levels name the skills), after which BalanceData.IsInited is true.
    /// </summary>
    public class BalanceLoader : MonoBehaviour
    {
        public ItemBalanceSerialized[] items;

        public TextAsset skillsTable;

        public TextAsset charactersTable;

        void Awake()
        {
            BalanceData.Instance.InitItemsBalance(items);
            BalanceData.Instance.InitSkillsBalnce(new SheetTable<int>(skillsTable.text));
            BalanceData.Instance.InitCharactersBalnce(new SheetTable<int>(charactersTable.text));
        }
    }
}
