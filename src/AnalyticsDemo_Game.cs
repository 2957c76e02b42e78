/*
 * Sets the analytics current menu to the game window on start; each button logs its tap with that
 * menu before loading a scene by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using AnalyticsPack;
using UnityEngine.UI;

public class AnalyticsDemo_Game : MonoBehaviour
{


    public void Start()
    {
        Analytics.Instance.currentMenu = Menu.GameWindow;
    }

    public void MainMenu()
    {
        Analytics.Instance.events.TapMainMenu(Analytics.Instance.currentMenu);
        SceneManager.LoadScene(1);
    }

    public void Restart()
    {
        Analytics.Instance.events.TapRestart(Analytics.Instance.currentMenu);
        SceneManager.LoadScene(2);
    }

}
