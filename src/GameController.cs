/*
 * Runs either the menu or a play session, depending on isInMenu. It persists coins and best
 * results in PlayerPrefs, picks up to three unfinished challenges at startup, and drives scene
 * loads, pause, lose and revive flows. Coins live under the "money" key, and every change goes
 * through the Money setter, so Buy, AddMoney, CompleteChallenge and AddGainedMoney save at once.
 * On a loss, Lose fills the result texts, computes the coin gain and marks challenges done only if
 * every selected one passes. After one scaled second it freezes time and switches the UI to the
 * lose state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{

    /// <summary>
    /// Set in Awake; a second controller destroys its own GameObject, so Instance keeps pointing at
    /// the first.
    /// </summary>
    static GameController _instance;
    public static GameController Instance
    {
        get
        {
            return _instance;
        }
    }
    public bool isInMenu;
    public LevelStats levelStats;
    public Challenge[] challenges;
    [HideInInspector]
    public List<Challenge> selectedChallenges;
    [HideInInspector]
    public bool isRewarded;

    int money;
    /// <summary>
    /// The getter reloads from PlayerPrefs on every read, so the field only mirrors the last stored
    /// value; the setter writes the key and refreshes each non-null entry in moneyTexts.
    /// </summary>
    public int Money
    {
        get
        {
            money = PlayerPrefs.GetInt("money", 0);
            return money;
        }
        set
        {
            money = value;
            PlayerPrefs.SetInt("money", money);
            foreach (var item in moneyTexts)
            {
                if (item != null)
                    item.text = money.ToString();
            }
        }
    }
    public Text[] moneyTexts;

    public int score;
    public float scoreToString;
    public Text scoreText;
    public Text txtLoseInfoFlockSize;
    public Text txtLoseInfoDistance;
    public Text txtLoseInfoTime;
    public Text txtLoseGained;
    public GameObject reward;
    public GameObject wndLose;
    public GameObject wndGame;

    [HideInInspector]
    public int gainedMoney = -1;


    public playerController pl;


    public int maxChasers = 30;
    public List<GameObject> chasersList;
    public GameObject[] chasers;
    public AudioSource soundSouce;
    public AudioClip[] soundClip;
    public GameObject tutorScreen;
    public Material explodedMaterial;
    public GameObject coinPrefab;
    public GameObject loadingPanel;
    
    private void Awake()
    {
        maxChasers = 30;
        // Time.timeScale is global and survives scene loads, so a scene entered after a pause or
        // the lose freeze starts running again.
        Time.timeScale = 1f;
        money = PlayerPrefs.GetInt("money");
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
        }
        chasersList = new List<GameObject>();
        // Runs in Awake, before Start and any Lose call, so selectedChallenges exists before
        // anything iterates it.
        LoadChallenges();

	    if (isInMenu)
	    {
            gainedMoney = -1;
            loadingPanel.SetActive(true);
            // In the menu the loading panel stays up until AdsLoader calls OnAdsLoaded; OnDestroy
            // removes this listener.
            AdsLoader.AddOnLoadListener(OnAdsLoaded);
	    }
	    else
	    {
            gainedMoney = 0;
            AnalyticsPack.Analytics.Instance.currentMenu = AnalyticsPack.Menu.GameWindow;
	    }
    }

    public void TapReward(int type)
    {
        AnalyticsPack.Analytics.Instance.events.Reward(AnalyticsPack.Analytics.Instance.currentMenu, type + 1);
    }

    private void OnAdsLoaded(bool check)
    {
        loadingPanel.SetActive(false);
    }

    void OnDestroy()
    {
        if (isInMenu)
        {
            AdsLoader.RemoveOnLoadListener(OnAdsLoaded);
        }
        NetworkController.OnAddMoney -= AddMoney;
        NetworkController.OnClearPrefs -= ClearPrefsAndLoadMenu;
    }

    private void Start()
    {
        if (!isInMenu)
        {
            // Assigning Money to itself reads the stored value and pushes it into every money text
            // at scene start.
            Money = Money;
            if (!PlayerPrefs.HasKey("tutor"))
            {
                // First run only: the tutor key is absent, so the game freezes behind the tutorial
                // screen, and the key is then written so it shows once.
                Time.timeScale = 0f;
                tutorScreen.SetActive(true);
                PlayerPrefs.SetInt("tutor", 1);
            }
            // Clearing the delegates before subscribing drops handlers left from earlier scenes,
            // so each event reaches only this instance, once.
            NetworkController.OnAddMoney = null;
            NetworkController.OnAddMoney += AddMoney;
            NetworkController.OnClearPrefs = null;
            NetworkController.OnClearPrefs += ClearPrefsAndLoadMenu;
        }
    }

    private void ClearPrefsAndLoadMenu()
    {
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene(0);
    }

    private void AddMoney(int money)
    {
        Money += money;
        if (txtLoseGained)
        {
            txtLoseGained.text = Money.ToString();
        }
    }

    /// <summary>
    /// Scale 0 pauses and shows a pause ad; any other value resumes. The analytics menu follows
    /// which window is current.
    /// </summary>
    public void _Pause(int scale)
    {
        Time.timeScale = scale;
        if (scale == 0)
        {
            AdsController.Instance.Show("pause");
        }
        AnalyticsPack.Analytics.Instance.currentMenu = scale == 0 ? AnalyticsPack.Menu.PauseWindow : AnalyticsPack.Menu.GameWindow;
    }
    public void RestartScene()
    {
        Time.timeScale = 1f;
        AnalyticsPack.Analytics.Instance.events.TapRestart(AnalyticsPack.Analytics.Instance.currentMenu);
        StartCoroutine(LoadSceneByNumber(2));
    }
    public void _LoadScene(int idScene)
    {
        Time.timeScale = 1f;
        switch (idScene)
        {
            case 1:
                // Going to the menu from a finished run (player health at or below zero) shows the
                // lose ad first.
                if (playerController.Instance && playerController.Instance.Health <= 0f && AdsController.Instance)
                    AdsController.Instance.Show("lose");
                AnalyticsPack.Analytics.Instance.events.TapMainMenu(AnalyticsPack.Analytics.Instance.currentMenu);
                break;

            case 2:
                AnalyticsPack.Analytics.Instance.events.TapRestart(AnalyticsPack.Analytics.Instance.currentMenu);
                break;
        }
        StartCoroutine(LoadSceneByNumber(idScene));

    }

    /// <summary>
    /// Shows the loading panel, then waits two seconds of real time, so the wait still ends while
    /// timeScale is 0.
    /// </summary>
    IEnumerator LoadSceneByNumber(int sceneId)
    {
        if (loadingPanel)
        {
            loadingPanel.SetActive(true);
        }
        yield return new WaitForSecondsRealtime(2f);
        SceneManager.LoadScene(sceneId);
    }



    /// <summary>
    /// Deducts only when the balance covers the price; e.g. 120 coins and price 99 leave 21 and
    /// return true, while 50 coins return false and change nothing.
    /// </summary>
    public bool Buy(int price)
    {
        if (Money >= price)
        {
            Money -= price;
            return true;
        }
        return false;
    }


    public void GetReward(int rewardType)
    {
        shopManager.Instance.Money += (int)AdsLoader.GetDelay("reward" + rewardType, false);
    }

    void Update()
    {
        if (isInMenu)
        {
            return;
        }

        // Counts the shown score up toward score at 300 points per real second, then clamps it to
        // the exact value; e.g. 0 to 150 takes about half a second. Unscaled time keeps it moving
        // while paused.
        if ((int)scoreToString < score)
            scoreToString += Time.unscaledDeltaTime * 300;
        else
            scoreToString = score;
    }

    public void _Save()
    {
        if (score > PlayerPrefs.GetInt("topScore"))
        {
            PlayerPrefs.SetInt("topScore", score);
        }

    }
    /// <summary>
    /// Adds the run's coins and updates the bests for flock size, rounded distance and rounded
    /// time, each only when beaten.
    /// </summary>
    public void AddGainedMoney()
    {
        Money += gainedMoney;
        if (pl.chicks > PlayerPrefs.GetInt("MaxChicks", 0))
        {
            PlayerPrefs.SetInt("MaxChicks", pl.chicks);
        }
        if (Mathf.RoundToInt(levelStats.distance) > PlayerPrefs.GetInt("MaxDistance", 0))
        {
            PlayerPrefs.SetInt("MaxDistance", Mathf.RoundToInt(levelStats.distance));
        }
        if (Mathf.RoundToInt(pl.totalTime) > PlayerPrefs.GetInt("MaxTime", 0))
        {
            PlayerPrefs.SetInt("MaxTime", Mathf.RoundToInt(pl.totalTime));
        }
    }
    public void Lose()
    {
        string distance = "" + Mathf.RoundToInt(levelStats.distance);
        string time = "" + Mathf.RoundToInt(pl.totalTime);
        string flockSize = "" + pl.chicks;

        if (txtLoseInfoFlockSize) { txtLoseInfoFlockSize.text = flockSize; }
        if (txtLoseInfoDistance) { txtLoseInfoDistance.text = distance; }
        if (txtLoseInfoTime) { txtLoseInfoTime.text = time; }

        AnalyticsPack.Analytics.Instance.currentMenu = AnalyticsPack.Menu.LoseWindow;
        AnalyticsPack.Analytics.Instance.events.Loselevel(-1);
        
        // Ten per chick, half a coin per distance unit and one per second, rounded once; e.g. 4
        // chicks, distance 101 and time 30.4 give 40 + 50.5 + 30.4 = 120.9, so 121.
        gainedMoney = Mathf.RoundToInt(pl.chicks * 10 + levelStats.distance * 0.5f + pl.totalTime);

        if (txtLoseGained) { txtLoseGained.text = gainedMoney.ToString(); }

        // The level counts as completed only if every selected challenge passes; with no selected
        // challenges it counts as completed.
        bool levelCompleted = true;
        foreach (var challenge in selectedChallenges)
        {
            if (!challenge.IsCompleted(levelStats))
                levelCompleted = false;
        }

        if (levelCompleted)
        {
            foreach (var challenge in selectedChallenges)
            {
                PlayerPrefs.SetInt("challenge" + challenge.index, 1);
            } 

            // Each passed challenge is stored under its index, which LoadChallenges reads to skip
            // it next time.
            PlayerPrefs.SetInt("levelCompleted", 1);
        }
        StartCoroutine(DelayedLoseScreen());
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the one-second delay lets the run play on briefly before
    /// time is frozen.
    /// </summary>
    IEnumerator DelayedLoseScreen()
    {
        yield return new WaitForSeconds(1f);
        Time.timeScale = 0f;
        UIController.Instance.ChangeState(GameState.Lose);
    }

    /// <summary>
    /// isAlreadyChecked stops the same challenge from paying its reward twice.
    /// </summary>
    public void CompleteChallenge(int index)
    {
        if (!selectedChallenges[index].isAlreadyChecked)
        {
            selectedChallenges[index].isAlreadyChecked = true;
            Money += selectedChallenges[index].completeReward;
        }
    }


    public void Resurection()
    {
        AnalyticsPack.Analytics.Instance.events.CompleteReward(AnalyticsPack.Analytics.Instance.currentMenu, 3);
        Game();
        if (playerController.Instance)
        {
            playerController.Instance.Ressurect();
        }
    }
    public void Game()
    {
        wndGame.SetActive(true);
        wndLose.SetActive(false);
        Time.timeScale = 1f;
        AnalyticsPack.Analytics.Instance.currentMenu = AnalyticsPack.Menu.GameWindow;
    }

    public void ResumeFromPauseWindow()
    {
        AnalyticsPack.Analytics.Instance.events.TapResume(AnalyticsPack.Analytics.Instance.currentMenu);
    }

    public void ResumeFromLoseWindow()
    {

    }

    public void CompleteTutorial()
    {
        AnalyticsPack.Analytics.Instance.events.CompleteTutorial(-1);
    }

    /// <summary>
    /// Marks challenges stored as done, then walks difficulties 0 to 9 and takes unfinished ones in
    /// array order until three are chosen. E.g. two unfinished at difficulty 0 and two at 1 give
    /// both of 0 plus the first of 1. Fewer than three are taken if not enough remain.
    /// </summary>
    public void LoadChallenges()
    {
        for (int i = 0; i < challenges.Length; i++)
        {
            challenges[i].isAlreadyCompleted = PlayerPrefs.GetInt("challenge" + i) == 1 ? true : false;
        }
        selectedChallenges = new List<Challenge>();
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < challenges.Length; j++)
            {
                if (!challenges[j].isAlreadyCompleted && challenges[j].difficulty == i)
                {
                    selectedChallenges.Add(challenges[j]);
                }
                if (selectedChallenges.Count >= 3)
                    break;
            }
            if (selectedChallenges.Count >= 3)
                break;
        }

        // Resets the run flags and stamps the start time used by the elapsed-time check in
        // IsCompleted.
        levelStats.noDamage = false;
        levelStats.noKills = false;
        levelStats.noDestroy = false;
        levelStats.time = Time.time;
	    if (isInMenu)
	    {
            levelStats.boughtChallenge = -1;
            PlayerPrefs.SetInt("skipChallenge", -1);
	    }
	    else
	    {
            // skipChallenge carries a challenge bought in the menu into this run and is then
            // cleared, so it applies to one run; the menu always resets it to -1.
            levelStats.boughtChallenge = PlayerPrefs.GetInt("skipChallenge", -1);
            PlayerPrefs.SetInt("skipChallenge", -1);
	    }
    }



    /// <summary>
    /// Revives for 99 coins and hides the button afterwards; with too few coins nothing happens.
    /// </summary>
    public void _Resume(GameObject button)
    {
        if(Buy(99))
        {
            playerController.Instance.Ressurect();
            button.SetActive(false);
            UIController.Instance.ChangeState(GameState.Game);
        }
    }

    /// <summary>
    /// Keeps each challenge's index equal to its array position, the number used in the challenge
    /// PlayerPrefs keys and compared with boughtChallenge.
    /// </summary>
    private void OnValidate()
    {
        for (int i = 0; i < challenges.Length; i++)
        {
            challenges[i].index = i;
        }
    }
}


[System.Serializable]
public class LevelStats
{
    public int boughtChallenge;
    public float time;
    public float distance;
    public int buildings;
    public int chasers;
    public int damageWithoutDying;
    public int speedUps;
    public int cars;
    public bool noDamage;
    public bool noKills;
    public bool noDestroy;
    public int maxCars = 10;
    public float lastDestroyDistance;
    public float worldScale = 0.1f;
    public float policeChaseDistance = 15f;
}

[System.Serializable]
public class Challenge
{
    public string name;
    public int index;
    public int difficulty;
    public bool isAlreadyCompleted; //To track if the player complete this level at all.
    public bool isAlreadyChecked;

    public bool isCompleted;    //To record completing current level.
    public float neededTime;
    public float neededDistance;
    public int neededBuildings;
    

    public int neededChasers;



    public int neededDamageWithoutDying;
    public int neededSpeedUps;
    public int neededCars;
    public bool noDamage;
    public bool noKills;
    public bool noDestroy;

    public int completeReward = 20; //Complete reward.
    public int skipPrice = 99;

    /// <summary>
    /// Passes at once when this challenge is the bought one or isCompleted is set; otherwise every
    /// threshold must hold. Elapsed time is Time.time minus the stored start, e.g. start 12 and now
    /// 72 give 60, which meets a neededTime of 60.
    /// </summary>
    public bool IsCompleted(LevelStats stats)
    {
        if (index == stats.boughtChallenge || isCompleted)
        {
            return true;
        }
        bool passed = true;
        if (neededTime > Time.time - stats.time)
        {
            passed = false;
        }
        if (neededDistance > stats.distance)
        {
            passed = false;
        }
        if (neededBuildings > stats.buildings)
        {
            passed = false;
        }
        if (neededChasers > stats.chasers)
        {
            passed = false;
        }
        if (neededDamageWithoutDying > stats.damageWithoutDying)
        {
            passed = false;
        }
        if (neededSpeedUps > stats.speedUps)
        {
            passed = false;
        }
        if (neededCars > stats.cars)
        {
            passed = false;
        }
        if (noDamage && !stats.noDamage)
        {
            passed = false;
        }
        if (noDestroy && !stats.noDestroy)
        {
            passed = false;
        }
        if (noKills && !stats.noKills)
        {
            passed = false;
        }
        return passed;

    }
}
