using UnityEngine;

using ea580274606336d;
using Game.Balance;

namespace Game.Balance.ItemsShop
{
    /// <summary>
    /// Shows a window of slotCountOnScene consecutive slots out of slotCountTotal, moved by
    /// slideSlotCountToSlide per page.
    /// </summary>
    public class ItemShopPager : MonoBehaviour
    {
        public int slotCountOnScene = 3;
        public int slotCountTotal = 6;
        public int slideSlotCountToSlide = 1;

        public GameObject buttonPrev;
        public GameObject buttonNext;

        public int pagesTotal;
        public int pageIndex;
        public ItemShopSlot[] items;

        void Start()
        {
            Debug.Log("ItemShop Init");
            // Counts window positions: 6 slots, 3 visible → 6 - 3 + 1 = 4 pages, indexes 0..3,
            // whatever the step.
            pagesTotal = slotCountTotal - slotCountOnScene + 1;

            // First run stores the inspector value; later runs restore the index saved by Show,
            // clamped to the page range.
            if (!PlayerPrefs.HasKey("itemsShopPageIndex"))
            {
                PlayerPrefs.SetInt("itemsShopPageIndex", pageIndex);
            }
            else
            {
                pageIndex = Mathf.Clamp(PlayerPrefs.GetInt("itemsShopPageIndex"), 0, pagesTotal - 1);
            }

            // items needs at least slotCountTotal entries; slots with no balance item are hidden.
            for (int i = 0; i < slotCountTotal; i++)
            {
                if (i < BalanceData.Instance.items.Count)
                {
                    items[i].SetItemBalance(BalanceData.Instance.items[i]);
                }
                else
                {
                    items[i].gameObject.SetActive(false);
                }
            }

            Show();

        }

        public void Show()
        {
            buttonPrev.SetActive(pageIndex > 0);
            buttonNext.SetActive(pageIndex < pagesTotal - 1);

            for (int i = 0; i < slotCountTotal; i++)
            {
                // pageIndex is used as the first visible slot, e.g. page 2 with 3 visible shows
                // slots 2, 3 and 4; slots with no balance item stay hidden.
                items[i].gameObject.SetActive((i < BalanceData.Instance.items.Count) && (i >= pageIndex) && (i < pageIndex + slotCountOnScene));
            }
            PlayerPrefs.SetInt("itemsShopPageIndex", pageIndex);

            EventBus.TriggerEvent(GameEvents.UPDATE_GUI);
        }

        public void PrevPage()
        {
            // The clamp keeps the index within 0..pagesTotal - 1 at either end.
            pageIndex = Mathf.Clamp(pageIndex - slideSlotCountToSlide, 0, pagesTotal - 1);
            Show();
        }

        public void NextPage()
        {
            pageIndex = Mathf.Clamp(pageIndex + slideSlotCountToSlide, 0, pagesTotal - 1);
            Show();
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
