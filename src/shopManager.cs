/*
 * Runs the shop for skins and five upgrade items, keeping money, owned skins, the equipped skin,
 * upgrade levels and records in PlayerPrefs. Awake loads the skin state and hooks the handheld
 * callbacks. Start restores upgrade levels and refreshes the price tag and money labels. Browsing
 * moves idModelSelected, while buying or selecting a skin copies it to idModel and saves it.
 * Purchases go through the Money property, which writes PlayerPrefs at once, and UpdateShopGUI
 * then recomputes costs, values and labels from the current levels.
 */
using AnalyticsPack;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// <summary>
// Simple Shop Manager for Skins System
// </summary>

public class shopManager : MonoBehaviour {


    #region singleton
    static shopManager instance;
    public static shopManager Instance
    {
        get
        {
            // The instance is found on first access and cached; Unity's null check on a destroyed
            // instance makes the next access search again.
            if (instance == null)
            {
                instance = FindObjectOfType<shopManager>();
            }
            return instance;
        }
    }
    #endregion
    //Character Model
    public CustomizeMaterialAbility customizeAbility;
    /// <summary>
    /// Price tag, shown only for skins not yet owned; its child Text shows modelsPrice for the
    /// browsed skin.
    /// </summary>
    public GameObject price;
    public GameObject wndChal;
    public GameObject wndShop1;
    public GameObject wndShop2;
    //Integer
    [Header("---==INT==---")]
    int money;
    /// <summary>
    /// Skin that is equipped and saved under idModel; idModelSelected is the one being browsed, and
    /// only buying or selecting copies it here.
    /// </summary>
    public int idModel;
    public int idModelSelected;
    public int topScore;
    //ARRAY
    public int[] modelsPrice;//Premium

    //Text UI
    [Header("---==UI==---")]
    public Text[] moneyTexts;
    public Text topScoreText;

    //Boolean for shop Model
    public bool[] boughtModels;

    public LocalizedText btnBuyText;

    //отображение окна нехватки денег
    [SerializeField]
    private GameObject noMoneyPanel;

    /// <summary>
    /// Per-item upgrade costs, of which five are used; BuyItem reads the values UpdateShopGUI last
    /// wrote, so before its first call they hold the inspector values.
    /// </summary>
    public float[] itemCost;
    /// <summary>
    /// Upgrade level per item, persisted under ItemLevel plus the index.
    /// </summary>
    public int[] itemLevel;
    /// <summary>
    /// Level at which an item's button and cost label are switched off.
    /// </summary>
    public int[] itemLevelMax;
    public Text recordsSnakes;
    public Text recordsDistance;
    public Text recordsTime;

    public Button[] btnItem;
    public Text[] txtItem;
    public Text[] levelTxtItem;

    public Text[] txtItemCost;
    public GameObject[] objectItemCost;

    /// <summary>
    /// Current effect value of each item, derived from its level in UpdateShopGUI.
    /// </summary>
    public float[] valueItem;


    [Header("---==Ability UI==---")]
    public AbilityPanel abilityPanel;
    public Button abilityButton;
    public Image abilityIcon;
    /// <summary>
    /// Indexed by skin id; entry 0 is never shown because skin 0 has no ability button.
    /// </summary>
    public AbilityInfo[] abilityInfoArray;



    public int Money
    {
        get
        {
            // The getter rereads PlayerPrefs on every call, so it follows writes made elsewhere;
            // it returns 0 when nothing is saved.
            money = PlayerPrefs.GetInt("money", 0);
            return money;
        }
        set
        {

            money = value;
            // Saved immediately, so a deduction persists even if nothing else is saved afterwards.
            PlayerPrefs.SetInt("money", money);
            foreach (Text moneyText in moneyTexts)
            {
                moneyText.text = (money).ToString();
            }
        }
    }

    //Init shopGUI
    void Awake()
    {
        Load();
        // Clearing the delegate before adding keeps a single handler even when Awake runs again
        // from _BuyNewModel, so one call never adds money twice.
        HandheldController.OnAddMoney = null;
        HandheldController.OnAddMoney += AddMoney;

        HandheldController.OnClearPrefs = null;
        HandheldController.OnClearPrefs += ClearPrefsAndLoadMenu;
    }

    //Init shop
    void Start()
    {
        if (customizeAbility)
        { customizeAbility.Set(idModel); }

        if (boughtModels[idModel])
        {
            price.SetActive(false);
        }
        else
        {
            price.SetActive(true);
        }

        // Assigning the stored value to itself runs the setter, which fills every money label.
        Money = Money;

        //load last upgrade

        for (int i = 0; i < 5; i++)
        {
            // Assumes itemLevel has at least five entries; a missing key gives level 0.
            if(PlayerPrefs.HasKey("ItemLevel" + i))
            itemLevel[i] = PlayerPrefs.GetInt("ItemLevel" + i);
            else
            itemLevel[i] = 0;

            // Written back so that every ItemLevel key exists from now on.
            PlayerPrefs.SetInt("ItemLevel" + i, itemLevel[i]);
        }
    }

    private void OnEnable()
    {
        // Listens only while enabled; OnDisable removes the same handler, so a disabled shop is
        // not called.
        EventBus.AddEventListener(GameEvents.NO_MONEY, ShowNoMoney);
    }

    private void OnDisable()
    {
        EventBus.RemoveEventListener(GameEvents.NO_MONEY, ShowNoMoney);
    }

    public void ShowNoMoney()
    {
        if (noMoneyPanel)
        {
            // The menu the player came from is logged before currentMenu switches to the no-money
            // window.
            Analytics.Instance.events.NoMoney(Analytics.Instance.currentMenu);
            Analytics.Instance.currentMenu = Menu.NoMoneyWindow;
            noMoneyPanel.SetActive(true);
        }
    }
    public void CloseNoMoney()
    {
        // Resets the analytics menu even when no panel is assigned.
        Analytics.Instance.currentMenu = Menu.ShopWindow;
        if (noMoneyPanel)
        {
            noMoneyPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Deducts only when affordable: with 100 money and price 30, money becomes 70 and true is
    /// returned; with price 120 nothing changes and false is returned.
    /// </summary>
    public bool Buy(int price)
    {
        if (Money >= price)
        {
            Money -= price;
            UpdateShopGUI();
            return true;
        }
        return false;
    }

    public void _EnterInShop()
    {
        // Browsing starts from the equipped skin.
        idModelSelected = idModel;

        if (boughtModels[idModel])
        {
            price.SetActive(false);
        }
        else
        {
            price.SetActive(true);
        }

        Analytics.Instance.events.TapShop(Analytics.Instance.currentMenu);
        Analytics.Instance.currentMenu = Menu.ShopWindow;
        SetAbilityButton(idModelSelected);
    }
    public void BuyItem(int id)
    {

        // The level is capped at 10 here, apart from itemLevelMax; itemCost is the value from the
        // last UpdateShopGUI.
        if (itemCost[id] <= Money && itemLevel[id] < 10)
        {
            // itemCost is a float, so the rounded whole number is deducted.
            Money -= Mathf.RoundToInt(itemCost[id]);


            itemLevel[id]++;
            PlayerPrefs.SetInt("ItemLevel" + id, itemLevel[id]);
            AdManager.Instance.Show("upgrade");


            // value repeats UpdateShopGUI's formulas and only feeds costNow, which in every case
            // works out to the new level divided by 10: item 0 at level 3 has value 13 and costNow
            // 1 - (20 - 13) / 10 = 0.3, and item 4 at level 3 has value 13.5 and costNow (15 -
            // 13.5) / 5 = 0.3.
            float value = 0;
            float costNow = 1f;
            switch (id)
            {
                case 0:
                    value = 10 + itemLevel[id];
                    costNow = 1f - ((20-value) / 10f);
                    break;
                case 1:
                    value = 1 + itemLevel[id] * 0.5f;
                    costNow = 1f - ((6 - value) / 5f);
                    break;
                case 2:
                    value = 2 + itemLevel[id] * 0.25f;
                    costNow = 1f - ((4.5f - value) / 2.5f);
                    break;
                case 3:
                    value = 30 - (itemLevel[id]);
                    costNow = (30 - value) / 10f;
                    break;
                case 4:
                    value = 15 - (itemLevel[id] * 0.5f);
                    costNow = (15 - value) / 5f;
                    break;
            }


            // Recomputes itemCost for the new level as 20 + level * 20, so level 3 costs 80.
            UpdateShopGUI();
            // The item id is sent one-based.
            Analytics.Instance.events.BuyUpgrade(1, id + 1, costNow);
        }
        else
        {
            // This branch is also reached when the level is already 10 and the money suffices.
            ShowNoMoney();
        }

    }

    public void _ChallengesMenu()
	{
        // Only a stored 1 is reset to 0; any other value stays.
        if (PlayerPrefs.GetInt("levelCompleted") == 1)
            {  
                PlayerPrefs.SetInt("levelCompleted", 0);
            }
	}

    public void _ChangeSelected(int side)
    {
        
        // Wraps to the opposite end rather than by modulo: with four skins, 0 + (-1) gives 3 and 3
        // + 1 gives 0, while 3 + 2 also gives 0.
        idModelSelected += side;

        if (idModelSelected < 0)
        {
            idModelSelected = boughtModels.Length - 1;      //Last model
        }
        else if (idModelSelected > boughtModels.Length - 1)
        {
            idModelSelected = 0;                            //First model
        }

        SetAbilityButton(idModelSelected);
        //Apply model material on character
        if (customizeAbility)
        { customizeAbility.Set(idModelSelected); }


        if (boughtModels[idModelSelected])          //Already bought
        {
            price.SetActive(false);
        }
        else
        {
            price.SetActive(true);
            //Update UI Price text
            price.GetComponentInChildren<Text>().text = modelsPrice[idModelSelected].ToString();
        }

        // With languages loaded the button goes through a localization key; otherwise the same
        // word is written as plain text.
        if (LocalizationManager.Instance && LocalizationManager.Instance.languages.Count > 0)
        {
            btnBuyText.TextKey = boughtModels[idModelSelected] ? "SELECT" : "BUY";
        }
        else
        {
            btnBuyText.GetComponent<Text>().text = boughtModels[idModelSelected] ? "SELECT" : "BUY";
        }
        UpdateShopGUI();
    }
    //BUY NEW MODEL
    public void _BuyNewModel()
    {

        //Clicked on New skin
        if (!boughtModels[idModelSelected])
        {
            //Check if you got enough Money
            if (Money >= modelsPrice[idModelSelected])
            {
                //You have enough money
                //Subtract the Model Price from your Money
                Money -= modelsPrice[idModelSelected];
                //Set the Bought Model as selected !(Optional)
                idModel = idModelSelected;
                //Set model as bought
                boughtModels[idModel] = true;

                //Apply model material
                if (customizeAbility)
                { customizeAbility.Set(idModel); }

                // Logs the skin one-based before saving.
                Analytics.Instance.events.BuyItem(idModelSelected+1, 1);
                // Save must come before Awake below, because Load would otherwise reread the old
                // flags and drop this purchase while the deducted money is already stored.
                Save();

                PlayerPrefs.SetInt("levelCompleted", 0);
                if (AdManager.Instance)
                {
                    AdManager.Instance.Show("buyitem");
                }
                wndShop1.SetActive(false);
                wndShop2.SetActive(true);

                // Running Awake and Start again reloads owned skins and the saved idModel and
                // rebinds the handheld callbacks.
                Awake();
                Start();
            }
            else
            {
                ShowNoMoney();
            }

        }
        else
        {

            // Selecting an owned skin only changes and saves idModel; no money moves.
            idModel = idModelSelected;

            if (customizeAbility)
            { customizeAbility.Set(idModel); }
            wndShop1.SetActive(false);
            wndShop2.SetActive(true);

            Save();
        }
        // Runs after every branch, including when money was short.
        _ChallengesMenu();

        if (LocalizationManager.Instance && LocalizationManager.Instance.languages.Count > 0)
        {
            btnBuyText.TextKey = boughtModels[idModelSelected] ? "SELECT" : "BUY";
        }
        else
        {
            btnBuyText.GetComponent<Text>().text = boughtModels[idModelSelected] ? "SELECT" : "BUY";
        }
        UpdateShopGUI();
    }

    //Save Shop
    private void Save()
    {
        // Flags are stored as 1 or 0 under boughtModel_ plus the index, so the array length
        // decides which keys are written and read.
        PlayerPrefs.SetInt("idModel", idModel);
        PlayerPrefs.SetInt("topScore", topScore);
        for (int i = 0; i < boughtModels.Length; i++)
        {
            PlayerPrefs.SetInt("boughtModel_" + i.ToString(), boughtModels[i] ? 1 : 0);
        }
    }

    //Load Shop
    private void Load()
    {
        // The skin selected last, as Save writes it; 0 before anything is saved.
        idModel = PlayerPrefs.GetInt("idModel");
        topScore = PlayerPrefs.GetInt("topScore");
        for (int i = 0; i < boughtModels.Length; i++)
        {
            // A missing key reads as 0, meaning not owned.
            boughtModels[i] = PlayerPrefs.GetInt("boughtModel_" + i.ToString()) == 0 ? false : true;
            if (i == 0)
            {
                // Skin 0 counts as owned whatever is stored.
                boughtModels[i] = true;
            }
        }
    }
    public void UpdateShopGUI()
    {

        // Assumes each per-item array has at least five entries.
        for (int i = 0; i < 5; i++)
        {
            itemCost[i] = 20 + itemLevel[i] * 20; ;

            // The button stays clickable only below itemLevelMax.
            btnItem[i].interactable = itemLevel[i] < itemLevelMax[i];

            switch (i)
            {
                case 0:
                    // For example, at level 3 item 0 gives 13, item 3 gives 27 and item 4 gives
                    // 13.5.
                    valueItem[i] = 10 + itemLevel[i];
                    break;
                case 1:
                    valueItem[i] = 1 + itemLevel[i] * 0.5f;
                    break;
                case 2:
                    valueItem[i] = 2 + itemLevel[i] * 0.25f;
                    break;
                case 3:
                    valueItem[i] = 30 - (itemLevel[i]);
                    break;
                case 4:
                    valueItem[i] = 15 - (itemLevel[i] * 0.5f);
                    break;

            }

            // Each value is stored under ItemValue plus the index on every refresh.
            PlayerPrefs.SetFloat("ItemValue" + i, valueItem[i]);

            txtItem[i].text = string.Empty + valueItem[i];
            levelTxtItem[i].text = "lvl " + itemLevel[i];

            // Units: item 2 in m/s, items 3 and 4 in seconds, items 0 and 1 without a unit.
            switch (i)
            {
                case 0:
                    txtItem[i].text += "";
                    break;
                case 1:
                    txtItem[i].text += "";
                    break;
                case 2:
                    txtItem[i].text += " " + "m/s";
                    break;
                case 3:
                    txtItem[i].text += " s";
                    break;
                case 4:
                    txtItem[i].text += " s";
                    break;
            }

            // The cost label hides once the max level is reached.
            objectItemCost[i].SetActive(itemLevel[i] < itemLevelMax[i]);

            txtItemCost[i].text = itemCost[i].ToString();
        }

        if (recordsSnakes)
        {
            // Records read as 0 when never saved, and each label is optional.
            recordsSnakes.text = PlayerPrefs.GetInt("MaxChicks") + "";
        }
        if (recordsDistance)
        {
            recordsDistance.text = PlayerPrefs.GetInt("MaxDistance") + " m";
        }
        if (recordsTime)
        {
            recordsTime.text = PlayerPrefs.GetInt("MaxTime") + " s";
        }
    }

    private void SetAbilityButton(int skin = 0)
    {
        // A skin id outside abilityInfoArray leaves the button as it was.
        if (abilityButton && skin >= 0 && skin < abilityInfoArray.Length)
        {
            // Skin 0 has no ability, so the button is hidden for it.
            bool active = skin > 0;
            abilityButton.gameObject.SetActive(active);
            if (abilityIcon)
            {
                if (active)
                {
                    // The icon is hidden when the entry has none; for skin 0 the icon is left
                    // untouched.
                    bool iconActive = abilityInfoArray[skin].icon != null;
                    abilityIcon.gameObject.SetActive(iconActive);
                    if (iconActive)
                    {
                        abilityIcon.sprite = abilityInfoArray[skin].icon;
                    }
                }
            }

        }
    }

    public void OpenAbilityPanel()
    {
        // Opens only for skins with an ability, meaning above 0 and inside abilityInfoArray.
        if (abilityPanel && idModelSelected > 0 && idModelSelected < abilityInfoArray.Length)
        {
            abilityPanel.SetPanel(abilityInfoArray[idModelSelected].name, abilityInfoArray[idModelSelected].icon, abilityInfoArray[idModelSelected].description);
        }
    }

    public void AddMoney(int money)
    {
        // Called through HandheldController.OnAddMoney, which Awake binds.
        Money += money;
        UpdateShopGUI();
    }

    public void ClearPrefsAndLoadMenu()
    {
        // Wipes every saved value, including money, skins, upgrades and records, then loads the
        // first scene in the build list.
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene(0);
    }
}
